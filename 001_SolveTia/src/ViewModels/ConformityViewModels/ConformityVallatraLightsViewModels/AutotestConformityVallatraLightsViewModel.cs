/*
 * Runs the conformity workflow for a connected VallatraLights sensor, reading the sensor through
 * GlobalSession.Instance and sharing its state through the static Instance. StartSelfTestProcess
 * sends frame 0xF8 and starts a one-shot 3 s timer. SuccessTests, FailedTests or the timer's own
 * expiry all end in EndSelfTest, which records the result. The result, the visible control
 * checkboxes and the chosen Rdetect variant together decide in UpdateConformityReportButton
 * whether the report can be opened. From the report popup the operator moves to the serial number
 * popup. SaveSerialNumber writes product, variant and increment to the sensor, then refreshes
 * every sensor-derived property. ClearDatas returns all of this to its starting state.
 */
using SolveTia.Appli;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Extensions;
using SolveTia.Resources.Strings;
using SolveTia.Sensors;
using SolveTia.Sensors.Trames;
using SolveTia.Sensors.Trames.TrameSerializers;
using SolveTia.Sensors.VallatraLights;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraLightsViewModels;
using SolveTia.Views.ConformityViews.ConformityVallatraLightsViews;
using System.Collections.ObjectModel;
using System.Timers;

namespace SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels
{
    /// <summary>
    /// Conformité VallatraLights (Rdetect, Rlight, Rusb, Rsocket) : autotest, contrôles visuels,
    /// type visuel du Rdetect (standard, ARU, ARU prise déportée), mesures, numéro de série et rapport
    /// </summary>
    public class AutotestConformityVallatraLightsViewModel : BaseViewModel
    {
        private System.Timers.Timer _timer;
        /// <summary>
        /// Set only by EndSelfTest and reset by ClearDatas; it is the starting value of the
        /// report-button check, so no visual control can enable the report without a successful
        /// self-test.
        /// </summary>
        private bool _selfTestSucceeded;

        //CONSTRUCTOR

        public AutotestConformityVallatraLightsViewModel()
        {
            MeasuresList = new ObservableCollection<Measure>();
            MeasureErrorLabel = "";
            InformatifText = "";
            EnableSelfTestButton = true;
            IsEnableEntrySerialNumber = true;
        }

        //PROPERTIES

        public string SensorName => GlobalSession.Instance.Sensor?.Name;

        // Liste partagée avec CountingMeasureConformityVallatraLightsViewModel (mesures de comptage du Rdetect)
        public ObservableCollection<Measure> MeasuresList
        {
            get => GetValue<ObservableCollection<Measure>>();
            set => SetValue(value);
        }

        public string Comments
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// An Increment of 0 is taken as no serial number assigned yet; this flag switches the
        /// popup titles and hides the serial entry once a number exists.
        /// </summary>
        public bool ProductHasSerialNumber => GlobalSession.Instance.Sensor != null && GlobalSession.Instance.Sensor.Increment != 0;

        /// <summary>
        /// Affiche les contrôles propres au capteur connecté
        /// </summary>
        public void ShowCheckboxForSensor()
        {
            // These properties are computed from the current sensor on each read and have no
            // setter, so they only refresh in the view when notified here after a sensor change.
            OnPropertyChanged(nameof(SensorName));
            OnPropertyChanged(nameof(IsVisibleSelfTestButton));
            OnPropertyChanged(nameof(IsVisibleLightInspection));
            OnPropertyChanged(nameof(IsVisibleQuestionForAru));
            OnPropertyChanged(nameof(IsVisibleControlOperatingLightSignal));
            // Also reloads the Rdetect variant checkboxes from the sensor and recomputes the
            // report button.
            UpdateVariante();
        }

        #region Autotest

        public bool IsVisibleSelfTestButton => SensorsChecker.IsVallatraLights();

        public string SelfTestLabel
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public bool EnableSelfTestButton
        {
            get => GetValue<bool>();
            set
            {
                SetValue(value);
                // The opacity has no storage of its own, so it is re-notified whenever the enabled
                // flag changes.
                OnPropertyChanged(nameof(OpacitySelfTestButton));
            }
        }

