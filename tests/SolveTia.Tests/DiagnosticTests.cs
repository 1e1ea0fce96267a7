/*
 * Drives the app through AppFixture commands against simulated sensors to check the sensor
 * diagnostic pages (information sheet, self-test, logs) and the network diagnostic, including
 * their exports. Network tests inject the Wi-Fi scan through the SOLVETIA_WIFI_NETWORKS
 * environment variable and clear it in a finally block. The rule tests call the diagnostic's
 * static checks directly on such a scan. Two loopback responders, each started once through a Lazy
 * field, answer HTTP /api/alive and SNTP on port 123. Export is also used by ParametersTests to
 * save a file through the save picker and get its path back.
 */
using System.Net;
using System.Net.Sockets;
using SolveTia.Datas.DiagnosticNetworks;
using SolveTia.Datas.WiFiAvailableNetworks;
using SolveTia.Resources.Strings;
using SolveTia.Services;
using SolveTia.ViewModels;
using UglyToad.PdfPig;

namespace SolveTia.Tests;

/// <summary>Diagnostic capteur (J30 information sheet, J31 self-test, J32 logs), the J07/J08 sheet export, and the network diagnostic (J33).</summary>
public class DiagnosticTests
{
    // ---------- J30 / J07 / J08: information sheet (CompleteInformationsReport) ----------

    [Fact]
    public void Op_information_sheet_is_shown_copied_and_exported_in_pdf_and_txt()
    {
        using var s = SensorSession.Connect("op", "VallatraOp");
        AppFixture.Run("tap DiagnosticSensorButton");
        AppFixture.Run("wait 1");
        // The MAC has the same layout as Ident in FrameTests: four fixed bytes, the product byte
        // (05 for VallatraOp), then 01.
        Assert.Contains("Adresse MAC : 24:6F:28:A0:05:01", AppFixture.Run("show"));
        // a threshold written in the same connection is on the sheet shown next
        AppFixture.Run("tap ParameterButton");
        AppFixture.Run("type NumericTextBox 4");
        AppFixture.Run("tap Envoyer");
        AppFixture.Run("wait 3");
        AppFixture.Run("tap DiagnosticSensorButton");
        AppFixture.Run("wait 1");
        Assert.Contains("Seuil de débit de dose Hp(10) niveau 1 : 4 µSv/h", AppFixture.Run("show"));
        // The fixture echoes what the app put on the clipboard after "[clipboard]", so the copied
        // sheet is checked on the tap's own output.
        Assert.Contains("[clipboard] VallatraOp n° 0500-001205", AppFixture.Run("tap Copier"));

        // The PDF is checked on its extracted page text, the TXT on its raw content.
        Assert.Contains("0500-001205", PdfText(Export("Exporter en PDF", "op_sheet.pdf")));
        Assert.Contains("VallatraOp n° 0500-001205", File.ReadAllText(Export("Exporter en TXT", "op_sheet.txt")));
    }

    /// <summary>
    /// The export runs straight after connecting, without opening the diagnostic page; for the CRN
    /// only the end of the serial is checked.
    /// </summary>
    [Theory]
    [InlineData("box", "VallatraBox", "VallatraBox n° 0310-001203")]
    [InlineData("crn", "VallatraCRN", "-001218")]
    public void Box2_and_crn_parameter_page_exports_the_information_sheet(string model, string card, string serial)
    {
        using var s = SensorSession.Connect(model, card);
        // Each file name starts with the model, so the two cases never read each other's export.
        Assert.Contains(serial, PdfText(Export("Exporter en PDF", model + "_sheet.pdf")));
        Assert.Contains(serial, File.ReadAllText(Export("Exporter en TXT", model + "_sheet.txt")));
    }

    // ---------- J31: product self-test (FA → FA / FB type code) ----------

