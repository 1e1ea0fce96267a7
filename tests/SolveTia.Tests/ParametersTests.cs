/*
 * Connects each simulated sensor model through SensorSession and drives its parameter page, either
 * with AppFixture commands or by calling the page's view models on the main thread. It then checks
 * what the simulated device received and what the page shows. The view models are shared Instance
 * singletons, so tests that leave an invalid entry restore a valid one at their end. Blocks hidden
 * behind a licence are reached by reflection. The last tests compare the bytes of each write frame
 * built by TramesService with expected hex.
 */
using SensorSimulator;
using SolveTia.Appli;
using SolveTia.Components.Dialogs;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.Trames;
using SolveTia.ViewModels.ParametersViewModels.ParametersRadNextGenViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraCrnViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraLightsViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraOpViewModels;

namespace SolveTia.Tests;

/// <summary>The "Paramètres" page of each sensor (J05–J12) against the simulated sensors.</summary>
public class ParametersTests
{
    /// <summary>
    /// Valid only for models whose simulated device is a NewSensor; the old box and the stick are
    /// cast to OldBox and Stick instead.
    /// </summary>
    static NewSensor Dev(SensorSession s) => (NewSensor)s.Sim.Device;
    /// <summary>
    /// Both overloads run the work on the app's main thread and return a task that completes once
    /// it has run.
    /// </summary>
    static Task OnMain(Func<Task> f) => MainThread.InvokeOnMainThreadAsync(f);
    static Task OnMain(Action a) => MainThread.InvokeOnMainThreadAsync(a);

    /// <summary>
    /// The seconds value is passed on to SensorSession.Connect: 3 by default, 5 for RadConnect and
    /// 6 for the old box.
    /// </summary>
    static SensorSession Connect(string model, string card, double seconds = 3) => SensorSession.Connect(model, card, seconds);

    [Fact]
    public async Task J05_VallatraOp_card_and_reboot()
    {
        using var s = Connect("op", "VallatraOp");
        // WaitFor returns the screen once the MAC appears, so the card is filled before it is
        // checked.
        var card = AppFixture.WaitFor("24:6F:28:A0:05:01");
        Assert.Contains("VallatraOp n° 0500-001205", card);
        Assert.DoesNotContain("Réinitialiser", card); // reset: internal licence only
        AppFixture.Run("tap Redémarrer");
        AppFixture.WaitFor("Le capteur redémarre");
        AppFixture.Run("tap Valider");
        // the sensor's own log line once it has rebooted (F4), as the app received it
        Assert.Contains(await MainThread.InvokeOnMainThreadAsync(() => GlobalSession.Instance.Sensor.LogsList.ToList()), l => l.Contains("boot: product 05"));
    }

    [Fact]
    public async Task J06_VallatraOp_thresholds_are_written_then_read_back()
    {
        using var s = Connect("op", "VallatraOp");
        var vm = AlertThresholdVallatraOpViewModel.Instance;
        await OnMain(() =>
        {
            (vm.DoseRateLevel1, vm.DoseRateLevel2, vm.CumulativeDoseLevel1, vm.CumulativeDoseLevel2) = (3, 30.5, 150, 1500);
            return vm.SentThresholdToVallatraOp();
        });
        Assert.Equal((3, 30.5, 150, 1500), (Dev(s).OpRateL1, Dev(s).OpRateL2, Dev(s).OpDoseL1, Dev(s).OpDoseL2));
        // The value read back is shown with a decimal comma and three decimals.
        Assert.Contains("30,500 µSv/h", AppFixture.Run("show"));
    }

