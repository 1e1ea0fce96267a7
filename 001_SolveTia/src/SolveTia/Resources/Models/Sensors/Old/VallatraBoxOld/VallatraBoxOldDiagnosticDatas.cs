using Windows.Networking.Connectivity;

namespace SolveTia.Sensors.Old.VallatraBoxOld
{
    using System.Collections.Generic;
    /// <summary>
    /// Centralise des listes des fréquences et des types d'authentification supportées par le capteur VallatraBox
    /// </summary>
    public static class VallatraBoxOldDiagnosticDatas
    {
        /// <summary>
        /// Only the single frequency value 2.4 is listed. Authentication types are stored as enum
        /// name strings, so compare them against NetworkAuthenticationType.ToString() output.
        /// </summary>
        public static readonly List<double> SupportedFrequency = new List<double>() { 2.4 };
        public static readonly List<string> AuthenticationTypeSupported = new List<string>()
            { NetworkAuthenticationType.RsnaPsk.ToString(), NetworkAuthenticationType.WpaPsk.ToString() };
    }
}