    [Theory]
    [InlineData("box", "VallatraBox", 0, "Diagnostic du capteur réussi")]
    [InlineData("box", "VallatraBox", 0x20, "Le capteur n'a pas pu joindre le serveur VallatraWeb.")]
    [InlineData("crn", "VallatraCRN", 0x41, "Le capteur n'a pas pu joindre le serveur NTP.")]
    public void Self_test_succeeds_or_shows_the_decoded_failure(string model, string card, byte failCode, string expected)
    {
        using var s = SensorSession.Connect(model, card);
        // A zero code keeps the simulated self-test passing; any other value makes it fail with
        // that code, for example 0x20 for the VallatraWeb line.
        s.Sim.Device.FailSelfTest = failCode != 0;
        s.Sim.Device.SelfTestFailCode = failCode;
        AppFixture.Run("tap DiagnosticSensorButton");
        AppFixture.Run("tap Lancer le test");
        AppFixture.Run("wait 3.5");
        var shown = AppFixture.Run("show");
        Assert.Contains(expected, shown);
        // A failure shows the general failure line as well as the decoded cause.
        if (failCode != 0) Assert.Contains("Échec du diagnostic du capteur", shown);
    }

    // ---------- J32: sensor logs (LogsReport) ----------

    [Fact]
    public void Logs_of_the_sensor_appear_live_export_in_txt_and_clear()
    {
        using var s = SensorSession.Connect("box", "VallatraBox");
        AppFixture.Run("tap DiagnosticSensorButton");
        AppFixture.Run("tap Lancer le test");   // the device logs its self-test while the page is open
        AppFixture.Run("wait 2");
        // On screen each log line carries a "> " prefix; the export check looks only for the text
        // after it.
        Assert.Contains("> I selftest: ok", AppFixture.Run("show"));

        Assert.Contains("I selftest: ok", File.ReadAllText(Export("Exporter en TXT", "logs.txt")));

        AppFixture.Run("tap Supprimer les journaux");
        Assert.DoesNotContain("selftest", AppFixture.Run("show"));
    }

    // ---------- J33: network diagnostic (DiagnosticReport) ----------

    const string TwoNetworks = "Site-Ok:-55:2437:Wpa2PSK:aa:bb:cc:00:00:01;Site-Guest:-76:2462:Open80211:aa:bb:cc:00:00:02";

    /// <summary>
    /// Each scan entry is SSID:RSSI:MHz:authentication:MAC, entries split by ';', and a leading '*'
    /// marks the connected network; the two cases differ in both the sensor index and the connected
    /// network.
    /// </summary>
    [Theory]
    [InlineData(0, "Site-Ok", "Diagnostic réseau réussi")]
    [InlineData(2, "Site-Guest", "Échec du diagnostic réseau")]
    public void Network_diagnostic_concludes_for_each_sensor_type_and_exports(int sensor, string connected, string conclusion)
    {
        // Replacing "Site-Ok:" with "*Site-Ok:" marks only that entry, because the trailing colon
        // prevents a match inside another SSID.
        Environment.SetEnvironmentVariable("SOLVETIA_WIFI_NETWORKS", TwoNetworks.Replace(connected + ":", "*" + connected + ":"));
        // Starts the SNTP responder once; if port 123 is already taken, the value is false and
        // whatever runs there answers the NTP probe at 127.0.0.1.
        _ = Sntp.Value;
        try
        {
            AppFixture.Run("tap DiagnosticNetworkButton");
            AppFixture.Run("pick SensorPicker " + sensor);
            AppFixture.Run("pick ServerPicker 5");
            // Alive.Value starts the HTTP responder on first use and gives its base URL, which is
            // typed as the server to probe.
            AppFixture.Run("type ServerEntry " + Alive.Value);
            AppFixture.Run("type NtpEntry 127.0.0.1");
            AppFixture.Run("tap StartDiagnosticButton");
            // WaitFor returns the screen once it holds the conclusion, which takes at least the
            // server's 1 s reply delay.
            var shown = AppFixture.WaitFor($"#ConclusionLabel \"{conclusion}\"");
            Assert.Contains($"#ConclusionLabel \"{conclusion}\"", shown);
            Assert.Contains("OK : " + Alive.Value + "/api/alive port 80", shown);

            // The report has two spaces after "SSID :" and must end exactly with the conclusion,
            // with nothing after it.
            var report = File.ReadAllText(Export("ExportButton", "diagnostic.txt"));
            Assert.Contains("SSID :  " + connected, report);
            Assert.EndsWith(conclusion, report);
        }
        finally
        {
            // Runs even when an assertion fails, so the injected scan does not carry into later
            // tests.
            Environment.SetEnvironmentVariable("SOLVETIA_WIFI_NETWORKS", null);
            AppFixture.Run("tap ConnexionButton");
        }
    }

