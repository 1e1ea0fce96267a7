/*
 * Scales count rates, dose rates and cumulative doses into the base, thousand or million tier of
 * their unit families. The Set methods return formatted text with a unit suffix. The Get methods
 * return the scaled number and its unit string. The ConvertInterval methods take such a unit
 * string and rescale an interval by the same factor. Scaled values are truncated to two decimals,
 * not rounded. Values outside the three tested ranges, including negatives and anything above
 * 99999999.99, give the Overload unit.
 */
using SolveTia.Constants.Units;
using SolveTia.Extensions;

namespace SolveTia.Utils.Extensions;

public static class UnityExtension
{
    public static string SetCountRateUnity(this double CountRate)
    {
        // 0 à 999.99 cps
        if ((CountRate >= 0 && CountRate <= 999.99) || Double.IsNaN(CountRate))
        {
            // NaN also passes the first test, so it is formatted unscaled with the base unit
            // instead of being reported as Overload.
            return (CountRate).FormatToString() + CountRateUnits.Cps;
        }
        
        // 999.995 à 999999.99 cps
        if (CountRate is >= 1000 and <= 999999.99)
        {
            // Example: 12345.678 cps becomes 12.345678 here, then 12.34 after truncation on the
            // next line.
            CountRate           = CountRate / 1000;
            // Truncation keeps two decimals without rounding up, so 999999.99 stays 999.99 kcps
            // instead of becoming 1000.00.
            CountRate           = Math.Truncate(CountRate * 100) / 100; 
            
            return (CountRate).FormatToString() + CountRateUnits.Kcps;
        }

        // 999999.995 à 99999999.99 cps
        if (CountRate is >= 1000000 and <= 99999999.99)
        {
            // The million tier uses the same two-decimal truncation: 2500000 cps becomes 2.5 Mcps.
            CountRate           = CountRate / 1000000;
            CountRate           = Math.Truncate(CountRate * 100) / 100; 
            
            return (CountRate).FormatToString() + CountRateUnits.Mcps;
        }

        // != Cas ci-dessus (Impossible)
        return CountRateUnits.Overload;
    }
    
    /// <summary>
    /// Uses the same tiers as SetCountRateUnity but returns the number and unit separately; in the
    /// Overload case the input value comes back unscaled.
    /// </summary>
    public static Tuple<double, string> GetCountRateUnity(this double CountRate)
    {
        // 0 à 999.99 cps
        if ((CountRate >= 0 && CountRate <= 999.99) || Double.IsNaN(CountRate))
        {
            return new Tuple<double, string>(CountRate, CountRateUnits.Cps);
        }
        
        // 999.995 à 999999.99 cps
        if (CountRate is >= 1000 and <= 999999.99)
        {
            CountRate           = CountRate / 1000;
            CountRate           = Math.Truncate(CountRate * 100) / 100;
            
            return new Tuple<double, string>(CountRate, CountRateUnits.Kcps);
        }

        // 999999.995 à 99999999.99 cps
        if (CountRate is >= 1000000 and <= 99999999.99)
        {
            CountRate           = CountRate / 1000000;
            CountRate           = Math.Truncate(CountRate * 100) / 100;

            return new Tuple<double, string>(CountRate, CountRateUnits.Mcps);
        }

        // != Cas ci-dessus (Impossible)
        return new Tuple<double, string>(CountRate, CountRateUnits.Overload);
    }

    /// <summary>
    /// Dose rates use the same tier bounds and truncation as count rates, with micro, milli and
    /// plain sievert per hour suffixes.
    /// </summary>
    public static string SetDoseRateUnity(this double DoseRate)
    {
        // 0 à 999.99 µSv/h
        if ((DoseRate >= 0 && DoseRate <= 999.99) || Double.IsNaN(DoseRate))
        {
            return (DoseRate).FormatToString() + DoseRateUnits.MicroSievertPerHour;
        }
        
        // 999.995 à 999999.99 µSv/h
        if (DoseRate is >= 1000 and <= 999999.99)
        {
            DoseRate           = DoseRate / 1000;
            DoseRate           = Math.Truncate(DoseRate * 100) / 100; 
            
            return (DoseRate).FormatToString() + DoseRateUnits.MiliSievertPerHour;
        }

        // 999999.995 à 99999999.99 µSv/h
        if (DoseRate is >= 1000000 and <= 99999999.99)
        {
            DoseRate           = DoseRate / 1000000;
            DoseRate           = Math.Truncate(DoseRate * 100) / 100; 
            
            return (DoseRate).FormatToString() + DoseRateUnits.SievertPerHour;
        }

        // != Cas ci-dessus (Impossible)
        return DoseRateUnits.Overload;
    }