        public double OpacitySelfTestButton => EnableSelfTestButton ? 1 : 0.5;

        /// <summary>
        /// Lance l'autotest du capteur (F8), réponse F8/F9 attendue sous 3 secondes
        /// </summary>
        public async Task StartSelfTestProcess()
        {
            // The button stays disabled until EndSelfTest re-enables it after its 4 s display
            // delay, which prevents a second request while one is pending.
            EnableSelfTestButton = false;
            SelfTestLabel = AppRes.self_test_during;
            // Frame 0xF8 carries no arguments, so both optional parts are null.
            await GlobalSession.Instance.UsbService.SendToSensor(TrameSerializer.SelectTrameSerializer(0xF8, null, null));
            // A new timer is created on each run. AutoReset false makes Elapsed fire once after
            // 3000 ms, and Enabled = true starts it.
            _timer = new System.Timers.Timer(3000);
            _timer.Elapsed += Timer_Elapsed;
            _timer.AutoReset = false;
            _timer.Enabled = true;
        }

        // Pas de réponse du capteur dans le délai : échec
        private async void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // async void is needed to match the Elapsed event signature. Reaching this handler
            // means neither SuccessTests nor FailedTests stopped the timer within 3 s.
            await FailedTests();
        }

        public async Task SuccessTests()
        {
            await EndSelfTest(true, AppRes.success_self_tests);
        }

        public async Task FailedTests()
        {
            await EndSelfTest(false, AppRes.failed_self_tests);
        }

        private async Task EndSelfTest(bool succeeded, string label)
        {
            // Stopping the timer first keeps a success that arrived within 3 s from being
            // overwritten later by the timeout's failure.
            _timer?.Stop();
            _selfTestSucceeded = succeeded;
            SelfTestLabel = label;
            // Must run after _selfTestSucceeded is set, because the report button starts from that
            // value.
            UpdateConformityReportButton();
            // The result label stays for 4 s before being cleared. _selfTestSucceeded keeps its
            // value after the label disappears.
            await Task.Delay(4000);
            SelfTestLabel = "";
            EnableSelfTestButton = true;
        }

        #endregion

        #region Contrôles visuels

        public bool IsVisibleLightInspection => SensorsChecker.IsRUsb() || SensorsChecker.IsRSocket();

        public bool IsVisibleControlOperatingLightSignal => SensorsChecker.IsRLight();

        public bool IsVisibleQuestionForAru => SensorsChecker.IsRDetect();

        /// <summary>
        /// Example: a Rdetect with the ARU box checked shows the switch/ARU controls and the single
        /// power supply control. The deported box shows the switch/ARU controls and the double
        /// power supply control. The standard box shows neither.
        /// </summary>
        public bool IsVisibleControlForAru => IsVisibleQuestionForAru && (IsCheckedIsAruRdetect || IsCheckedIsAruRdetectDeported);

        public bool IsVisibleControlPowerSupplyForAru => IsVisibleQuestionForAru && IsCheckedIsAruRdetect;

        public bool IsVisibleControlPowerSupplyForAruDeported => IsVisibleQuestionForAru && IsCheckedIsAruRdetectDeported;

        public bool IsCheckedLightInspectionTension
        {
            get => GetValue<bool>();
            // Every control checkbox setter follows the same pattern: refresh its
            // conformant/non-conformant text, then recompute whether the report is allowed.
            set { SetValue(value); OnPropertyChanged(nameof(LightInspectionTensionText)); UpdateConformityReportButton(); }
        }

        public string LightInspectionTensionText => ControlText(IsCheckedLightInspectionTension);

        public bool IsCheckedLightInspectionRx
        {
            get => GetValue<bool>();
            set { SetValue(value); OnPropertyChanged(nameof(LightInspectionRxText)); UpdateConformityReportButton(); }
        }

        public string LightInspectionRxText => ControlText(IsCheckedLightInspectionRx);

        public bool IsCheckedAruSwitchControl
        {
            get => GetValue<bool>();
            set { SetValue(value); OnPropertyChanged(nameof(AruSwitchControlText)); UpdateConformityReportButton(); }
        }

        public string AruSwitchControlText => ControlText(IsCheckedAruSwitchControl);