    /// <summary>
    /// With the band read from sensor 0, 2412 and 2484 fall inside, 2400 and 2485 just outside, and
    /// 5180 and 5500 outside; the mixed last case makes neither rule true.
    /// </summary>
    [Theory]   // band 2401–2484 MHz: all access points in it, all out of it, or both
    [InlineData("*N:-50:2412;N:-50:2484", true, false)]
    [InlineData("*N:-50:5180", false, true)]
    [InlineData("*N:-50:2400;N:-50:2485", false, true)]
    [InlineData("*N:-50:2437;N:-50:5500;Other:-50:5180", false, false)]
    public async Task Frequency_rule(string networks, bool good, bool bad)
    {
        var list = await Networks(networks);
        // The bands come from the first sensor entry of the network diagnostic view model, the
        // same one the authentication rule uses.
        var bands = DiagnosticNetworkMainViewModel.Instance.ListOfSensorsDiagnosticDatasItem[0].ListOfFrequencies;
        Assert.Equal(good, WiFiAvailableNetworkManager.ContainsGoodFrequence(list, bands));
        Assert.Equal(bad, WiFiAvailableNetworkManager.ContainsBadFrequence(list, bands));
    }

    /// <summary>
    /// The boundaries traced from the cases are: -30 excellent, -31 to -67 very good, -68 to -70
    /// good, -71 to -80 bad, and -81 unusable. Green covers up to good and red starts at bad.
    /// </summary>
    [Theory]   // RSSI classes of the single access point, or of access points of one strength; two strengths are undecided
    [InlineData("*N:-30", "DiagnosticMainView_TableText_Excellent", "green")]
    [InlineData("*N:-31", "DiagnosticMainView_TableText_VeryGood", "green")]
    [InlineData("*N:-67", "DiagnosticMainView_TableText_VeryGood", "green")]
    [InlineData("*N:-68", "DiagnosticMainView_TableText_Good", "green")]
    [InlineData("*N:-70", "DiagnosticMainView_TableText_Good", "green")]
    [InlineData("*N:-71", "DiagnosticMainView_TableText_Bad", "red")]
    [InlineData("*N:-80", "DiagnosticMainView_TableText_Bad", "red")]
    [InlineData("*N:-81", "DiagnosticMainView_TableText_Unuseable", "red")]
    [InlineData("*N:-40;N:-75", "indecis", "orange")]
    [InlineData("*N:-40;N:-40", "DiagnosticMainView_TableText_VeryGood", "green")]
    public async Task Signal_rule(string networks, string key, string color)
    {
        // TestSignal returns the colour and a text that begins with the class label, so StartsWith
        // leaves the rest of the text free.
        var (c, text) = NetworkTester.TestSignal(await Networks(networks));
        Assert.StartsWith(AppRes.ResourceManager.GetString(key), text);
        // The colour names in the data map to the diagnostic's colour constants; anything other
        // than green or red means orange.
        Assert.Equal(color switch { "green" => DiagnosticNetworkConstants.GreenColor, "red" => DiagnosticNetworkConstants.RedColor, _ => DiagnosticNetworkConstants.OrangeColor }, c);
    }

    [Theory]   // authentication of the connected network supported by the sensor (WPA2 personal or enterprise)
    [InlineData("Wpa2PSK", true)]
    [InlineData("Wpa2NextGenerationEnterprise", true)]
    [InlineData("WpaPsk", false)]
    public void Authentication_rule(string auth, bool supported)
    {
        // A single network, marked as connected, with the given authentication; the sensor 0 item
        // is tested against it while the variable is set.
        Environment.SetEnvironmentVariable("SOLVETIA_WIFI_NETWORKS", $"*N:-50:2437:{auth}");
        try
        {
            Assert.Equal(supported, NetworkTester.TestAuthenticationType(DiagnosticNetworkMainViewModel.Instance.ListOfSensorsDiagnosticDatasItem[0]));
        }
        finally { Environment.SetEnvironmentVariable("SOLVETIA_WIFI_NETWORKS", null); }
    }