    /// <summary>
    /// Level 1 equal to level 2 is refused as well; only a value strictly below passes.
    /// </summary>
    [Theory]
    [InlineData(50, 20, true)]    // niveau 1 ≥ niveau 2
    [InlineData(20, 20, true)]
    [InlineData(1, 20, false)]
    public async Task VallatraOp_level_1_must_stay_below_level_2(double l1, double l2, bool refused)
    {
        using var s = Connect("op", "VallatraOp");
        var vm = AlertThresholdVallatraOpViewModel.Instance;
        await OnMain(() => { vm.DoseRateLevel1 = l1; vm.DoseRateLevel2 = l2; vm.VerifyDoseRateEntryLevel1(); });
        Assert.Equal(refused, vm.IsVisibleMessageDoseRateLevel1);
        Assert.Equal(!refused, vm.IsEnableSendButton);
        // Restores a valid level 1 on the shared view model, so later tests do not start with the
        // error shown.
        await OnMain(() => { vm.DoseRateLevel1 = 2; vm.VerifyDoseRateEntryLevel1(); });
    }

    [Fact]
    public async Task VallatraOp_threshold_of_a_million_is_refused_and_nothing_is_sent()
    {
        using var s = Connect("op", "VallatraOp");
        var vm = AlertThresholdVallatraOpViewModel.Instance;
        // 1e6 is too large for the VallatraOp, so SentThresholdToVallatraOp stops with a
        // validation text.
        await OnMain(() => { vm.DoseRateLevel1 = 2; vm.DoseRateLevel2 = 1e6; return vm.SentThresholdToVallatraOp(); });
        Assert.Equal("Le seuil saisi est trop grand pour le VallatraOp.", vm.ValidationText);
        // The device's level 2 is still 20, which shows no write reached it.
        Assert.Equal(20, Dev(s).OpRateL2);
        // Clears the text and restores level 2 so the next test finds a valid form.
        await OnMain(() => { vm.ValidationText = ""; vm.DoseRateLevel2 = 20; });
    }

    [Fact]
    public async Task J07_VallatraBox_rate_thresholds_sent_with_dose_unchanged_then_read_back_and_exported_in_the_sheet()
    {
        using var s = Connect("box", "VallatraBox 2");
        var vm = ThresholdVallatraBoxViewModel.Instance;
        await OnMain(() =>
        {
            // Only the two rate levels are changed after InitEntries; the device must still hold
            // dose 100 and 3600 s afterwards.
            vm.InitEntries();
            (vm.AlertDoseLevel1Value, vm.AlertDoseLevel2Value) = (2, 6);
            return vm.SentThresholdToVallatraBox();
        });
        Assert.Equal((2f, 6f, 100f, 3600u), (Dev(s).Th1, Dev(s).Th2, Dev(s).DoseTh, Dev(s).DoseDuration));
        Assert.Contains("\"6 µSv/h\"", AppFixture.Run("show"));
        // The threshold export holds the localized level-2 label directly followed by the value.
        Assert.Contains(AppRes.SensorGlobalVallatraBoxView_SeuilNiveau_2 + "6 µSv/h", File.ReadAllText(DiagnosticTests.Export("\"Exporter en TXT\"", "box_thresholds.txt")));
    }

    /// <summary>
    /// Unit index 0 to 3 is seconds, minutes, hours, days. The upper limits are one span: 46,080
    /// min = 768 h = 32 days.
    /// </summary>
    [Theory]
    [InlineData(0, 599u, true)]      // secondes : 600 minimum
    [InlineData(0, 600u, false)]
    [InlineData(1, 46081u, true)]    // minutes : 46 080 maximum
    [InlineData(2, 768u, false)]     // heures : 768 maximum
    [InlineData(2, 769u, true)]
    [InlineData(3, 33u, true)]       // jours : 32 maximum
    public async Task VallatraBox_dose_duration_limits(int unit, uint value, bool refused)
    {
        using var s = Connect("box", "VallatraBox 2");
        var vm = ThresholdVallatraBoxViewModel.Instance;
        await OnMain(() => { vm.InitEntries(); vm.SelectedIndexDuration = unit; vm.DurationEntryValue = value; vm.VerifyDurationValue(); });
        Assert.Equal(refused, !vm.EnableSendButton);
        Assert.Equal(refused, vm.ErrorMessageDuration != "");
        // Resetting and verifying again clears the error on the shared view model.
        await OnMain(() => { vm.InitEntries(); vm.VerifyDurationValue(); });
    }

