/*
 * Drives the VallatraBox conformity screen: the report type and variant, the selected measures,
 * writing a serial number to the sensor, and stamping a conformity date before the report is
 * created. Sensor state is read from GlobalSession.Instance.Sensor and VallatraBoxModel.Instance,
 * and the conclusion text comes from the checklist popup singleton. Each write goes through the
 * USB service, followed by a fixed delay, after which the sensor's LastTrameResponse decides
 * success. On success a follow-up frame with code 240 is sent and the bindings are refreshed. The
 * measures popup leads to the serial-number popup, which dismisses it.
 */
using SolveTia.Appli;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.ExportReports;
using SolveTia.Extensions;
using SolveTia.Resources.Strings;
using SolveTia.Sensors;
using SolveTia.Sensors.Trames;
using SolveTia.Sensors.VallatraBox;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels.ConformityVallatraBoxPopUpViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxViewModels;
using SolveTia.Views.ConformityViews.ConformityVallatraBoxViews;
using System.Collections.ObjectModel;

namespace SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels
{
    /// <summary>
    /// Conformité VallatraBox : type de rapport, version, numéro de série, rapport de conformité
    /// </summary>
    public class AutotestConformityVallatraBoxViewModel : BaseViewModel
    {
        //CONSTRUCTOR

        public AutotestConformityVallatraBoxViewModel()
        {
            MeasureErrorLabel = "";
            // Only raises the change notification. The conclusion shows "" while the checklist
            // singleton does not exist yet.
            UpdateConclusion();
            IsEnableEntrySerialNumber = true;
            IsEnableButtonConformityReport = false;
            // Chooses initial or annual control from the increment already stored in the sensor.
            UpdateTypeReportAndVersion();
        }

        //PROPERTIES

        public string SensorName => GlobalSession.Instance.Sensor?.Name;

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
        /// A nonzero Increment counts as an assigned serial number, and 0 counts as none. Because
        /// the value is computed, SetSerialNumberElementPopup raises its change notification.
        /// </summary>
        public bool ProductHasSerialNumber => GlobalSession.Instance.Sensor != null && GlobalSession.Instance.Sensor.Increment != 0;

        public string TitleBigBlueButton => ProductHasSerialNumber ? AppRes.edit_conformity_report : AppRes.assign_serial_number;

        #region Type de rapport et version

        public int SelectedVersion
        {
            get => GetValue<int>();
            set
            {
                SetValue(value);
                // ProductIdentifier is built from the selected index, so it must be refreshed
                // whenever the index changes.
                OnPropertyChanged(nameof(ProductIdentifier));
            }
        }

        // Variantes 10, 11 et 12 (voir VallatraBoxIdentifiers)
        public List<string> VallatraBoxTypesList => ["VallatraBox 10", "VallatraBox 11", "VallatraBox 12"];

        public bool TypeInitial
        {
            get => GetValue<bool>();
            set
            {
                // The early return ends the reciprocal calls. Setting TypeInitial to true sets
                // TypeAnnual to false, and TypeAnnual's setter then sets TypeInitial to true
                // again, which returns here because the value is unchanged.
                if (TypeInitial == value) { return; }
                SetValue(value);
                TypeAnnual = !value;
            }
        }

        public bool TypeInitialEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool TypeAnnual
        {
            get => GetValue<bool>();
            set
            {
                // Same guard as TypeInitial; without it the two setters would call each other
                // without end.
                if (TypeAnnual == value) { return; }
                SetValue(value);
                TypeInitial = !value;
            }
        }

        public bool TypeAnnualEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        // Un capteur déjà numéroté passe en contrôle annuel, avec la version lue dans le capteur
        private void UpdateTypeReportAndVersion()
        {
            // This reads VallatraBoxModel.Instance, which GlobalSession assigns only when the
            // connected sensor is a VallatraBoxModel.
            if (VallatraBoxModel.Instance != null && VallatraBoxModel.Instance.Increment != 0)
            {
                TypeAnnual = true;
                TypeAnnualEnabled = true;
                TypeInitialEnabled = false;
                // Converts the variant stored in the sensor into the index of
                // VallatraBoxTypesList.
                SelectedVersion = VallatraBoxIdentifiers.GetIndexSwitchVariant(VallatraBoxModel.Instance.Variant);
                return;
            }
            // For a sensor without a number, only the initial type can be chosen, and
            // SelectedVersion keeps its current value.
            TypeInitial = true;
            TypeAnnualEnabled = false;
            TypeInitialEnabled = true;
        }

        #endregion

        #region Conclusion des contrôles

