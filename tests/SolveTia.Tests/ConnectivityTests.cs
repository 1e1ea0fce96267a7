/*
 * Tests the Wi-Fi list, NTP, restitution settings and the Wi-Fi option, partly through host
 * commands against simulated sensors and partly by calling the network view models directly on the
 * main thread. Values are read back both from the simulator (Device) and from the app's sensor
 * models, so each test shows that a value was written and reread. ClearNetworks empties the stored
 * network table and refreshes the lists of both view models. Tests that add networks call it
 * first, and some call it again at the end to leave the table empty.
 */
using System.Collections.ObjectModel;
using SensorSimulator;
using SolveTia.Database;
using SolveTia.Datas.Networks;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.VallatraCRN;
using SolveTia.Sensors.VallatraOp;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraCrnViewModels;

namespace SolveTia.Tests;

/// <summary>Connectivité (J13, J16–J18): the app's Wi-Fi list, NTP and restitution period, Op restitution mode, CRN Wi-Fi option.</summary>
public class ConnectivityTests
{
    /// <summary>
    /// The simulator's device, cast to the sensor type whose Wi-Fi, NTP and restitution fields the
    /// tests read.
    /// </summary>
    static NewSensor Device(SensorSession s) => (NewSensor)s.Sim.Device;

    /// <summary>Empties the WifiNetwork table and reloads the lists of the view models.</summary>
    static void ClearNetworks()
    {
        AppFixture.Run("show");
        MainThread.InvokeOnMainThreadAsync(() =>
        {
            DatabaseManager.GetInstance().dbConnection.DeleteAll<WifiNetwork>();
            NetworkVallatraCrnViewModel.Instance.UpdateListOfSolveTiaWifiNetwork();
            // The Op view model is reached by reflection on its full type name and its static
            // Instance property.
            var op = typeof(WifiNetwork).Assembly.GetType("SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraOpViewModels.NetworkVallatraOpViewModel")!;
            op.GetMethod("UpdateListOfSolveTiaWifiNetwork")!.Invoke(op.GetProperty("Instance")!.GetValue(null), null); // classe interne
        }).Wait();
    }

    [Theory]
    [InlineData("op", "VallatraOp")]
    [InlineData("crn", "VallatraCRN")]
    public void J13_networks_added_in_the_app_are_sent_ticked_and_read_back_from_the_sensor(string model, string card)
    {
        ClearNetworks();
        using var s = SensorSession.Connect(model, card);
        AppFixture.Run("tap ConnectivityButton");
        AppFixture.Run("wait 4");
        AppFixture.Run("type NameOfWifiNetwork LABO");
        AppFixture.Run("type PasswordOfWifiNetwork abcde");
        AppFixture.Run("tap ButtonAddWifiNetwork");
        // A five-character password is refused with the short-password message, so LABO is only
        // added once the password is retyped with eight characters.
        Assert.Contains("(Mot de passe) !" + AppRes.password_short, AppFixture.Run("show"));
        // le CRN a un identifiant (WPA2 Entreprise) ; LIBRE, sans mot de passe, est un réseau ouvert
        var login = model == "crn" ? "type \"Identifiant (réservé WPA2 Entreprise)\" jdupont" : "show";
        // Three networks are added, all three are ticked and sent; the 15 s wait covers the
        // transfer to the sensor.
        foreach (var line in new[] { "type PasswordOfWifiNetwork abcdefgh", "tap ButtonAddWifiNetwork", "type NameOfWifiNetwork ATELIER",
                     "type PasswordOfWifiNetwork 12345678", login, "tap ButtonAddWifiNetwork", "type NameOfWifiNetwork LIBRE", "tap ButtonAddWifiNetwork",
                     "tap CheckBoxListItem[0]", "tap CheckBoxListItem[1]", "tap CheckBoxListItem[2]", "tap ButtonSendWifiNetwork", "wait 15" })
            AppFixture.Run(line);

        Assert.Equal(new[] { "LABO", "ATELIER", "LIBRE" }, Device(s).Wifis.Select(w => w.Ssid));
        // Type bytes read back from the device; only ATELIER differs between models, because it
        // got an identifier on the crn run.
        Assert.Equal(new byte[] { 1, (byte)(model == "crn" ? 2 : 1), 3 }, Device(s).Wifis.Select(w => w.Type));
        // The app's model rereads the same list from the sensor, in the same order.
        Assert.Equal(new[] { "LABO", "ATELIER", "LIBRE" }, model == "op" ? VallatraOpModel.Instance.ListOfWifis : VallatraCrnModel.Instance.ListOfWifis);

        // Modifier un réseau enregistré demande une session VallatraWeb valide
        var printed = AppFixture.Run("tap EditNetworkButton[0]");
        Assert.Contains(AppRes.impossible_modif_network, printed);
        AppFixture.Run("tap Valider");
    }

