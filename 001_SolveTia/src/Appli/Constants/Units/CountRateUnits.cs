namespace SolveTia.Constants.Units {
    /// <summary>
    /// Classe constante contenant les unités des données "count rate"
    /// </summary>
    public static class CountRateUnits {
        /// <summary>
        /// Information "cps"
        /// </summary>
        public static readonly string Cps = " cps";
        /// <summary>
        /// Information "kcps"
        /// </summary>
        public static readonly string Kcps = " kcps";
        /// <summary>
        /// Information "Mcps"
        /// </summary>
        public static readonly string Mcps = " Mcps";
        /// <summary>
        /// Information dépassement "Ovl."
        /// </summary>
        public static readonly string Overload = " Ovl.";
    }
}
