using SolveTia.Resources.Strings;
using System;

namespace SolveTia.Sensors.RadNextGen
{
    /// <summary>
    /// Classe qui référence les IDs des aspects technique du RadNextGen
    /// </summary>
    public static class RadNextGenIdentifiers
    {
        /// <summary>
        /// Family ID 6, matching the value RadNextGenModel passes to its base constructor.
        /// </summary>
        public const int RadNextGenFamily = 6;
        public const int RadNextGenVariant10 = 10;
        public const int RadNextGenVariant20 = 20;
        public const int RadNextGenVariant30 = 30;
        public const int RadNextGenVariant11 = 11;
        public const int RadNextGenVariant21 = 21;
        public const int RadNextGenVariant31 = 31;

        /// <summary>
        /// Renvoi l'ID de la variante en fonction de l'index
        /// </summary>
        /// <param name="selectedindex">Index sélectionné</param>
        /// <returns>Variante de RadNextGen</returns>
        public static int GetVariantSwitchIndex(int selectedindex)
        {
            // Index order is 10, 20, 30, 11, 21, 31. Out-of-range indexes fall back to variant 20.
            switch (selectedindex)
            {
                case 0:
                    return RadNextGenVariant10;
                case 1:
                    return RadNextGenVariant20;
                case 2:
                    return RadNextGenVariant30;
                case 3:
                    return RadNextGenVariant11;
                case 4:
                    return RadNextGenVariant21;
                case 5:
                    return RadNextGenVariant31;
            }
            return RadNextGenVariant20;
        }

        /// <summary>
        /// Renvoi l'index de la variante en fonction de l'ID
        /// </summary>
        /// <param name="variant">ID de la variante</param>
        /// <returns></returns>
        public static int GetIndexSwitchVariant(int variant)
        {
            // Inverse of GetVariantSwitchIndex for the six known IDs. An unknown ID returns index
            // 0 (variant 10), not the index of the default variant 20, so an unknown value does
            // not round-trip.
            switch (variant)
            {
                case RadNextGenVariant10:
                    return 0;
                case RadNextGenVariant20:
                    return 1;
                case RadNextGenVariant30:
                    return 2;
                case RadNextGenVariant11:
                    return 3;
                case RadNextGenVariant21:
                    return 4;
                case RadNextGenVariant31:
                    return 5;
            }
            return 0;
        }
    }
}