    /// <summary>
    /// Password lengths 7, 8, 64 and 65 plus the two SSID errors, each mapped to a resource key,
    /// where null means the network is accepted.
    /// </summary>
    [Theory]
    [InlineData("LABO", 7, "password_short")]
    [InlineData("LABO", 8, null)]
    [InlineData("LABO", 64, null)]
    [InlineData("LABO", 65, "password_long")]
    [InlineData("", 8, "ssid_empty")]
    [InlineData("EXISTANT", 8, "existing_network")]
    public void A_network_is_added_only_with_a_new_ssid_and_a_password_of_8_to_64_characters(string ssid, int length, string error)
    {
        ClearNetworks();
        var vm = NetworkVallatraCrnViewModel.Instance;
        MainThread.InvokeOnMainThreadAsync(() =>
        {
            new WifiNetwork("EXISTANT", "12345678").Insert();
            vm.UpdateListOfSolveTiaWifiNetwork();
            vm.SsidValue = ssid;
            vm.PasswordValue = new string('x', length);
            vm.AddSolveTiaWifis();
        }).Wait();

        // Only one message is compared: the SSID error wins when both flags are set, then the
        // password error, else null.
        Assert.Equal(error == null ? null : AppRes.ResourceManager.GetString(error), vm.SsidHasError ? vm.SsidError : vm.PasswordHasError ? vm.PasswordError : null);
        // The EXISTANT row is always present, so a successful add leaves two rows and a refused
        // one leaves one.
        Assert.Equal(error == null ? 2 : 1, DatabaseManager.GetInstance().dbConnection.Table<WifiNetwork>().Count());
    }

    /// <summary>
    /// 19 saved plus 1 new reaches the limit of 20 and keeps NET0; 20 saved plus 1 new drops NET0,
    /// the oldest, to stay at 20.
    /// </summary>
    [Theory]
    [InlineData(19, 20, true)]
    [InlineData(20, 20, false)]
    public void The_app_keeps_at_most_20_networks_and_drops_the_oldest(int saved, int expected, bool oldestKept)
    {
        ClearNetworks();
        var vm = NetworkVallatraCrnViewModel.Instance;
        MainThread.InvokeOnMainThreadAsync(() =>
        {
            for (int i = 0; i < saved; i++) new WifiNetwork("NET" + i, "12345678").Insert();
            vm.UpdateListOfSolveTiaWifiNetwork();
            vm.SsidValue = "NOUVEAU";
            vm.PasswordValue = "12345678";
            vm.AddSolveTiaWifis();
        }).Wait();

        var ssids = DatabaseManager.GetInstance().dbConnection.Table<WifiNetwork>().Select(w => w.SSID).ToList();
        Assert.Equal(expected, ssids.Count);
        Assert.Equal(oldestKept, ssids.Contains("NET0"));
        Assert.Equal("NOUVEAU", ssids.Last());
        ClearNetworks();
    }

