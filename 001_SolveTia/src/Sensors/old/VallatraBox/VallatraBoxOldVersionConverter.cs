namespace SolveTia.Sensors.Old.VallatraBoxOld;

public static class VallatraBoxOldVersionConverter
{
    
        /// <summary>
        /// Expects at least three dot-separated parts, or indexing throws. Minor and patch are
        /// padded to three digits: "1.2.9" becomes "1002009". Parts longer than three digits break
        /// the ordering.
        /// </summary>
        public static double ConvertVersionToDouble(string version)
        {
            // Division de la chaîne en partie majeure, mineure et patch
            string[] parts = version.Split('.');
            string major = parts[0];
            string minor = parts[1].PadLeft(3, '0');
            string patch = parts[2].PadLeft(3, '0');

            // Concaténation des parties pour former une chaîne d'un entier sans décimale
            string concatenatedVersion = major + minor + patch;

            // Convertion de la chaîne concaténée en double
            return double.Parse(concatenatedVersion);
        }
    
}
