/*
 * Grades Wi-Fi diagnostics for display. TestSignal turns detected networks' signal strengths into
 * a colour and a localized label ending in dBm figures, and TestAuthenticationType checks the
 * connected network's authentication type against a diagnostic item's list; both are static and
 * stateless.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolveTia.Resources.Strings;
using SolveTia.Services;
using Windows.Devices.WiFi;

namespace SolveTia.Datas.DiagnosticNetworks {
    public static class NetworkTester {

        /// <summary>
        /// Methode de test du signal
        /// </summary>
        /// <param name="list">liste des réseaux détectés </param>
        /// <returns>Color, informations</returns>
        public static Tuple<Color,String> TestSignal(List<WiFiAvailableNetwork> list) {
            // Max and Min throw on an empty list, so callers must pass at least one network.
            double max = list.Max(obj => obj.NetworkRssiInDecibelMilliwatts);
            double min = list.Min(obj => obj.NetworkRssiInDecibelMilliwatts);
            // Several networks with identical strength count as a single reading.
            bool singleOnly = list.Count <= 1 || Math.Abs(min-max) == 0;

            double valOne = list[0].NetworkRssiInDecibelMilliwatts;
            // The sign is dropped for display, so -65 dBm gives " 65dBm".
            String information = " " + Math.Abs(valOne).ToString() + "dBm";

            if (!singleOnly) {

                // This is the list's second entry, not necessarily the extreme: -50 and -72 give
                // orange " 50dBm - 72dBm".
                information += " - " + Math.Abs(list[1].NetworkRssiInDecibelMilliwatts).ToString() + "dBm";

                return new Tuple<Color, string>(DiagnosticNetworkConstants.OrangeColor, AppRes.indecis + information);
            } else {

                // Bands on the absolute first reading: 0–30 excellent, 31–67 very good, 68–70 good
                // (all green), 71–80 bad, anything higher unusable (red).
                if (Math.Abs(valOne) >= 0 && Math.Abs(valOne) <= 30) {
                    return new Tuple<Color, string>(DiagnosticNetworkConstants.GreenColor, AppRes.DiagnosticMainView_TableText_Excellent + information);
                } else if (Math.Abs(valOne) >= 31 && Math.Abs(valOne) <= 67) {
                    return new Tuple<Color, string>(DiagnosticNetworkConstants.GreenColor, AppRes.DiagnosticMainView_TableText_VeryGood + information);
                } else if (Math.Abs(valOne) >= 68 && Math.Abs(valOne) <= 70) {
                    return new Tuple<Color, string>(DiagnosticNetworkConstants.GreenColor, AppRes.DiagnosticMainView_TableText_Good + information);
                } else if (Math.Abs(valOne) >= 71 && Math.Abs(valOne) <= 80) {
                    return new Tuple<Color, string>(DiagnosticNetworkConstants.RedColor, AppRes.DiagnosticMainView_TableText_Bad + information);
                } else {
                    return new Tuple<Color, string>(DiagnosticNetworkConstants.RedColor, AppRes.DiagnosticMainView_TableText_Unuseable + information);
                }

            }

        }
        /// <summary>
        /// Methode de test de type d'authentification
        /// </summary>
        /// <param name="diagnosticDatasItem"> élément de diagnostic contenant les types d'authentification supportés </param>
        /// <returns>bool</returns>
        public static bool TestAuthenticationType(DiagnosticDatasItem diagnosticDatasItem) {
            // True only when the type reported by WifiService appears among the item's supported
            // types.
            return diagnosticDatasItem.ListOfAuthenticationTypeSupported.Contains(WifiService.GetConnectedNetworkAuthenticationType());
        }

    }
}
