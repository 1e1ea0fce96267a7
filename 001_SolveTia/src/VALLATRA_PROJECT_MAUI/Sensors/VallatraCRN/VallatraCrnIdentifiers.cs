/*
 * Maps between a zero-based selection index and the three variant codes of this family, in both
 * directions. Each unknown input falls back to the first variant, so the two methods round-trip
 * for indexes 0 to 2 and variant codes 10, 20 and 30.
 */
namespace SolveTia.Sensors.VallatraCRN
{
    public static class VallatraCrnIdentifiers
    {
        public const int VallatraCrnFamily = 18;
        public const int VallatraCrnVariant10 = 10;
        public const int VallatraCrnVariant11 = 20;
        public const int VallatraCrnVariant12 = 30;

        /// <summary>
        /// Turns a list position into a variant code. For example, index 1 gives 20, and index 5 or
        /// -1 gives 10.
        /// </summary>
        public static int GetVariantSwitchIndex(int selectedindex)
        {
            switch (selectedindex)
            {
                case 0:
                    return VallatraCrnVariant10;
                case 1:
                    return VallatraCrnVariant11;
                case 2:
                    return VallatraCrnVariant12;
                default:
                    return VallatraCrnVariant10;
            }
        }

        /// <summary>
        /// Inverse of GetVariantSwitchIndex. For example, 30 gives 2, and any code other than 10,
        /// 20 or 30 gives 0.
        /// </summary>
        public static int GetIndexSwitchVariant(int variant)
        {
            switch (variant)
            {
                case VallatraCrnVariant10:
                    return 0;
                case VallatraCrnVariant11:
                    return 1;
                case VallatraCrnVariant12:
                    return 2;
                default:
                    return 0;
            }
        }
    }
}
