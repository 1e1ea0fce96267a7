/*
 * Calculation helpers for calibration runs: cumulative dose, suggested correction factors, percent
 * error, averages and a Student-t interval half-width, with results rounded to 2 or 4 decimals.
 */
using MathNet.Numerics.Distributions;
using MathNet.Numerics.Statistics;
using System;
using System.Collections.Generic;

namespace SolveTia.Datas.MeasuresDatas
{
    public static class CalibrationMeasureComputer
    {
        public static double CalculCumulativeDose(double? averageDoseRate, int duration)
        {
            if (averageDoseRate != null)
            {
                // Dividing by 3600 treats duration as seconds against an hourly rate: 120 over
                // 1800 gives 60.
                return Math.Round((double)averageDoseRate * Convert.ToDouble(duration) / 3600, 2);
            }
            else return 0;
        }

        public static double SuggestDoseRateCalibrationFactor(double? actualFactorDoseRate, double? theoricalDoseRate, double? measuredDoserate)
        {
            return Math.Round(Convert.ToDouble(actualFactorDoseRate * (theoricalDoseRate / measuredDoserate)), 4);
        }

        public static double SuggestCountRateCalibrationFactor(double? actualFactorCountRate, double? theoricalCountRate, double? measuredCountrate)
        {
            return Math.Round(Convert.ToDouble(actualFactorCountRate * (theoricalCountRate / measuredCountrate)), 4);
        }

        public static int CalculPercentErrorBetweenTheoricalAndMeasuredValuesDoseRate(double? theoricalvalue, double? measuredvalue)
        {
            if (theoricalvalue != null && measuredvalue != null)
            {
                // The ratio is rounded to two decimals before scaling, so the result moves in
                // whole percent: 100 against 87.6 gives 0.124, then 0.12, then 12.
                return (int)Math.Round(Math.Round(Math.Abs((double)theoricalvalue - (double)measuredvalue) / (double)theoricalvalue, 2) * 100);
            }
            else return 0;
        }

        public static double CalculInterval(List<double> samples)
        {
            if (samples.Count > 1)
            {
                double confidenceLevel = 0.97725;
                // At least two samples are needed for one degree of freedom; the half-width is t
                // times the sample standard deviation over √n.
                double t = StudentT.InvCDF(0, 1, (samples.Count - 1), confidenceLevel);

                var standardDeviation = Statistics.StandardDeviation(samples);
                return t * (standardDeviation / Math.Sqrt(samples.Count));
            }
            return 0;

        }

        public static double CalculAverageOfCountRate(double? cumulCountRate, double numberofCountRate)
        {
            var AverageOfCountRate = cumulCountRate / numberofCountRate;
            // A null total makes the cast throw, while a zero count gives infinity or NaN rather
            // than an error.
            return (double)Math.Round((double)AverageOfCountRate, 2);
        }

        public static double CalculAverageOfDoseRate(double? cumulDoseRate, double numberofDoseRate)
        {
            var AverageOfDoseRate = cumulDoseRate / numberofDoseRate;
            return (double)Math.Round((double)AverageOfDoseRate, 2);
        }

    }
}
