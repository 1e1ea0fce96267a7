/*
 * Formats a numeric error as text with a " %" suffix for bindings. Null, NaN and infinite values
 * show as "-", and conversion back is not supported.
 */
using System.Globalization;

namespace SolveTia.Utils.Converters
{
    /// <summary>
    /// Affiche un pourcentage d'erreur entre valeur théorique et valeur mesurée
    /// </summary>
    public class PercentErrorConverter : IValueConverter
    {
        public string Convert(double error)
        {
            // The number uses the current culture, so 2.5 is shown as "2,5 %" under fr-FR.
            return double.IsNaN(error) || double.IsInfinity(error) ? "-" : error + " %";
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is null ? "-" : Convert(System.Convert.ToDouble(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
