namespace SolveTia.Constants.Units {
    /// <summary>
    /// Classe constante contenant les unités des données "cumulative dose"
    /// </summary>
    public static class CumulativeDoseUnits {
        /// <summary>
        /// Information "µSv"
        /// </summary>
        public static readonly string MicroSievert = " µSv";
        /// <summary>
        /// Information "mSv"
        /// </summary>
        public static readonly string MiliSievert = " mSv";
        /// <summary>
        /// Information "Sv"
        /// </summary>
        public static readonly string Sievert = " Sv";
        /// <summary>
        /// Information dépassement "Ovl."
        /// </summary>
        public static readonly string Overload = " Ovl.";
    }
}
