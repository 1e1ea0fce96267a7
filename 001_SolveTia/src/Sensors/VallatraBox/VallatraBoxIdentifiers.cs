/*
 * Holds the VallatraBox family and variant numbers and converts between a selection index (0 to 2)
 * and a variant (10 to 12).
 */
namespace SolveTia.Sensors.VallatraBox
{
    public static class VallatraBoxIdentifiers
    {
        public const int RiumboxFamily = 3;
        public const int RiumboxVariant10 = 10;
        public const int RiumboxVariant11 = 11;
        public const int RiumboxVariant12 = 12;

        /// <summary>
        /// Index 1 gives 11; any index outside 0 to 2 falls back to variant 10.
        /// </summary>
        public static int GetVariantSwitchIndex(int selectedindex)
        {
            return selectedindex switch
            {
                0 => RiumboxVariant10,
                1 => RiumboxVariant11,
                2 => RiumboxVariant12,
                _ => RiumboxVariant10
            };
        }

        /// <summary>
        /// Variant 12 gives index 2; an unknown variant gives 0, so both fallbacks point to the
        /// first entry.
        /// </summary>
        public static int GetIndexSwitchVariant(int variant)
        {
            return variant switch
            {
                RiumboxVariant10 => 0,
                RiumboxVariant11 => 1,
                RiumboxVariant12 => 2,
                _ => 0
            };
        }
    }
}
