/*
 * Supplies a row color from a NetworkInfo binding value, using its StatusColor when one is set and
 * white otherwise. A null culture throws ArgumentNullException, and converting back is not
 * supported.
 */
using SolveTia.Datas.DiagnosticNetworks;
using System.Globalization;

namespace SolveTia.Utils.Converters
{
    public class ColorRowConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, System.Type targetType, object parameter, CultureInfo info)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            if ((value as NetworkInfo).StatusColor is not null)
                return (value as NetworkInfo).StatusColor;

            return Colors.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
