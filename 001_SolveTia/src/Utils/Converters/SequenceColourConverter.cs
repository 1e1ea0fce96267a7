using System.Globalization;

namespace SolveTia.Utils.Converters
{
    /// <summary>
    /// Couleur de fond alternée d'une ligne de tableau selon son numéro de séquence
    /// </summary>
    public class SequenceColourConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int sequence && sequence % 2 == 1)
                return Color.FromArgb("#FAFAFA");
            return Colors.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