    /// <summary>
    /// The unit string in the returned tuple is one of the constants that
    /// ConvertIntervalDoseRateSwitchAverageUnity compares against.
    /// </summary>
    public static Tuple<double, string> GetDoseRateUnity(this double DoseRate)
    {
        // 0 à 999.99 µSv/h
        if ((DoseRate is >= 0 and <= 999.99) || Double.IsNaN(DoseRate))
        {
            return new Tuple<double, string>(DoseRate, DoseRateUnits.MicroSievertPerHour);
        }
        
        // 999.995 à 999999.99 µSv/h
        if (DoseRate is >= 1000 and <= 999999.99)
        {
            DoseRate           = DoseRate / 1000;
            DoseRate           = Math.Truncate(DoseRate * 100) / 100;
            
            return new Tuple<double, string>(DoseRate, DoseRateUnits.MiliSievertPerHour);
        }

        // 999999.995 à 99999999.99 µSv/h
        if (DoseRate is >= 1000000 and <= 99999999.99)
        {
            // Example: 3456789 µSv/h gives 3.456789, which truncates to 3.45 Sv/h.
            DoseRate           = DoseRate / 1000000;
            DoseRate           = Math.Truncate(DoseRate * 100) / 100;

            return new Tuple<double, string>(DoseRate, DoseRateUnits.SievertPerHour);
        }

        // != Cas ci-dessus (Impossible)
        return new Tuple<double, string>(DoseRate, DoseRateUnits.Overload);
    }

    /// <summary>
    /// Cumulative doses follow the same tiers and truncation, with sievert suffixes and no
    /// tuple-returning counterpart in this class.
    /// </summary>
    public static string SetCumulativeDoseUnity(this double CumulativeDose)
    {
        // 0 à 999.99 µSv
        if ((CumulativeDose >= 0 && CumulativeDose <= 999.99) || Double.IsNaN(CumulativeDose))
        {
            return (CumulativeDose).FormatToString() + CumulativeDoseUnits.MicroSievert;
        }
        
        // 999.995 à 999999.99 µSv
        if (CumulativeDose is >= 1000 and <= 999999.99)
        {
            CumulativeDose           = CumulativeDose / 1000;
            CumulativeDose           = Math.Truncate(CumulativeDose * 100) / 100; 
            
            return (CumulativeDose).FormatToString() + CumulativeDoseUnits.MiliSievert;
        }

        // 999999.995 à 99999999.99 µSv
        if (CumulativeDose is >= 1000000 and <= 99999999.99)
        {
            CumulativeDose           = CumulativeDose / 1000000;
            CumulativeDose           = Math.Truncate(CumulativeDose * 100) / 100; 
            
            return  (CumulativeDose).FormatToString() + CumulativeDoseUnits.Sievert;
        }

        // != Cas ci-dessus (Impossible)
        return CumulativeDoseUnits.Overload;
    }
    
    /// <summary>
    /// Rescales an interval given in the base unit into the tier chosen for the displayed value, so
    /// 500 cps under Kcps becomes 0.5. Overload gives 0, and any other string, including Cps,
    /// leaves the interval unchanged.
    /// </summary>
    public static double ConvertIntervalCountRateSwitchAverageUnity(this double countRateinterval, string countRateUnits)
    {
        if (countRateUnits == CountRateUnits.Kcps)
        {
            return countRateinterval / 1000; // one unit
        }

        if (countRateUnits == CountRateUnits.Mcps)
        {
            return countRateinterval / 1000000; // one unit
        }

        if (countRateUnits == CountRateUnits.Overload)
        {
            return 0;
        }
        
        return countRateinterval;
    }
    
    /// <summary>
    /// Applies the same rule to dose-rate intervals, keyed by the DoseRateUnits constants.
    /// </summary>
    public static double ConvertIntervalDoseRateSwitchAverageUnity(this double doseRateinterval, string doseRateUnits)
    {
        if (doseRateUnits == DoseRateUnits.MiliSievertPerHour)
        {
            return doseRateinterval / 1000; // one unit
        }

        if (doseRateUnits == DoseRateUnits.SievertPerHour)
        {
            return doseRateinterval / 1000000; // one unit
        }

        if (doseRateUnits == DoseRateUnits.Overload)
        {
            return 0;
        }
        
        return doseRateinterval;
    }
    
    /// <summary>
    /// Applies the same rule to cumulative-dose intervals; string equality picks the unit, so only
    /// these exact constants cause rescaling.
    /// </summary>
    public static double ConvertIntervalDoseSwitchAverageUnity(this double doseinterval, string doseUnits)
    {
        if (doseUnits == CumulativeDoseUnits.MiliSievert)
        {
            return doseinterval / 1000; // one unit
        }

        if (doseUnits == CumulativeDoseUnits.Sievert)
        {
            return doseinterval / 1000000; // one unit
        }

        if (doseUnits == CumulativeDoseUnits.Overload)
        {
            return 0;
        }
        
        return doseinterval;
    }
}
