/*
 * Builds a plain-text network diagnostic report from DiagnosticNetworkMainViewModel's current
 * values and passes it to DiagnosticReport for export.
 */
using SolveTia.ExportReports;
using SolveTia.Resources.Strings;
using SolveTia.ViewModels;

namespace SolveTia.Datas.DiagnosticNetworks;

public static class DiagnosticNetworkExporter
{
    /// <summary>
    /// Each section is appended in a fixed order (access point, NTP, ports 80 and 443, signal,
    /// frequency, authentication) with a dashed line between sections. The conclusion comes last,
    /// with no line break after it. Values are read from the view model at call time, so the
    /// diagnostic must already have filled them.
    /// </summary>
    public static void ExportDiagnosticNetworkExporter()
    {
        var export = AppRes.result_diagnostic + "\n";
        export +=
            "---------------------------------------------------------- \n";
        export += AppRes.DiagnosticMainView_Export_Ssid + "  " +
                  DiagnosticNetworkMainViewModel.Instance.SsidValue +
                  " \n";
        export +=
            AppRes.DiagnosticMainView_Export_MacAdressAccessPoint +
            " :  " + DiagnosticNetworkMainViewModel.Instance.Bssid + " \n";
        export +=
            "---------------------------------------------------------- \n";
        export += "NTP : " + DiagnosticNetworkMainViewModel.Instance.NameOfNtp +
                  "\n";
        export += DiagnosticNetworkMainViewModel.Instance.ResultNtp + "\n";
        export +=
            "---------------------------------------------------------- \n";
        export += DiagnosticNetworkMainViewModel.Instance.Port80Result + "\n";
        export += DiagnosticNetworkMainViewModel.Instance.Port443Result + "\n";
        export +=
            "---------------------------------------------------------- \n";
        export += "Signal : " +
                  DiagnosticNetworkMainViewModel.Instance.SignalText + " \n";
        export +=
            "---------------------------------------------------------- \n";
        export += AppRes.DiagnosticNetworkResultTable_TableText_Frequency + " : " +
                  DiagnosticNetworkMainViewModel.Instance.FrequencyResult +
                  " \n";
        export +=
            "---------------------------------------------------------- \n";
        export += AppRes.DiagnosticNetworkResultTable_TableText_AuthenticationType + " : " +
                  DiagnosticNetworkMainViewModel.Instance
                      .AuthentificationResult + " \n";
        export +=
            "---------------------------------------------------------- \n";
        export += DiagnosticNetworkMainViewModel.Instance.ConclusionResult;

        // The finished text is handed over in one call; no file naming or saving happens in this
        // class.
        DiagnosticReport.Instance.ExportTxt(export);
    }
}
