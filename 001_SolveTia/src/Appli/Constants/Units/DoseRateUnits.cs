namespace SolveTia.Constants.Units {
    /// <summary>
    /// Classe constante contenant les unités des données "dose rate"
    /// </summary>
    public static class DoseRateUnits {
        /// <summary>
        /// Information "µSv/h"
        /// </summary>
        public static readonly string MicroSievertPerHour = " µSv/h";
        /// <summary>
        /// Information "mSv/h"
        /// </summary>
        public static readonly string MiliSievertPerHour = " mSv/h";
        /// <summary>
        /// Information "Sv/h"
        /// </summary>
        public static readonly string SievertPerHour = " Sv/h";
        /// <summary>
        /// Information dépassement "Ovl."
        /// </summary>
        public static readonly string Overload = " Ovl.";
    }
}