        public bool IsCheckedAruControl
        {
            get => GetValue<bool>();
            set { SetValue(value); OnPropertyChanged(nameof(AruControlText)); UpdateConformityReportButton(); }
        }

        public string AruControlText => ControlText(IsCheckedAruControl);

        public bool IsCheckedPowerSupplyControl
        {
            get => GetValue<bool>();
            set { SetValue(value); OnPropertyChanged(nameof(PowerSupplyControlText)); UpdateConformityReportButton(); }
        }

        public string PowerSupplyControlText => ControlText(IsCheckedPowerSupplyControl);

        public bool IsCheckedDoublePowerSupplyControl
        {
            get => GetValue<bool>();
            set { SetValue(value); OnPropertyChanged(nameof(DoublePowerSupplyControlText)); UpdateConformityReportButton(); }
        }

        public string DoublePowerSupplyControlText => ControlText(IsCheckedDoublePowerSupplyControl);

        public bool IsCheckedOperatingLightSignalControl
        {
            get => GetValue<bool>();
            set { SetValue(value); OnPropertyChanged(nameof(OperatingLightSignalControlText)); UpdateConformityReportButton(); }
        }

        public string OperatingLightSignalControlText => ControlText(IsCheckedOperatingLightSignalControl);

        /// <summary>
        /// Maps a control checkbox to its displayed verdict: checked gives conforme, unchecked
        /// gives non_conforme.
        /// </summary>
        private static string ControlText(bool isChecked) => isChecked ? AppRes.conforme : AppRes.non_conforme;

        #endregion

        #region Type visuel du Rdetect (variante 0 standard, 1 ARU, 2 ARU prise déportée)

        // Les trois cases s'excluent : en cocher une décoche les deux autres
        public bool IsCheckedIsUsbRdetect
        {
            get => GetValue<bool>();
            set
            {
                SetValue(value);
                // Only checking clears the other two; unchecking leaves them as they are, so all
                // three can end up false, which UpdateConformityReportButton rejects for a
                // Rdetect. The nested assignments pass false, so they do not cascade further.
                if (value) { IsCheckedIsAruRdetect = false; IsCheckedIsAruRdetectDeported = false; }
            }
        }

        public bool IsCheckedIsAruRdetect
        {
            get => GetValue<bool>();
            set
            {
                SetValue(value);
                if (value) { IsCheckedIsUsbRdetect = false; IsCheckedIsAruRdetectDeported = false; }
            }
        }

        public bool IsCheckedIsAruRdetectDeported
        {
            get => GetValue<bool>();
            set
            {
                SetValue(value);
                if (value) { IsCheckedIsUsbRdetect = false; IsCheckedIsAruRdetect = false; }
            }
        }

        /// <summary>
        /// All three entry points do the same work. The checkbox setters do not refresh the ARU
        /// visibilities, the identifier or the report button themselves, so one of these must be
        /// called after a variant box changes.
        /// </summary>
        public void SetRdetectUsbCompliance() => UpdateRdetectVariant();

        public void SetRdetectAruCompliance() => UpdateRdetectVariant();

        public void SetRdetectAruDeportedCompliance() => UpdateRdetectVariant();

        /// <summary>
        /// Example: ARU checked gives 1, deported checked gives 2. Standard checked, or no box
        /// checked, gives 0.
        /// </summary>
        private int RdetectVariant => IsCheckedIsAruRdetect ? 1 : IsCheckedIsAruRdetectDeported ? 2 : 0;

        // Affiche les contrôles de l'ARU selon le type choisi
        private void UpdateRdetectVariant()
        {
            OnPropertyChanged(nameof(IsVisibleControlForAru));
            OnPropertyChanged(nameof(IsVisibleControlPowerSupplyForAru));
            OnPropertyChanged(nameof(IsVisibleControlPowerSupplyForAruDeported));
            // ProductIdentifier embeds the variant through SerialNumberVariant, so it changes with
            // the chosen type.
            OnPropertyChanged(nameof(ProductIdentifier));
            UpdateConformityReportButton();
        }