        /// <summary>
        /// Returns "" until the checklist popup singleton has been created.
        /// </summary>
        public string ConclusionControlText => CheckListConformityVallatraBoxPopUpViewModel.Instance == null ? "" : CheckListConformityVallatraBoxPopUpViewModel.Instance.ConclusionText;

        public void UpdateConclusion()
        {
            OnPropertyChanged(nameof(ConclusionControlText));
        }

        public bool IsEnableButtonConformityReport
        {
            get => GetValue<bool>();
            set
            {
                SetValue(value);
                // The opacity is computed, so it needs its own notification.
                OnPropertyChanged(nameof(OpacityButtonConformityReport));
            }
        }

        /// <summary>
        /// The button is fully opaque when enabled and dimmed to 0.5 when disabled.
        /// </summary>
        public double OpacityButtonConformityReport => IsEnableButtonConformityReport ? 1 : 0.5;

        #endregion

        #region Popup des mesures

        public string MeasureErrorLabel
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public void ShowMeasurePopup()
        {
            // With a null or empty list, the error label is set and the popup is not opened.
            if (MeasuresList == null || MeasuresList.Count <= 0)
            {
                MeasureErrorLabel = AppRes.error_no_measures_conformity;
                return;
            }
            MeasureErrorLabel = "";
            AutotestConformityVallatraBoxView.Instance.ConformityVallatraBoxReportPopUp.Show();
            // Generating the report becomes possible once the measures popup is shown.
            EnableButtonGenerateReport = true;
        }

        public string InformatifText
        {
            get => GetValue<string>();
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

        public void AddSerialNumberButtonClicked()
        {
            // At least one measure must be selected; otherwise a hint is shown and the
            // serial-number popup stays closed.
            if (MeasuresList.Count(a => a.Selected) < 1)
            {
                InformatifText = AppRes.AutotestConformityVallatraOpView_SelectMeasures;
                return;
            }
            // Closes the measures popup first, so only one popup is open, then refreshes the
            // computed bindings before showing the serial-number popup.
            AutotestConformityVallatraBoxView.Instance.ConformityVallatraBoxReportPopUp.Dismiss();
            SetSerialNumberElementPopup();
            AutotestConformityVallatraBoxView.Instance.AssignVallatraBoxSerialNumberPopUp.Show();
        }

        #endregion

        #region Numéro de série

        public string PopupTitle => ProductHasSerialNumber ? AppRes.edit_conformity_report : AppRes.serial_number;

        public bool IsVisibleSerialNumberTextAndSaveButton => !ProductHasSerialNumber;

        /// <summary>
        /// These properties are derived from the sensor state, so nothing raises their
        /// notifications automatically.
        /// </summary>
        private void SetSerialNumberElementPopup()
        {
            OnPropertyChanged(nameof(ProductHasSerialNumber));
            OnPropertyChanged(nameof(IsVisibleSerialNumberTextAndSaveButton));
            OnPropertyChanged(nameof(PopupTitle));
            OnPropertyChanged(nameof(TitleBigBlueButton));
            OnPropertyChanged(nameof(SerialNumberWrite));
        }

        /// <summary>
        /// Joins the formatted family and the variant of the selected index, with a trailing dash
        /// that the serial increment follows.
        /// </summary>
        public string ProductIdentifier => VallatraBoxIdentifiers.RiumboxFamily.FormatIdentifiersToString() +
                                           VallatraBoxIdentifiers.GetVariantSwitchIndex(SelectedVersion).FormatIdentifiersToString() + "-";

        public string SerialNumberWrite
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
                // Saving is enabled only when a VallatraBox is connected, the text is exactly 6
                // characters long, and it is not "000000". For example, "000123" enables the
                // button, while "12345" or "000000" disables it.
                IsEnableSaveSerialNumberButton = SensorsChecker.IsVallatraBox() && value?.Length == 6 && value != "000000";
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
            // The entry and the button stay disabled during the exchange and are re-enabled
            // afterwards, whatever the result.
            IsEnableSaveSerialNumberButton = false;
            IsEnableEntrySerialNumber = false;

            int variant = VallatraBoxIdentifiers.GetVariantSwitchIndex(SelectedVersion);
            // "000123" becomes the increment 123.
            int increment = Convert.ToInt32(SerialNumberWrite);

            // Frame 242 carries three integers: the family, the variant, and the increment.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(242, new[] { VallatraBoxIdentifiers.RiumboxFamily, variant, increment }));
            // The reply is not awaited directly; the check of LastTrameResponse follows this fixed
            // 1 s wait.
            await Task.Delay(1000);
            await ResultOfSerialRegister();

            IsEnableSaveSerialNumberButton = true;
            IsEnableEntrySerialNumber = true;
        }