    // ---------- helpers ----------

    /// <summary>Taps an export button, answers the save picker with a file in the test folder and returns its path.</summary>
    internal static string Export(string button, string name)
    {
        var path = Path.Combine(AppFixture.DataDir, name);
        // Deleting the file first means File.Exists can only pass if this export wrote it.
        File.Delete(path);
        AppFixture.Run("tap " + button);
        // The pause gives the save picker time to open before "answer" passes it the path; the
        // second wait covers the writing.
        AppFixture.Run("wait 0.5");
        AppFixture.Run("answer " + path);
        AppFixture.Run("wait 1");
        Assert.True(File.Exists(path), "not written: " + path);
        return path;
    }

    static string PdfText(string path)
    {
        using var doc = PdfDocument.Open(path);
        // Joins the text of all pages with newlines, so a value is found whichever page holds it.
        return string.Join("\n", doc.GetPages().Select(p => p.Text));
    }

    static async Task<List<Windows.Devices.WiFi.WiFiAvailableNetwork>> Networks(string env)
    {
        // The scan list is set only for the duration of the WifiService call and is cleared even
        // if the call throws.
        Environment.SetEnvironmentVariable("SOLVETIA_WIFI_NETWORKS", env);
        try { return await WifiService.GetListOfAvailableWifis(); }
        finally { Environment.SetEnvironmentVariable("SOLVETIA_WIFI_NETWORKS", null); }
    }

    /// <summary>The VallatraWeb server's /api/alive on 127.0.0.1 (a free port), answering in 1 s; its base URL.</summary>
    static readonly Lazy<string> Alive = new(() =>
    {
        // Binding to port 0 lets the OS choose a free port; the probe is stopped so that
        // HttpListener can take that same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add(url + "/");
        listener.Start();
        _ = Task.Run(async () =>
        {
            // Requests are served one at a time for the life of the test process; the loop has no
            // exit.
            while (true)
            {
                var ctx = await listener.GetContextAsync();
                await Task.Delay(1000);   // a server across the network answers after the NTP server, as the diagnostic expects
                ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath == "/api/alive" ? 200 : 404;
                ctx.Response.Close();
            }
        });
        return url;
    });

    /// <summary>An SNTP answer on 127.0.0.1:123 (the NTP server the user types), unless one already runs there.</summary>
    static readonly Lazy<bool> Sntp = new(() =>
    {
        UdpClient udp;
        // Binding throws SocketException when port 123 is in use or not allowed; the value is then
        // false and no responder starts.
        try { udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 123)); }
        catch (SocketException) { return false; }
        _ = Task.Run(async () =>
        {
            while (true)
            {
                var r = await udp.ReceiveAsync();
                // 48 bytes is the size of a basic NTP packet; fields not set here stay zero.
                var reply = new byte[48];
                reply[0] = 0x1C; reply[1] = 1;                       // version 3, server, stratum 1
                // Bytes 40–47 of the request are its transmit timestamp, which NTP expects back in
                // the originate field at 24.
                r.Buffer.AsSpan(40, 8).CopyTo(reply.AsSpan(24));     // originate = the client's transmit time
                // Ticks are 100 ns each, counted from the NTP epoch.
                ulong ticks = (ulong)(DateTime.UtcNow - new DateTime(1900, 1, 1)).Ticks;
                // Whole seconds go in the high 32 bits and the leftover fraction, scaled to 2^32,
                // in the low ones: 5,000,000 leftover ticks (half a second) give (5,000,000 << 32)
                // / 10,000,000 = 0x80000000. Shift binds tighter than |, and a leftover below 10^7
                // shifted by 32 stays within 64 bits.
                ulong ntp = (ticks / TimeSpan.TicksPerSecond) << 32 | ((ticks % TimeSpan.TicksPerSecond) << 32) / TimeSpan.TicksPerSecond;
                // Writes the timestamp most significant byte first into both the receive (32) and
                // transmit (40) fields; k = 0 takes bits 56–63.
                for (int k = 0; k < 8; k++) reply[32 + k] = reply[40 + k] = (byte)(ntp >> (56 - 8 * k));
                await udp.SendAsync(reply, r.RemoteEndPoint);
            }
        });
        return true;
    });
}