        /// <summary>
        /// Reprend le type du Rdetect lu dans le capteur (après connexion ou réinitialisation)
        /// </summary>
        public void UpdateVariante()
        {
            if (SensorsChecker.IsRDetect())
            {
                // Each assignment compares against a different value, so a Variant of 0, 1 or 2
                // checks exactly one box. Any other value leaves all three unchecked.
                IsCheckedIsUsbRdetect = RDetectModel.Instance.Variant == 0;
                IsCheckedIsAruRdetect = RDetectModel.Instance.Variant == 1;
                IsCheckedIsAruRdetectDeported = RDetectModel.Instance.Variant == 2;
            }
            // Called for every sensor type so that the ARU visibilities, which are false for
            // non-Rdetect sensors, and the report button are refreshed.
            UpdateRdetectVariant();
        }

        #endregion

        #region Bouton rapport de conformité

        public bool IsEnableButtonConformityReport
        {
            get => GetValue<bool>();
            set
            {
                SetValue(value);
                OnPropertyChanged(nameof(OpacityButtonConformityReport));
            }
        }

        public double OpacityButtonConformityReport => IsEnableButtonConformityReport ? 1 : 0.5;

        // Rapport possible quand l'autotest a réussi et que tous les contrôles affichés sont conformes
        private void UpdateConformityReportButton()
        {
            // Each visible control group is ANDed into the self-test result, and hidden groups are
            // ignored. Example: an RUsb with a passed self-test, tension checked and Rx unchecked
            // gives false. An RLight needs only the operating light signal box.
            bool compliant = _selfTestSucceeded;
            if (IsVisibleLightInspection) compliant &= IsCheckedLightInspectionTension && IsCheckedLightInspectionRx;
            if (IsVisibleControlOperatingLightSignal) compliant &= IsCheckedOperatingLightSignalControl;
            // A Rdetect additionally needs one visual type chosen, even the standard one, which
            // has no further controls.
            if (IsVisibleQuestionForAru) compliant &= IsCheckedIsUsbRdetect || IsCheckedIsAruRdetect || IsCheckedIsAruRdetectDeported;
            if (IsVisibleControlForAru) compliant &= IsCheckedAruSwitchControl && IsCheckedAruControl;
            if (IsVisibleControlPowerSupplyForAru) compliant &= IsCheckedPowerSupplyControl;
            if (IsVisibleControlPowerSupplyForAruDeported) compliant &= IsCheckedDoublePowerSupplyControl;
            IsEnableButtonConformityReport = compliant;
        }

        #endregion

        #region Popup des mesures

        public string MeasureErrorLabel
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public bool IsVisibleMeasures => SensorsChecker.IsRDetect();

        public string InformatifText
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public bool AllSelectedMeasuresCompliant
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool LabelErrorSelected
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool IsEnabledAffectSerialNumber
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public string TitleBigBlueButton => ProductHasSerialNumber ? AppRes.edit_conformity_report : AppRes.assign_serial_number;

        /// <summary>
        /// Ouvre la popup du rapport ; seul le Rdetect a des mesures (une mesure conforme à choisir)
        /// </summary>
        public void ShowPopupMeasure()
        {
            InformatifText = "";
            LabelErrorSelected = false;
            AllSelectedMeasuresCompliant = false;
            // Sensors without measures can assign the serial number at once. For a Rdetect it
            // stays false here, and the compliance flag is reset so a measure must be chosen again
            // each time the popup opens.
            IsEnabledAffectSerialNumber = !IsVisibleMeasures;
            OnPropertyChanged(nameof(IsVisibleMeasures));
            OnPropertyChanged(nameof(TitleBigBlueButton));
            AutotestConformityVallatraLightsView.Instance.ConformityVallatraLightsReportPopUp.Show();
            // The Excel report button becomes usable whenever the report popup is opened.
            EnableButtonExcel = true;
        }

        public void AddSerialNumberButtonClicked()
        {
            // For a Rdetect without a compliant measure selected, the error label is shown and the
            // report popup stays open.
            if (IsVisibleMeasures && !AllSelectedMeasuresCompliant)
            {
                LabelErrorSelected = true;
                return;
            }
            // Properties are refreshed before the serial popup is shown, so it opens with the
            // current sensor values.
            AutotestConformityVallatraLightsView.Instance.ConformityVallatraLightsReportPopUp.Dismiss();
            SetSerialNumberElementPopup();
            AutotestConformityVallatraLightsView.Instance.AssignVallatraLightsSerialNumberPopUp.Show();
        }

