/*
 * Versions packed as major×1,000,000 + minor×1,000 + patch, so 1.2.9 is 1_002_009 and versions
 * compare numerically.
 */
namespace SolveTia.Sensors.VallatraBoxOld
{
    public static class VallatraBoxOldVersion
    {
        public const double VERSION_1_1_0 = 1_001_000;
        public const double VERSION_1_2_0 = 1_002_000;
        public const double VERSION_1_2_9 = 1_002_009;
    }
}