        private async Task ResultOfSerialRegister()
        {
            // Success requires a non-null response whose IsOK is true. Anything else goes to the
            // failure message.
            if (GlobalSession.Instance.Sensor?.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
            {
                MessageLabel = AppRes.serial_number_save;
                // After success, a frame with code 240 is sent, and 2 s later this view model, the
                // sensor full name, and the parameters view are refreshed.
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(240));
                await Task.Delay(2000);
                UpdateAll();
                DatasViewModel.Instance.SetSensorFullName();
                ParameterVallatraBoxMainViewModel.Instance.UpdateAll();
                await Task.Delay(2000);
                // The success message stays for another 2 s, then the message and the entry are
                // cleared.
                MessageLabel = "";
                SerialNumberWrite = "";
                return;
            }
            // The failure message is shown for 3 s, then cleared.
            MessageLabel = AppRes.serial_number_not_save;
            await Task.Delay(3000);
            MessageLabel = "";
        }

        #endregion

        #region Informations capteur

        public string FirmwareVersion
        {
            get
            {
                // With no sensor, every part interpolates as empty, so the result is "..".
                string res = $"{GlobalSession.Instance.Sensor?.Branch}.{GlobalSession.Instance.Sensor?.Major}.{GlobalSession.Instance.Sensor?.Minor}";
                if (AppSettings.Select().IsInternalLicense)
                {
                    res += $".{GlobalSession.Instance.Sensor?.Internal}";
                }
                return res;
            }
        }

        public string MacAdress => GlobalSession.Instance.Sensor?.MacAddress;

        /// <summary>
        /// True only in factory mode; false when no sensor is connected.
        /// </summary>
        public bool OperatingModeVisibility => GlobalSession.Instance.Sensor?.OperatingMode == SENSOR_OPERATING_MODE.FACTORY;

        public string OperatingMode => OperatingModeVisibility ? AppRes.factory : "";

        /// <summary>
        /// Any status other than STATUT_OK, including having no sensor, shows as not valid.
        /// </summary>
        public string Status => GlobalSession.Instance.Sensor?.Statut == SENSOR_STATUT.STATUT_OK ? AppRes.valid : AppRes.no_valid;

        public string ConformityDate => VallatraBoxModel.Instance?.ConformityDate;

        public void UpdateAll()
        {
            OnPropertyChanged(nameof(SensorName));
            OnPropertyChanged(nameof(FirmwareVersion));
            OnPropertyChanged(nameof(MacAdress));
            OnPropertyChanged(nameof(OperatingMode));
            OnPropertyChanged(nameof(OperatingModeVisibility));
            OnPropertyChanged(nameof(Status));
            OnPropertyChanged(nameof(ConformityDate));
            // Re-evaluates the report type and version, because a newly stored increment switches
            // the screen to annual control.
            UpdateTypeReportAndVersion();
            SetSerialNumberElementPopup();
        }

        #endregion

        #region Rapport de conformité

        public bool EnableButtonGenerateReport
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// Envoie la date de conformité (CC) puis, si le capteur l'accepte, crée le rapport
        /// </summary>
        public async Task SentConformityDate(bool isPdf)
        {
            await Task.Delay(1500);
            // The current UTC time as Unix seconds, sent as a 32-bit integer.
            int epochTime = Convert.ToInt32(new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds());
            // Frame 204 carries the timestamp.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeConformityDate(204, epochTime));
            await Task.Delay(1000);
            await ResultOfConformityDate();
        }

        private async Task ResultOfConformityDate()
        {
            // A missing or rejected reply returns silently: no report is created and nothing is
            // reset.
            if (GlobalSession.Instance.Sensor?.LastTrameResponse == null || !GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
            {
                return;
            }
            // Disabled while the report is created; in this class, only ShowMeasurePopup enables
            // it again.
            EnableButtonGenerateReport = false;
            await ComplianceReport.Instance.CreateConformityReport();
            // Followed by the frame with code 240 and a refresh after 1 s, as after a serial
            // number is saved.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(240));
            await Task.Delay(1000);
            UpdateAll();

            // Remise à zéro pour le capteur suivant
            CheckListConformityVallatraBoxPopUpViewModel.Instance.UncheckControls();
            // Clears the bound collection in place, so the measures list empties.
            MeasuresList.Clear();
            Comments = "";
            AutotestConformityVallatraBoxView.Instance.ConformityVallatraBoxReportPopUp.Dismiss();
            // Both popups are closed so the screen is ready for the next sensor.
            AutotestConformityVallatraBoxView.Instance.AssignVallatraBoxSerialNumberPopUp.Dismiss();
        }

        #endregion

        //SINGLETON

        public static AutotestConformityVallatraBoxViewModel Instance { get; } = new();
    }
}