        #endregion

        #region Numéro de série

        public string PopupTitle => ProductHasSerialNumber ? AppRes.edit_conformity_report : AppRes.serial_number;

        public bool IsVisibleSerialNumberTextAndSaveButton => !ProductHasSerialNumber;

        /// <summary>
        /// These properties all read GlobalSession.Instance or the sensor singletons directly.
        /// Notifying them is the only way the view picks up new sensor data, such as after a serial
        /// number is written or after ClearDatas.
        /// </summary>
        private void SetSerialNumberElementPopup()
        {
            OnPropertyChanged(nameof(SensorName));
            OnPropertyChanged(nameof(ProductHasSerialNumber));
            OnPropertyChanged(nameof(IsVisibleSerialNumberTextAndSaveButton));
            OnPropertyChanged(nameof(PopupTitle));
            OnPropertyChanged(nameof(TitleBigBlueButton));
            OnPropertyChanged(nameof(ProductIdentifier));
            OnPropertyChanged(nameof(FirmwareVersion));
            OnPropertyChanged(nameof(MacAdress));
            OnPropertyChanged(nameof(OperatingMode));
            OnPropertyChanged(nameof(OperatingModeVisibility));
            OnPropertyChanged(nameof(Status));
            OnPropertyChanged(nameof(SSIDVisibility));
            OnPropertyChanged(nameof(SSID));
            OnPropertyChanged(nameof(DetectionThresholdVisibility));
            OnPropertyChanged(nameof(DetectionThreshold));
        }

        // Variante écrite avec le numéro de série : type visuel choisi pour le Rdetect, sinon celle du capteur
        private int SerialNumberVariant => SensorsChecker.IsRDetect() ? RdetectVariant : GlobalSession.Instance.Sensor?.Variant ?? 0;

        /// <summary>
        /// Empty when no sensor is connected. Otherwise it is the formatted product followed by the
        /// formatted variant and a trailing dash, ahead of the six-digit serial typed by the
        /// operator.
        /// </summary>
        public string ProductIdentifier => GlobalSession.Instance.Sensor == null ? "" :
            GlobalSession.Instance.Sensor.Product.FormatIdentifiersToString() + SerialNumberVariant.FormatIdentifiersToString() + "-";