    [Fact]
    public async Task J08_VallatraCrn_noise_factor_and_presence_duration_are_written_then_read_back()
    {
        using var s = Connect("crn", "VallatraCRN");
        AppFixture.Run("type MultipleNoiseBackgroundEntry 2.5");
        AppFixture.Run("tap Envoyer");
        // 2 seconds reaches the device as 2000 ms, as the PresenceMs check shows.
        await OnMain(() => { PresenceDurationVallatraCrnViewModel.Instance.PresenceDurationValue = 2; return PresenceDurationVallatraCrnViewModel.Instance.SendDurationPresenceDetection(); });
        AppFixture.Run("wait 2");
        Assert.Equal((2.5f, 2000u), (Dev(s).NoiseFactor, Dev(s).PresenceMs));
        var card = AppFixture.Run("show");
        Assert.Contains("\"2 secondes\"", card);
        Assert.Contains("\"2,5\"", card);
    }

    [Fact]
    public async Task J09_RDetect_detection_limit_ssid_and_channel_are_written_then_read_back()
    {
        using var s = Connect("rdetect", "VallatraLights");
        // The SSID block is missing from the page under this licence, so its view model is reached
        // below by reflection on its name.
        Assert.DoesNotContain("SsidConfigurationView", AppFixture.Run("show")); // advanced or internal licence only
        AppFixture.Run("type NumericTextBox 12");
        AppFixture.Run("tap Envoyer");
        Assert.Contains("\"12 cps\"", AppFixture.WaitFor("\"12 cps\""));
        Assert.Equal(12, Dev(s).DetectionLimit);

        // Blocs derrière la licence : appelés directement
        var ssid = typeof(WifiChannelViewModel).Assembly.GetType(typeof(WifiChannelViewModel).Namespace + ".SsidConfigurationViewModel")!;
        var vm = ssid.GetProperty("Instance")!.GetValue(null)!;
        ssid.GetProperty("SsidValueEntered")!.SetValue(vm, "LAB");
        await OnMain(() => (Task)ssid.GetMethod("SendSsidAsync")!.Invoke(vm, null)!);
        // The device stores the SSID with "FENBETOR_Detect_" added in front of what was entered.
        Assert.Equal("FENBETOR_Detect_LAB", Dev(s).Ssid);
        await OnMain(() => { WifiChannelViewModel.Instance.ChannelWifiSelected = 11; return WifiChannelViewModel.Instance.SendWifiChannel(); });
        // The channel write is checked together with the device's connection count of 4, which the
        // test does not set.
        Assert.Equal((11, 4), (Dev(s).Channel, Dev(s).Connections));
        Assert.Contains("FENBETOR_Detect_LAB", AppFixture.Run("show"));
    }

    [Fact]
    public void Ssid_longer_than_10_characters_is_not_taken()
    {
        var ssid = typeof(WifiChannelViewModel).Assembly.GetType(typeof(WifiChannelViewModel).Namespace + ".SsidConfigurationViewModel")!;
        var vm = ssid.GetProperty("Instance")!.GetValue(null)!;
        // A ten-character value is set first, so the eleven-character entry must leave it exactly
        // as it was.
        ssid.GetProperty("SsidValueEntered")!.SetValue(vm, "ABCDEFGHIJ");
        ssid.GetProperty("SsidValueEntered")!.SetValue(vm, "ABCDEFGHIJK");
        Assert.Equal("ABCDEFGHIJ", ssid.GetProperty("SsidValue")!.GetValue(vm));
    }

