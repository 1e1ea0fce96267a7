/*
 * Maps a boolean binding value to a display color: true gives lime green, false or null gives red,
 * and converting back throws NotSupportedException.
 */
using System.Globalization;

namespace SolveTia.Utils.Converters
{
    public class BoolToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool?)value == true)
                return Colors.LimeGreen;
            return Colors.Red;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