        public string SerialNumberWrite
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
                // Example: "000123" enables saving for a VallatraLights sensor, while "12345"
                // (five characters) and "000000" do not. Any other sensor type keeps the button
                // disabled.
                IsEnableSaveSerialNumberButton = SensorsChecker.IsVallatraLights() && value?.Length == 6 && value != "000000";
            }
        }

        public bool IsEnableEntrySerialNumber
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool IsEnableSaveSerialNumberButton
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public string MessageLabel
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Enregistre le numéro de série dans le capteur (F2 famille variante incrément)
        /// </summary>
        public async Task SaveSerialNumber()
        {
            // Both the entry and the button are locked for the whole exchange, which lasts at
            // least 4 s.
            IsEnableSaveSerialNumberButton = false;
            IsEnableEntrySerialNumber = false;

            // The six characters are turned into the increment, e.g. "000123" becomes 123.
            int increment = Convert.ToInt32(SerialNumberWrite);
            // Frame 242 (0xF2) carries the product, the variant from SerialNumberVariant and the
            // increment, in that order.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(242, new[] { GlobalSession.Instance.Sensor.Product, SerialNumberVariant, increment }));
            // The reply is not awaited directly. After 1 s, LastTrameResponse is read, so success
            // depends on the sensor answering within that delay.
            await Task.Delay(1000);

            if (GlobalSession.Instance.Sensor?.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
            {
                MessageLabel = AppRes.serial_number_save;
                // After a confirmed write, frame 240 is sent. The 2 s wait comes before the popup,
                // the session name and the global VallatraLights view re-read the sensor.
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(240));
                await Task.Delay(2000);
                SetSerialNumberElementPopup();
                DatasViewModel.Instance.SetSensorFullName();
                SensorGlobalVallatraLightsViewModel.Instance.UpdateAll();
                await Task.Delay(2000);
                // Clearing the text through its setter also disables the save button.
                SerialNumberWrite = "";
            }
            else
            {
                MessageLabel = AppRes.serial_number_not_save;
                await Task.Delay(3000);
            }
            MessageLabel = "";
            // After a success the text is empty, so this gives false. After a failure, the button
            // is re-enabled when the typed six characters are still there.
            IsEnableSaveSerialNumberButton = SerialNumberWrite?.Length == 6;
            IsEnableEntrySerialNumber = true;
        }

        #endregion

        #region Informations capteur

        public string FirmwareVersion
        {
            get
            {
                string res = $"{GlobalSession.Instance.Sensor?.Branch}.{GlobalSession.Instance.Sensor?.Major}.{GlobalSession.Instance.Sensor?.Minor}";
                if (AppSettings.Select().IsInternalLicense)
                {
                    res += $".{GlobalSession.Instance.Sensor?.Internal}";
                }
                return res;
            }
        }

        public string MacAdress => GlobalSession.Instance.Sensor?.MacAddress;

        public bool OperatingModeVisibility => GlobalSession.Instance.Sensor?.OperatingMode == SENSOR_OPERATING_MODE.FACTORY;

        public string OperatingMode => OperatingModeVisibility ? AppRes.factory : "";

        /// <summary>
        /// Anything other than STATUT_OK, including no sensor connected, shows no_valid.
        /// </summary>
        public string Status => GlobalSession.Instance.Sensor?.Statut == SENSOR_STATUT.STATUT_OK ? AppRes.valid : AppRes.no_valid;

        public bool SSIDVisibility => SensorsChecker.IsRDetect() || SensorsChecker.IsRLight() || SensorsChecker.IsRSocket();

        /// <summary>
        /// Null when the current sensor is not a VallatraLightsModel.
        /// </summary>
        public string SSID => (GlobalSession.Instance.Sensor as VallatraLightsModel)?.SSID;

        public bool DetectionThresholdVisibility => SensorsChecker.IsRDetect();

        /// <summary>
        /// Example: a DetectionLimit of 150 is shown as "150 cps". Other sensors show an empty
        /// string.
        /// </summary>
        public string DetectionThreshold => DetectionThresholdVisibility ? RDetectModel.Instance.DetectionLimit + " cps" : "";

        #endregion

        #region Rapport de conformité

        public bool EnableButtonExcel
        {
            get => GetValue<bool>();
            set
            {
                SetValue(value);
                OnPropertyChanged(nameof(OpacityButtonExcel));
            }
        }

        public double OpacityButtonExcel => EnableButtonExcel ? 1 : 0.5;

        /// <summary>
        /// Remise à zéro (après le rapport, à la déconnexion ou à la réinitialisation du capteur)
        /// </summary>
        public void ClearDatas()
        {
            // Stopping the pending timer keeps a timeout from marking a failure after the reset.
            _timer?.Stop();
            // Cleared before the checkbox setters run, so each recomputation, and the final one,
            // leaves the report button disabled. The Rdetect variant boxes and SerialNumberWrite
            // are not reset here.
            _selfTestSucceeded = false;
            SelfTestLabel = "";
            EnableSelfTestButton = true;
            MeasuresList?.Clear();
            Comments = "";
            MeasureErrorLabel = "";
            InformatifText = "";
            LabelErrorSelected = false;
            AllSelectedMeasuresCompliant = false;
            IsEnabledAffectSerialNumber = false;
            EnableButtonExcel = false;
            IsCheckedLightInspectionTension = false;
            IsCheckedLightInspectionRx = false;
            IsCheckedAruSwitchControl = false;
            IsCheckedAruControl = false;
            IsCheckedPowerSupplyControl = false;
            IsCheckedDoublePowerSupplyControl = false;
            IsCheckedOperatingLightSignalControl = false;
            SetSerialNumberElementPopup();
            UpdateConformityReportButton();
        }

        #endregion

        //SINGLETON

        public static AutotestConformityVallatraLightsViewModel Instance { get; } = new();
    }
}