    /// <summary>
    /// 0 ticked keeps sending disabled with no message, 1 and 10 enable it, and 11 disables it with
    /// the too-many message.
    /// </summary>
    [Theory]
    [InlineData(0, false, "")]
    [InlineData(1, true, "")]
    [InlineData(10, true, "")]
    [InlineData(11, false, "too_many_network_selected")]
    public void One_to_ten_ticked_networks_can_be_sent(int ticked, bool enabled, string message)
    {
        var vm = NetworkVallatraCrnViewModel.Instance;
        MainThread.InvokeOnMainThreadAsync(() =>
        {
            // Twelve networks are built in memory only, with the first "ticked" of them checked,
            // so no database row is needed.
            vm.SolveTiaListOfNetworks = new ObservableCollection<WifiNetwork>(
                Enumerable.Range(0, 12).Select(i => new WifiNetwork("NET" + i, "12345678") { IsCheck = i < ticked }));
            // Clearing the text first keeps a message from an earlier case out of the comparison.
            vm.ValidationText = "";
            vm.VerifyIsWifisCanBeSent();
        }).Wait();

        Assert.Equal(enabled, vm.IsEnableButtonSend);
        Assert.Equal(message == "" ? "" : AppRes.ResourceManager.GetString(message), vm.ValidationText);
        ClearNetworks();
    }

    [Theory]
    [InlineData("op", "VallatraOp")]
    [InlineData("crn", "VallatraCRN")]
    public void J16_Ntp_server_and_restitution_period_are_written_and_read_back(string model, string card)
    {
        using var s = SensorSession.Connect(model, card);
        AppFixture.Run("tap ConnectivityButton");
        AppFixture.Run("wait 4");
        // The NTP entry is found by its caption; the 7 s wait covers the write and the reread.
        AppFixture.Run("type \"Serveur NTP optionnel\" ntp.example.org");
        AppFixture.Run("tap \"Envoyer le serveur NTP\"");
        AppFixture.Run("wait 7");

        Assert.Equal("ntp.example.org", Device(s).Ntp);
        Assert.Equal("ntp.example.org", model == "op" ? VallatraOpModel.Instance.OptionalNTP : VallatraCrnModel.Instance.OptionalNtp);
        // For the op model only the device and model values are checked; the rest covers the crn
        // screen and its restitution period.
        if (model == "op") return;
        Assert.Contains("ntp.example.org", AppFixture.Run("show"));

        // Le bloc de la période n'est visible qu'avec une licence interne : le test entre à l'étape suivante
        var vm = AdditionalOptionsConnectivityVallatraCrnViewModel.Instance;
        // Sets the duration on the view model and sends it; the expected 300 for a value of 5 at
        // index 1 is 5 × 60.
        MainThread.InvokeOnMainThreadAsync(() => { vm.DurationEntryValue = 5; vm.SelectedIndexDuration = 1; return vm.SentRestitutionsDatas(); }).Wait();
        AppFixture.Run("wait 1");
        Assert.Equal(300, Device(s).RestitutionPeriod);
        Assert.Equal(300, VallatraCrnModel.Instance.RestitutionDatas);
    }

    [Fact]
    public void J17_Op_restitution_mode_is_written_and_read_back()
    {
        using var s = SensorSession.Connect("op", "VallatraOp");
        AppFixture.Run("tap ConnectivityButton");
        // Picker index 2 is sent with the second Envoyer button; the device then holds 0x20 and
        // the model reads END_INTERVENTION.
        AppFixture.Run("pick Picker 2");
        AppFixture.Run("tap Envoyer[1]");
        AppFixture.Run("wait 7");

        Assert.Equal(0x20, Device(s).RestitutionMode);
        Assert.Equal(RESTITUTION_DATAS_MODE.END_INTERVENTION, VallatraOpModel.Instance.RestitutionDatasMode);
    }

    [Fact]
    public void J18_Crn_wifi_option_switched_off_hides_the_network_blocks_and_is_read_back()
    {
        using var s = SensorSession.Connect("crn", "VallatraCRN");
        AppFixture.Run("tap ConnectivityButton");
        AppFixture.Run("wait 4");
        // Tapping the only switch turns the Wi-Fi option off; afterwards the network block view is
        // gone and the deactivated text is shown.
        AppFixture.Run("tap SfSwitch");
        AppFixture.Run("wait 4");

        Assert.False(Device(s).WifiOption);
        Assert.False(VallatraCrnModel.Instance.WifiOptionConfiguration);
        var screen = AppFixture.Run("show");
        Assert.Contains(AppRes.desactivated, screen);
        Assert.DoesNotContain("NetworksVallatraCrnView", screen);
    }
}