    [Fact]
    public async Task J10_RadConnect_send_hour_and_operator()
    {
        using var s = Connect("radnextgen", "RadConnect", 5);
        Assert.DoesNotContain("OperatorRadNextGenView", AppFixture.Run("show")); // APD with advanced or internal licence only
        AppFixture.Run("tap \"Envoyer l'heure\"");
        AppFixture.Run("wait 3");
        // The time the device received must be at most 60 s old and not in the future.
        Assert.InRange(Dev(s).ProductDate, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        // The page shows today's local date as dd/MM/yyyy.
        Assert.Contains(DateTime.Now.ToString("dd/MM/yyyy"), AppFixture.Run("show"));

        var op = OperatorRadNextGenViewModel.Instance;
        await OnMain(() => { op.UserId = "42"; op.OperatorName = "Dupont"; return op.SendUserToSensor(); });
        Assert.Equal((42u, "Dupont"), (Dev(s).UserId, Dev(s).UserName));
        Assert.Equal(Resources.Strings.AppRes.OperatorRadNextGenView_ValidationMessage_OperatorSuccesfulRegister, op.ValidationMessage);
        // An empty user id gives the save-error message.
        await OnMain(() => { op.UserId = ""; return op.SendUserToSensor(); }); // no user id: nothing sent
        Assert.Equal(AppRes.OperatorRadNextGenView_ValidationMessage_ErrorDuringSave, op.ValidationMessage);
    }

    [Fact]
    public void J11_old_VallatraBox_thresholds_and_wifi_are_written_then_read_back()
    {
        using var s = Connect("box-old", "VallatraBox (GM)", 6);
        var box = (OldBox)s.Sim.Device;
        AppFixture.Run("type 5 8");
        AppFixture.Run("type 1 2,5");
        OnMain(AlertDialogPopupViewModel.Instance.ClosePopup).Wait(); // an alert another test left open
        Assert.Contains("[popup] AlertDialogPopup", AppFixture.Run("tap Envoyer") + AppFixture.Run("wait 5"));
        // Only the text after the popup marker is checked, so a message elsewhere on screen does
        // not count.
        Assert.Contains(AppRes.datas_save, AppFixture.Run("show").Split("[popup] AlertDialogPopup")[1]); // the box's acknowledgement (FF FF 02)
        AppFixture.Run("tap Valider");
        Assert.Contains("\"2,5 µSv/h\"", AppFixture.Run("show"));
        Assert.Equal((2.5, 8.0), (box.TH1, box.TH2));

        box.RefuseWrites = true; // the box acknowledges with the thresholds it kept
        AppFixture.Run("type 2,5 3");
        // Last() takes the newest popup's text, since the screen may hold more than one popup.
        Assert.Contains(AppRes.datas_not_save, (AppFixture.Run("tap Envoyer") + AppFixture.Run("wait 5") + AppFixture.Run("show")).Split("[popup] AlertDialogPopup").Last());
        AppFixture.Run("tap Valider");
        box.RefuseWrites = false;

        // A suffix from the tick count makes the SSID differ from run to run, so a network left on
        // the box by an earlier run cannot pass the check.
        var ssid = "LAB" + Environment.TickCount64 % 100000;
        AppFixture.Run("type NameOfWifiNetwork " + ssid);
        AppFixture.Run("type PasswordOfWifiNetwork court");
        AppFixture.Run("tap ButtonAddWifiNetwork");
        // Splitting at "Réseaux SolveTia" limits the check to the app's own list.
        Assert.DoesNotContain(ssid, AppFixture.Run("show").Split("Réseaux SolveTia")[1]); // mot de passe < 8 : refusé
        AppFixture.Run("type PasswordOfWifiNetwork secret123");
        AppFixture.Run("tap ButtonAddWifiNetwork");
        // The added network is ticked before it is sent.
        AppFixture.Run("tap CheckBoxListItem");
        AppFixture.Run("tap ButtonSendWifiNetwork");
        AppFixture.Run("wait 5");
        Assert.Contains(ssid, box.Wifi);
        // After the read-back, the SSID also appears under the sensor's list.
        Assert.Contains(ssid, AppFixture.Run("show").Split("Réseaux du capteur")[1]);
    }

    [Fact]
    public void J12_Stick_card_shows_serial_version_and_calibration_date()
    {
        // The simulated calibration date is set as a Unix time before connecting, and the card
        // must show it as dd/MM/yyyy.
        using var s = SensorSession.Connect("stick", "VallatraStick", 10, sim => ((Stick)sim.Device).CalibrationDate = 1700000000);
        var card = AppFixture.Run("show");
        Assert.Contains("VallatraStick (1K) B2-C3", card);
        Assert.Contains("\"2.1.0\"", card);
        Assert.Contains("14/11/2023", card);
    }

    // ---- frames the writes rest on ----

    public static TheoryData<string, string> Frames => new()
    {
        // Op : 0x90 + 4 doubles
        { "op 1 2 100 1000", "90 000000000000F03F 0000000000000040 0000000000005940 0000000000408F40" },
        // Box : 0x90 + f32 L1, f32 L2, f32 dose (NaN = inchangé), u32 durée
        { "box 1 5 NaN 3600", "90 0000803F 0000A040 0000C0FF 100E0000" },
        { "box NaN NaN 100 7200", "90 0000C0FF 0000C0FF 0000C842 201C0000" },
        // CRN : 0xC6 + u32 ms + 0x11
        { "presence 2000", "C6 D0070000 11" },
        // Lights : canal, nombre de connexions, SSID (pas de SSID pour RUSB)
        { "wireless 182 6 3 AB", "B6 06 0300" }, // le SSID ne suit que pour RDetect, RLight, RSocket connectés
        // RadConnect : 0xC4 + u32 id + nom
        { "operator 42 Dupont", "C4 2A000000 4475706F6E7400" },
    };

    [Theory]
    [MemberData(nameof(Frames))]
    public void Write_frames_layout(string what, string hex)
    {
        // The fields after the kind are parsed with the invariant culture; "NaN" gives float NaN,
        // which the box frame uses for a field left unchanged.
        var a = what.Split(' ');
        float F(int i) => float.Parse(a[i], System.Globalization.CultureInfo.InvariantCulture);
        var t = TramesService.Instance;
        // The kind picks the serializer, and any other kind is read as an operator write. In
        // "wireless 182 6 3 AB", 182 is the opcode 0xB6, 6 the channel byte and 3 a 16-bit count
        // written 0300. For "operator 42 …", 42 becomes 2A000000 and the name is written as ASCII
        // with a closing zero byte.
        byte[] frame = a[0] switch
        {
            "op" => t.Serialize(TramesInterpreter.CMD.APP_WRITE_RIUMOP_THRESHOLDS, F(1), (double)F(2), F(3), F(4)),
            "box" => t.Serialize(0x90, F(1), F(2), F(3), uint.Parse(a[4])),
            "presence" => t.SerializeDurationPresenceDetection(uint.Parse(a[1])),
            "wireless" => t.SerializeWirelessCommunicationSettings(byte.Parse(a[1]), ushort.Parse(a[2]), ushort.Parse(a[3]), a[4]),
            _ => t.SerializeOperator(uint.Parse(a[1]), a[2]),
        };
        // ToHexString writes uppercase without separators, so the spaces are removed from the
        // expected hex.
        Assert.Equal(hex.Replace(" ", ""), Convert.ToHexString(frame));
    }

    [Fact]
    public void Crn_noise_factor_frame_is_now_then_factor_then_FF()
    {
        var frame = TramesService.Instance.SerializeNoiseBackgroundTrame(1.5f);
        Assert.Equal(13, frame.Length);
        Assert.Equal(0x90, frame[0]);
        // The 4-byte time after the opcode only needs to be within ±5 s of the test clock, to
        // allow for delay around the call.
        Assert.InRange(BitConverter.ToInt32(frame, 1), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 5, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 5);
        Assert.Equal(1.5f, BitConverter.ToSingle(frame, 5));
        Assert.Equal("FFFFFFFF", Convert.ToHexString(frame, 9, 4));
    }
}
