/*
 * Tests the app's VallatraWeb features against a local VallatraWebServer process, which the class
 * fixture starts once for this class and kills afterwards. Tests drive the app in two ways:
 * through AppFixture.Run script commands, or by calling the dashboard view model singleton on the
 * main thread. They then read results from AppSettings, the screen text or the simulated sensors'
 * device state. Every sign-in, plug or licence edit is undone in a finally block or Dispose,
 * because the settings store, the dashboard instance and SOLVETIA_SERIAL_DEVICES are shared
 * between tests. The crypto tests rebuild expected values with BouncyCastle X25519 and .NET
 * SHA-256/HKDF, then compare them with what the app computes.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using Org.BouncyCastle.Math.EC.Rfc7748;
using SensorSimulator;
using SolveTia.Appli;
using SolveTia.Utils;
using SolveTia.VallatraWeb.VallatraWebOld;
using SolveTia.ViewModels.LicencesViewModels;

namespace SolveTia.Tests;

/// <summary>The VallatraWeb stand-in (stubs/VallatraWebServer), started on a free 127.0.0.1 port and killed at the end.</summary>
public sealed class VallatraWebServer : IDisposable
{
    public string Url { get; }
    private readonly Process _process;

    public VallatraWebServer()
    {
        // Trimming the trailing slash makes Name the framework folder and Parent.Name the
        // configuration folder, so the server DLL path below mirrors the test build's layout.
        var outDir = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));   // tests/SolveTia.Tests/bin/<config>/net10.0
        var root = outDir;
        while (!File.Exists(Path.Combine(root.FullName, "SolveTia.sln"))) root = root.Parent;
        var dll = Path.Combine(root.FullName, "stubs/VallatraWebServer/bin", outDir.Parent.Name, outDir.Name, "VallatraWebServer.dll");
        // Binding port 0 lets the OS choose a free loopback port; the listener is stopped straight
        // away so the server process can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = $"http://127.0.0.1:{port}";
        _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {Url}") { RedirectStandardOutput = true, RedirectStandardError = true });
        using var http = new HttpClient();
        // Polls /api/alive up to 100 times, 100 ms apart, and returns on the first success status.
        // Exceptions thrown while the server is still starting are swallowed so polling goes on.
        for (var i = 0; i < 100; i++)
        {
            try { if (http.GetAsync(Url + "/api/alive").Result.IsSuccessStatusCode) return; } catch (Exception) { }
            Thread.Sleep(100);
        }
        throw new InvalidOperationException("VallatraWeb stand-in did not start: " + dll);
    }

    public void Dispose()
    {
        // Kill(true) ends the whole process tree, and WaitForExit makes Dispose return only after
        // the server has really exited.
        _process.Kill(true);
        _process.WaitForExit();
        _process.Dispose();
    }
}

/// <summary>
/// xUnit creates a single VallatraWebServer for every test in this class and disposes it after the
/// last one; each test instance keeps only its Url.
/// </summary>
public class VallatraWebTests : IClassFixture<VallatraWebServer>
{
    private readonly string _url;
    public VallatraWebTests(VallatraWebServer server) => _url = server.Url;

    /// <summary>
    /// Singleton view model shared by all tests, so each test must leave its fields and connection
    /// state cleared.
    /// </summary>
    private static VallatraWebDashBoardPopUpViewModel Dashboard => VallatraWebDashBoardPopUpViewModel.Instance;

    /// <summary>
    /// Blocks the test thread for up to 20 s while the action runs on the app's main thread.
    /// </summary>
    private static void OnMain(Action a) => MainThread.InvokeOnMainThreadAsync(a).Wait(TimeSpan.FromSeconds(20));

    /// <summary>Signs in through the dashboard's view model, as the connect button does.</summary>
    private void SignIn(string id = "technicien", string password = "solvetia")
    {
        AppFixture.Run("show");
        // The server, id and password are set first, on the main thread, because
        // ConnectToVallatraWeb reads them from the view model.
        OnMain(() => { Dashboard.ServerValue = _url; Dashboard.IdValue = id; Dashboard.PasswordValue = password; });
        MainThread.InvokeOnMainThreadAsync(Dashboard.ConnectToVallatraWeb).Wait(TimeSpan.FromSeconds(20));
    }

    /// <summary>
    /// Disconnects, then clears the typed entries so the next test starts from an empty dashboard.
    /// </summary>
    private static void SignOut() => OnMain(() => { Dashboard.DisconnectVallatraWeb(); Dashboard.CleanEntries(); });

    /// <summary>A QR licence file, one licence a line: version;id;licence public key;…;…;url</summary>
    private static string LicenceFile(string url, params byte[][] licencePublicKeys)
    {
        // A fresh GUID file name in the app data folder gives each test its own licence file,
        // which the app may rewrite.
        var path = Path.Combine(AppFixture.DataDir, "licences-" + Guid.NewGuid().ToString("N") + ".txt");
        // Each key becomes one line: version 3, a random 16-byte id in base 64, the public key in
        // base 64, two zero fields, then the URL. Lines are joined with "\n" and the file ends
        // with a newline.
        File.WriteAllText(path, string.Join("\n", licencePublicKeys.Select(k =>
            $"3;{Convert.ToBase64String(RandomNumberGenerator.GetBytes(16))};{Convert.ToBase64String(k)};0;0;{url}")) + "\n");
        return path;
    }

    private static byte[] PublicKey(byte[] privateKey)
    {
        // X25519.PointSize is 32 bytes; ScalarMultBase derives the public key from a 32-byte
        // private scalar.
        var pub = new byte[X25519.PointSize];
        X25519.ScalarMultBase(privateKey, 0, pub, 0);
        return pub;
    }

    /// <summary>Plugs a simulated sensor whose state is prepared before the app identifies it.</summary>
    private static Simulator Plug(string model, string card, Action<SimDevice> prepare)
    {
        AppFixture.Run("show");
        var sim = Simulator.Start(model);
        // The device is prepared under its Sync lock before the app is pointed at it, so the app's
        // first reads already see the prepared state.
        lock (sim.Device.Sync) prepare(sim.Device);
        Environment.SetEnvironmentVariable("SOLVETIA_SERIAL_DEVICES", sim.EnvEntry);
        AppFixture.Run("tap " + card);
        AppFixture.Run("wait 4");
        return sim;
    }

    private static void Unplug(Simulator sim)
    {
        // Disconnects the app first, waits, then stops the simulator and clears the device
        // variable so later tests find no sensor.
        MainThread.InvokeOnMainThreadAsync(Disconnection.Disconnect).Wait(TimeSpan.FromSeconds(10));
        AppFixture.Run("wait 0.5");
        sim.Stop();
        Environment.SetEnvironmentVariable("SOLVETIA_SERIAL_DEVICES", null);
    }

    // J34
    [Fact]
    public void Dashboard_signs_in_with_a_user_of_the_stand_in_shows_the_standard_licence_and_signs_out()
    {
        AppFixture.Run("tap VallatraWeb");
        AppFixture.Run("pick Picker 5");
        AppFixture.Run("type \"Adresse du serveur\" " + _url);
        AppFixture.Run("type Id technicien");
        AppFixture.Run("type PwdEntry solvetia");
        AppFixture.Run("wait 1");
        var connected = AppFixture.Run("show");
        Assert.Contains("Connecté en tant que technicien sur " + _url, connected);
        Assert.Contains("La licence standard donne accès aux fonctions de base", connected);
        Assert.DoesNotContain("session a expiré", connected);
        var settings = AppSettings.Select();
        // A standard licence means neither the advanced flag nor the internal flag is set.
        Assert.False(settings.IsAdvancedLicense || settings.IsInternalLicense);
        Assert.StartsWith("SESSION=", settings.VallatraWebCookie);

        AppFixture.Run("tap Déconnecter");
        var after = AppFixture.Run("show");
        Assert.Contains("Se connecter", after);
        // Sign-out empties the stored cookie, but the copy read before sign-out is still sent to
        // the server below.
        Assert.Equal("", AppSettings.Select().VallatraWebCookie);
        using var me = new HttpRequestMessage(HttpMethod.Get, _url + "/api/rest/users/me");
        me.Headers.Add("Cookie", settings.VallatraWebCookie);
        Assert.Equal(HttpStatusCode.Unauthorized, new HttpClient().Send(me).StatusCode); // the server's session is over too
        // The forgot-password button opens the browser at the server's /reset-password page; the
        // fixture reports this as a "[browser]" line.
        Assert.Contains("[browser] " + _url + "/reset-password", AppFixture.Run("tap Mot de passe oublié ?"));
        AppFixture.Run("tap close.png");
    }

    // J34 : refus de connexion (mot de passe faux, compte désactivé, identifiant vide)
    [Theory]
    [InlineData("technicien", "mauvais", "Identifiant ou mot de passe incorrect.", false)]
    [InlineData("ancien", "solvetia", "désactivé", false)]
    [InlineData("  ", "solvetia", null, true)]
    public void Sign_in_refusals_show_the_app_error_and_keep_no_session(string id, string password, string error, bool idError)
    {
        SignIn(id, password);
        // Only the blank id is caught by the app before the server is asked: it flags the id field
        // and shows no message. The other cases show the server's error.
        Assert.Equal(idError, Dashboard.IdHasError);
        if (error != null) Assert.Contains(error, Dashboard.ErrorMessage);
        else Assert.False(Dashboard.ErrorMessageVisible);
        Assert.False(Dashboard.IsVisibleConnectedBlock);
        Assert.Equal("", AppSettings.Select().VallatraWebCookie);
        // A refused sign-in is not followed by SignOut, so the entries are cleared here instead.
        OnMain(Dashboard.CleanEntries);
    }

    // J34 : « session expirée » quand le cookie n'est plus valide pour le serveur
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Dashboard_warns_when_the_session_cookie_is_no_longer_valid(bool expired)
    {
        SignIn();
        // The expired case overwrites the stored cookie before SetConnectedToVallatraWeb re-checks
        // the connection. The warning must then appear only in that case.
        if (expired)
        {
            var settings = AppSettings.Select();
            settings.VallatraWebCookie = "SESSION=0000";
            settings.Update();
        }
        OnMain(Dashboard.SetConnectedToVallatraWeb);
        Assert.Equal(expired, Dashboard.IsVisibleAdvertissementSessionExpired);
        SignOut();
    }

    // J35 : au démarrage (App) et à l'ouverture du tableau de bord, une licence est effacée une fois sa fenêtre passée
    // (5 jours interne, 31 jours avancée) et gardée tant qu'elle y est
    [Theory]
    [InlineData(true, 5, false)]
    [InlineData(true, 4, true)]
    [InlineData(false, 31, false)]
    [InlineData(false, 30, true)]
    public void A_licence_is_cleared_at_start_and_when_the_dashboard_opens_once_its_window_is_over(bool internalLicence, int daysAgo, bool kept)
    {
        void Licence()
        {
            var settings = AppSettings.Select();
            settings.IsInternalLicense = internalLicence;
            settings.IsAdvancedLicense = !internalLicence;
            // Subtracting one extra minute makes daysAgo whole days surely elapsed. For example,
            // an internal licence 5 days and 1 minute old is past its 5-day window and must be
            // cleared, while one 4 days old is kept.
            settings.DateLicenceVallatraWeb = DateTime.Now.AddDays(-daysAgo).AddMinutes(-1);
            settings.Update();
        }
        bool Licensed() => AppSettings.Select() is { } settings && (settings.IsInternalLicense || settings.IsAdvancedLicense);
        AppFixture.Run("show");
        try
        {
            Licence();
            // The licence is checked once by a real program start in a separate process, using the
            // same data folder.
            StartTheProgram();
            Assert.Equal(kept, Licensed());
            if (kept) return;

            // The start has already cleared the licence, so it is written again to check that
            // opening the dashboard clears it too.
            Licence();
            AppFixture.Run("tap VallatraWeb");
            Assert.Contains("Label \"Licence standard\"", AppFixture.Run("show"));
            Assert.False(Licensed());
        }
        finally
        {
            // The dashboard was opened only on the not-kept path; the licence flags and date are
            // always reset.
            if (!kept) AppFixture.Run("tap close.png");
            var settings = AppSettings.Select();
            settings.IsInternalLicense = settings.IsAdvancedLicense = false;
            settings.DateLicenceVallatraWeb = null;
            settings.Update();
        }
    }

    /// <summary>Starts the program itself (SolveTia.dll) on the tests' data folder; it quits at the end of its input.</summary>
    private static void StartTheProgram()
    {
        // The program runs from the app's own assembly. Closing stdin at once makes it reach the
        // end of its input and quit, and stdout is read to the end before waiting for exit.
        using var app = Process.Start(new ProcessStartInfo("dotnet", $"\"{typeof(App).Assembly.Location}\"") { RedirectStandardInput = true, RedirectStandardOutput = true });
        app.StandardInput.Close();
        app.StandardOutput.ReadToEnd();
        Assert.True(app.WaitForExit(60000));
    }

    // J35 : fenêtre de validité (5 jours interne, 31 jours avancée) : jours restants = durée − jours écoulés
    [Theory]
    [InlineData(5, 0, 5)]
    [InlineData(5, 4, 1)]
    [InlineData(5, 5, 0)]
    [InlineData(31, 30, 1)]
    [InlineData(31, 31, 0)]
    [InlineData(31, 45, -14)]
    public void Licence_days_left_follow_the_window(int duration, int daysAgo, int left)
    {
        // Days left is duration minus whole days elapsed, with no clamping: duration 31 with 45
        // days elapsed gives −14. A null date gives null.
        Assert.Equal(left, DateComputer.CalculDaysRestantsBetweentoNumberOfDays(duration, DateTime.Now.AddDays(-daysAgo).AddMinutes(-1)));
        Assert.Null(DateComputer.CalculDaysRestantsBetweentoNumberOfDays(duration, null));
    }

    // J14 : appairage d'un VallatraBox 2 refusé par le serveur ; rien n'est écrit sur le capteur
    [Fact]
    public void Pairing_a_VallatraBox2_shows_the_server_refusal_and_leaves_the_sensor_unpaired()
    {
        SignIn();
        // The card text is quoted because it contains a space; the box starts with one Wi-Fi entry
        // already known.
        var sim = Plug("box", "\"VallatraBox 2\"", d => ((NewSensor)d).Wifis = [(1, "Atelier")]);
        try
        {
            AppFixture.Run("tap Connectivité");
            AppFixture.Run("tap Appairer le VallatraBox à VallatraWeb");
            AppFixture.Run("wait 2");
            // The refusal names the server URL, because the box is unknown to that server.
            Assert.Contains("n'est pas enregistré sur le serveur " + _url, AppFixture.Run("show"));
            var box = (NewSensor)sim.Device;
            // The box's Url and LicenceId must stay unwritten after the refusal.
            Assert.Equal("", box.Url);
            Assert.All(box.LicenceId, b => Assert.Equal(0, b));
            AppFixture.Run("wait 4");
        }
        finally
        {
            Unplug(sim);
            SignOut();
        }
    }

    // J15 : licence QR d'un VallatraOp lue par le sélecteur, refusée par /api/qr_v3 ; le capteur n'est pas touché
    [Fact]
    public void Pairing_a_VallatraOp_with_a_QR_licence_shows_the_server_refusal_and_leaves_the_sensor_unpaired()
    {
        // Both licences use fresh random keys the server has never seen. The second line is kept
        // to check that the first line is consumed.
        var file = LicenceFile(_url, PublicKey(RandomNumberGenerator.GetBytes(32)), PublicKey(RandomNumberGenerator.GetBytes(32)));
        var second = File.ReadAllLines(file)[1];
        using var s = SensorSession.Connect("op", "VallatraOp");
        AppFixture.Run("tap Connectivité");
        AppFixture.Run("tap Appairage plateforme");
        // "answer" hands the file to the picker. The refusal can appear in the output of either
        // answer or the wait, so both outputs are searched.
        Assert.Contains("Licence QR refusée", AppFixture.Run("answer " + file) + AppFixture.Run("wait 2"));
        Assert.Contains("Le fichier de licences QR est corrompu ou invalide.", AppFixture.Run("show"));
        AppFixture.Run("tap Valider");
        // The app rewrites the file with "\r\n" separators; after the refusal, its first line is
        // the former second line.
        Assert.Equal(second, File.ReadAllText(file).Split("\r\n")[0]); // la licence utilisée est retirée du fichier
        var op = (NewSensor)s.Sim.Device;
        Assert.Equal("", op.Url);
        Assert.All(op.CryptoDevice, b => Assert.Equal(0, b));
    }

    // J11 : licence QR de l'ancien VallatraBox refusée ; aucune configuration n'est écrite sur le boîtier
    [Fact]
    public void Pairing_an_old_VallatraBox_with_a_QR_licence_shows_the_refusal_and_writes_nothing()
    {
        var file = LicenceFile(_url, PublicKey(RandomNumberGenerator.GetBytes(32)));
        // The old box gets 5 s to connect, and WaitFor then blocks until its pairing button
        // appears.
        using var s = SensorSession.Connect("box-old", "\"VallatraBox (GM)\"", 5);
        AppFixture.WaitFor("Appairage plateforme");
        AppFixture.Run("tap Appairage plateforme");
        AppFixture.Run("answer " + file);
        Assert.Contains("L'appairage avec la plateforme VallatraWeb a échoué.", AppFixture.WaitFor("L'appairage avec la plateforme VallatraWeb a échoué."));
        var box = (OldBox)s.Sim.Device;
        // The refused pairing must leave the old box's zero key and WebApp address unset.
        Assert.Equal("", box.ZeroKey);
        Assert.Equal("", box.WebApp);
        AppFixture.Run("wait 3");
    }

    // J11/J15 : échange X25519 + HKDF — la clé zéro de l'application est celle que calcule le détenteur de la licence
    [Theory]
    [InlineData("http://127.0.0.1:1", "http://127.0.0.1:1/api")]
    [InlineData("http://127.0.0.1:1/api", "http://127.0.0.1:1/api")]
    public void QR_licence_zero_key_is_the_shared_X25519_secret_through_HKDF(string url, string oldBoxApi)
    {
        var licencePrivate = RandomNumberGenerator.GetBytes(32);
        var line = $"3;{Convert.ToBase64String(RandomNumberGenerator.GetBytes(16))};{Convert.ToBase64String(PublicKey(licencePrivate))};0;0;{url}";
        // Reads the app's key pair public half from the licence's non-public PublicKey property.
        // It then does X25519 with the licence private key and runs HKDF-SHA256 to 32 bytes, with
        // salt SHA-256("0") and info "VallatraKeyDerivation".
        byte[] Expected(object licence)
        {
            var appPublic = (byte[])licence.GetType().GetProperty("PublicKey", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(licence);
            var shared = new byte[32];
            X25519.ScalarMult(licencePrivate, 0, appPublic, 0, shared, 0);
            return HKDF.DeriveKey(HashAlgorithmName.SHA256, shared, 32, SHA256.HashData("0"u8), "VallatraKeyDerivation"u8.ToArray());
        }
        var op = new VallatraOpLicence(line);
        var old = new OldLicence(line);
        Assert.Equal(Expected(op), op.ZeroKey);
        Assert.Equal(Expected(old), old.ZeroKey);
        Assert.Equal(32, op.CryptoDevice.Length);
        Assert.Equal(url + "/api", op.ApiVallatraWeb);
        Assert.Equal(oldBoxApi, old.ApiVallatraWeb);
    }

    // J14 : hash d'appairage = SHA-256(clé publique du capteur ‖ clé publique de la licence), en base 64
    [Theory]
    [InlineData(32, 32)]
    [InlineData(32, 44)]
    [InlineData(1, 0)]
    public void Pairing_hash_is_sha256_of_device_key_then_licence_key(int deviceLength, int licenceLength)
    {
        var device = RandomNumberGenerator.GetBytes(deviceLength);
        var licence = RandomNumberGenerator.GetBytes(licenceLength);
        // Crypto is loaded from the app assembly by name and its method is called through
        // reflection.
        var crypto = typeof(App).Assembly.GetType("SolveTia.Security.Crypto");
        var hash = (string)crypto.GetMethod("Sha256WithPublicLicenceKeyAndDevice").Invoke(null, [Convert.ToBase64String(device), Convert.ToBase64String(licence)]);
        // Expected value: SHA-256 over the device bytes followed by the licence bytes, in base 64.
        // The 44-byte and empty-licence cases check that no length is enforced.
        Assert.Equal(Convert.ToBase64String(SHA256.HashData([.. device, .. licence])), hash);
    }
}
