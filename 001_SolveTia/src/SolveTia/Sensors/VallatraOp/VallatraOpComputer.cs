/*
 * Static helpers for calibration and spectrometry that keep no state of their own. CalculAdc reads
 * VallatraOpModel.Instance, and CalculateGaussian writes the selected energy range into
 * SpectrometryViewModel.Instance.
 */
using System.Collections.ObjectModel;
using SolveTia.ViewModels.CalibrationViewModels;

namespace SolveTia.Sensors.VallatraOp
{
    public static class VallatraOpComputer
    {
        public static int CalculPercentErrorBetweenTheoricalAndMeasuredEnergyValues(int theoricalValue, int measuredValue)
        {
            // The ratio is rounded to two decimals before scaling. Theoretical 662 and measured
            // 650 give 12 / 662 ≈ 0.018, which rounds to 0.02 and is returned as 2. theoricalValue
            // must be non-zero.
            return (int)((Math.Round((double)Math.Abs(theoricalValue - measuredValue) / theoricalValue, 2)) * 100);
        }

        public static double CalculAdc(double adc)
        {
            // Integer arithmetic drops the fraction before the conversion: an AdcMeasure of 1000
            // gives 1000000 / 2048 = 488.
            return Convert.ToDouble(VallatraOpModel.Instance.AdcMeasure * 1000 / 2048);
        }

        public static (double, double, double) CalculateGaussian(ObservableCollection<BarChartSpectreViewModel> spectrum, double minimumValue, double maximumValue)
        {
            try
            {
                List<double> energiesIndexList = [];
                List<double> coupsIndexList = [];
                // The start is the point at or above minimumValue that lies closest to it, and the
                // end is the point at or below maximumValue that lies closest to it. Points from
                // the start up to, but not including, the end are fitted.
                double mindiffminimum = spectrum.Where(x => x.Energie >= minimumValue).Min(x => Math.Abs(x.Energie - minimumValue));
                double maxdiffminimum = spectrum.Where(x => x.Energie <= maximumValue).Min(x => Math.Abs(x.Energie - maximumValue));
                int mindiff = spectrum.IndexOf(spectrum.First(x => Math.Abs(Math.Abs(x.Energie - minimumValue) - mindiffminimum) < 1e-7));
                int maxdiff = spectrum.IndexOf(spectrum.First(x => Math.Abs(Math.Abs(x.Energie - maximumValue) - maxdiffminimum) < 1e-7));

                for (int i = mindiff; i < maxdiff; i++)
                {
                    energiesIndexList.Add(spectrum[i].Energie);
                    coupsIndexList.Add(spectrum[i].Coups);
                }

                // The starting guesses are a width of a third of the range, a centre at its
                // midpoint and a height equal to the largest count, so 600 to 720 starts at σ = 40
                // and μ = 660.
                double estimatedStandardDeviation = ((maximumValue - minimumValue) / 3);
                double estimatedmean = (maximumValue + minimumValue) / 2;
                double estimatedAmplitude = coupsIndexList.Max();

                Func<double, double, double, double, double> gaussianFunction = (σ, μ, A, x) =>
                {
                    double exponent = -Math.Pow(x - μ, 2) / (2 * Math.Pow(σ, 2));
                    return A * Math.Exp(exponent);
                };
                SpectrometryViewModel.Instance.Xmin = energiesIndexList.Min();
                SpectrometryViewModel.Instance.Xmax = energiesIndexList.Max();
                // Xmin and Xmax are already set when Fit.Curve runs, so a failing fit still
                // updates them. The tuple comes back in the lambda's parameter order σ, μ, A.
                return MathNet.Numerics.Fit.Curve(energiesIndexList.ToArray(), coupsIndexList.ToArray(), gaussianFunction, estimatedStandardDeviation, estimatedmean, estimatedAmplitude, 1e-8, 1000);

            }
            catch (Exception)
            {
                // Any exception, such as Max throwing on an empty selection, yields (0, 0, 0).
                return (0, 0, 0);
            }

        }
        public static double TransformChannelInEnergy(this int channel)
        {
            // For example, channel 0 gives 16.769 and channel 100 gives about 298.51.
            return 0.0000150267 * Math.Pow(Convert.ToDouble(channel), 3) - 0.0069677 * Math.Pow(Convert.ToDouble(channel), 2) + 3.3639 * channel + 16.769;
        }

        public static ulong CountWithGap(this ulong counts, int gap)
        {
            // A gap of 0 leaves counts unchanged. Otherwise 100 counts with a gap of 3 give 100 ×
            // 2 × 3 = 600.
            if (gap != 0)
                return counts * 2 * Convert.ToUInt64(gap);
            else
                return counts;
        }
        public static double SuggestSpectrometryFactor(double energy)
        {
            return Math.Round(1.09049 - 1.8016 * Math.Pow(10, -4) * energy + 6.59654 * Math.Pow(10, -8) * energy * energy, 4);
        }
    }
}
