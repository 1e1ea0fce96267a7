using System.Globalization;
using SolveTia.Utils.Extensions;

namespace SolveTia.Utils.Converters.UnitsConverters;

/// <summary>
/// Affiche un débit de dose (µSv/h) avec l'unité adaptée
/// </summary>
public class DoseRateUnityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is null ? "-" : System.Convert.ToDouble(value).SetDoseRateUnity();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}

/// <summary>
/// Affiche un taux de comptage (cps) avec l'unité adaptée
/// </summary>
public class CountRateUnityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is null ? "-" : System.Convert.ToDouble(value).SetCountRateUnity();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}

/// <summary>
/// Affiche une dose cumulée avec l'unité adaptée
/// </summary>
public class CumulativeDoseUnityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is null ? "-" : System.Convert.ToDouble(value).SetCumulativeDoseUnity();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
