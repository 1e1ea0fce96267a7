/*
 * Drives the conformity screen for the sensor. It holds the measures to report on, gates the
 * report and serial-number popups, and talks to the sensor over USB through GlobalSession. Both
 * sensor exchanges follow the same pattern: send a frame, wait a fixed delay, then read
 * Sensor.LastTrameResponse; on IsOK, send frame 240 and refresh the sensor-derived bindings
 * through UpdateAll. MeasuresList is not created here: the count-rate view model assigns its own
 * collection, so clearing it here also empties the list that view model adds to. The
 * initial/annual report-type pair is kept mutually exclusive and is re-derived from the model
 * increment on construction and on each UpdateAll.
 */
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Views.ConformityViews.ConformityVallatraCrnViews;
using SolveTia.Sensors.VallatraCRN;
using System.Collections.ObjectModel;
using SolveTia.Sensors.Trames;
using SolveTia.Resources.Strings;
using SolveTia.Sensors;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraCrnViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels.ConformityVallatraCrnPopUpViewModels;
using SolveTia.Extensions;
using SolveTia.Appli;
using SolveTia.ExportReports;
using SolveTia.Utils.Helpers;

namespace SolveTia.ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels
{
    public class AutotestConformityVallatraCrnViewModel : BaseViewModel
    {
        //CONSTRUCTOR

        public AutotestConformityVallatraCrnViewModel()
        {
            MeasureErrorLabel = "";
            // Raised once at construction so the conclusion binding reads the checklist popup's
            // text, or an empty string while that popup's singleton is still null.
            UpdateConclusion();
            IsEnableEntrySerialNumber = true;
        	IsEnableButtonConformityReport = false;
            // Picks the initial or annual report type before the view first binds.
            UpdateTypeReportAndVersion();
        }


        //PROPERTIES

        public string SensorName => GlobalSession.Instance.Sensor.Name;

        public int SelectedVersion
        {
            get => GetValue<int>();
            set => SetValue(value);
        }

        public string TitleBigBlueButton
        {
            get
            {
                if (ProductHasSerialNumber == false)
                {
                    return AppRes.assign_serial_number;
                }
                return AppRes.edit_conformity_report;
            }
        }

        public ObservableCollection<Measure> MeasuresList
        {
            get => GetValue<ObservableCollection<Measure>>();
            set => SetValue(value);
        }

        /// <summary>
        /// A nonzero sensor Increment is treated as an assigned serial number; TitleBigBlueButton,
        /// PopupTitle and the serial-entry visibility all switch on this value.
        /// </summary>
        public bool ProductHasSerialNumber => GlobalSession.Instance.Sensor.Increment != 0;


        public string Comments
        {
            get => GetValue<string>();
            set => SetValue(value);
        }


        /// <summary>
        /// Three variant labels, rebuilt on every read; SelectedVersion is passed to
        /// GetVariantSwitchIndex both for ProductIdentifier and for the frame sent by
        /// SaveSerialNumber.
        /// </summary>
        public List<string> VallatraCrnTypesList
        {
            get => [AppRes.AutotestConformityVallatraCrnView_version_125cm3, AppRes.AutotestConformityVallatraCrnView_version_5_litres, AppRes.AutotestConformityVallatraCrnView_version_10_litres];
        }

        public void AddSerialNumberButtonClicked()
        {
            // At least one measure must be marked Selected before the serial popup opens;
            // otherwise only the informative text is set and ChangePopup is not called.
            if (MeasuresList.Count(a => a.Selected) < 1)
            {
                InformatifText = AppRes.AutotestConformityVallatraOpView_SelectMeasures;
                return;
            }
            ChangePopup();
        }

        public void UpdateAll()
        {
            // These properties are computed from GlobalSession and have no setters, so the view
            // only sees new sensor values when they are raised here; the report type and the
            // serial popup bindings are also re-derived.
            OnPropertyChanged(nameof(HasProductSerialNumber));
            OnPropertyChanged(nameof(SerialNumber));
            OnPropertyChanged(nameof(SensorName));
            OnPropertyChanged(nameof(OperatingMode));
            OnPropertyChanged(nameof(Status));
            OnPropertyChanged(nameof(OperatingModeVisibility));
            UpdateTypeReportAndVersion();
            SetSerialNumberElementPopup();
        }

        public bool TypeInitial
        {
            get => GetValue<bool>();
            set
            {
                // The equality guard ends the mutual calls: TypeInitial = true sets TypeAnnual to
                // false, whose setter sets TypeInitial back to true, which is already true and
                // returns.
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

        private void UpdateTypeReportAndVersion()
        {
            // Reads VallatraCrnModel rather than the session sensor. With a nonzero increment only
            // annual is selected and selectable; with zero, initial is forced and annual is
            // disabled.
            if (VallatraCrnModel.Instance.Increment != 0)
            {
                TypeAnnual = true;
                TypeAnnualEnabled = true;
                TypeInitialEnabled = false;
                return;
            }
            TypeInitial = true;
            TypeAnnualEnabled = false;
            TypeInitialEnabled = true;
        }

        public string ConclusionControlText
        {
            get
            {
                if (CheckListConformityVallatraCrnPopUpViewModel.Instance == null)
                {
                    return "";
                }
                return CheckListConformityVallatraCrnPopUpViewModel.Instance.ConclusionText;
            }
        }

        public void UpdateConclusion()
        {
            OnPropertyChanged(nameof(ConclusionControlText));
        }

        public string MeasureErrorLabel
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public void ShowMeasurePopup()
        {
            // The report popup needs at least one measure; the error label is cleared on success
            // so an earlier error does not stay visible.
            if (MeasuresList.Count <= 0)
            {
                MeasureErrorLabel = AppRes.error_no_measures_conformity;
                return;
            }
            MeasureErrorLabel = "";
            ShowPopupMeasure();
        }

        private void ShowPopupMeasure()
        {
            AutotestConformityVallatraCrnView.Instance.ConformityVallatraCrnReportPopUp.Show();
            // Showing the report popup re-enables the PDF and Excel buttons that a successful
            // report run disables.
            EnableComplianceButtons();
        }

        private void ChangePopup()
        {
            // The report popup is dismissed before the serial-number popup is shown, so only one
            // of them is on screen.
            AutotestConformityVallatraCrnView.Instance.ConformityVallatraCrnReportPopUp.Dismiss();
            AutotestConformityVallatraCrnView.Instance.AssignVallatraCrnSerialNumberPopUp.Show();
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

        public string InformatifText
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public bool IsEnabledAffectSerialNumber 
        {
            get => GetValue<bool>();
            set
            {
                SetValue(value);
                // Opacity is computed from the flag, so it is raised with it: 1 when enabled, 0.5
                // when disabled.
                OnPropertyChanged(nameof(OpacityAffectSerialNumber));
            }
        }
        public double OpacityAffectSerialNumber
        {
            get
            {
                if (IsEnabledAffectSerialNumber == true)
                {
                    return 1;
                }
                return 0.5;
            }
        }

        public string PopupTitle
        {
            get
            {
                if (ProductHasSerialNumber == false)
                {
                    return AppRes.serial_number;
                }
                return AppRes.edit_conformity_report;
            }
        }

        public bool IsVisibleSerialNumberTextAndSaveButton
        {
            get
            {
                return !ProductHasSerialNumber;
            }
        }

        private void SetSerialNumberElementPopup()
        {
            OnPropertyChanged(nameof(ProductHasSerialNumber));
            OnPropertyChanged(nameof(IsVisibleSerialNumberTextAndSaveButton));
            OnPropertyChanged(nameof(SerialNumberWrite));
        }

        public string ProductIdentifier
        {
            get
            {
                // For this sensor type the prefix is the formatted 18, then the formatted variant
                // number, then a dash; the same 18 and variant lead the frame sent by
                // SaveSerialNumber. Any other sensor gets an empty prefix.
                if (SensorsChecker.IsVallatraCrn())
                {
                    return StringExtension.FormatIdentifiersToString(18) +
                        StringExtension.FormatIdentifiersToString(VallatraCrnIdentifiers.GetVariantSwitchIndex(SelectedVersion)) + "-";
                }
                return "";
            }
        }

        public string SerialNumberWrite
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
                // The save button is enabled only for exactly six characters other than "000000":
                // "000123" enables it, while "12345" or null disables it.
                if (SensorsChecker.IsVallatraCrn() && value?.Length == 6 && value != "000000")
                {
                    IsEnableSaveSerialNumberButton = true;
                    return;
                }
                IsEnableSaveSerialNumberButton = false;
            }
        }

        public bool IsEnableEntrySerialNumber
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public void UpdateSerialNumberWrite()
        {
            OnPropertyChanged(nameof(SerialNumberWrite));
        }

        public async Task SaveSerialNumber()
        {
            // The button and the entry stay disabled for the whole exchange and are re-enabled
            // once the result handling returns, whether or not the sensor accepted.
            IsEnableSaveSerialNumberButton = false; 
            IsEnableEntrySerialNumber = false;

            int numberVariant = VallatraCrnIdentifiers.GetVariantSwitchIndex(SelectedVersion);
            // The six-character entry is parsed as an integer, so leading zeros are dropped:
            // "000123" is sent as 123.
            int inc = Convert.ToInt32(SerialNumberWrite);

            // Frame 242 carries 18, the variant number and the parsed increment. The 1 s delay
            // comes before LastTrameResponse is read, so the result is whatever response has been
            // stored by then.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(242, new int[] { 18, numberVariant, inc }));
            await Task.Delay(1000);
            await ResultOfSerialRegister();

            IsEnableSaveSerialNumberButton = true;
            IsEnableEntrySerialNumber = true;
        }

        private async Task ResultOfSerialRegister()
        {
            // Success needs a stored response with IsOK. Frame 240 is then sent and, after 2 s,
            // the screen, the sensor full name and the parameter view model are refreshed; the
            // success message stays 2 s more before it and the entry are cleared.
            if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK == true)
            {
                MessageLabel = AppRes.serial_number_save;
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(240));
                await Task.Delay(2000);
                UpdateAll();
                SetSerialNumberElementPopup();
                DatasViewModel.Instance.SetSensorFullName();
                ParameterVallatraCrnMainViewModel.Instance.UpdateAll();
                await Task.Delay(2000);
                MessageLabel = "";
                SerialNumberWrite = "";
                await Task.FromResult(true);
                return;
            }
            // On failure the not-saved message is shown for 3 s and the typed entry is kept.
            MessageLabel = AppRes.serial_number_not_save;
            await Task.Delay(3000);
            MessageLabel = "";
            await Task.FromResult(false);
        }

        public string MessageLabel
        {
            get => GetValue<string>() ;
            set => SetValue(value);
        }

        public bool IsEnableSaveSerialNumberButton
        {
            get => GetValue<bool>() ;
            set
            {
                SetValue(value);
                OnPropertyChanged(nameof(OpacitySaveSerialNumberButton));
            }
        }

        public double OpacitySaveSerialNumberButton
        {
            get
            {
                if (IsEnableSaveSerialNumberButton == true)
                {
                    return 1;
                }
                return 0.5;
            }
        }


        public string SerialNumber => GlobalSession.Instance.Sensor.SerialNumber;

        public bool HasProductSerialNumber => GlobalSession.Instance.Sensor.Increment > 0;

        public string FirmwareVersion
        {
            get
            {
                // Built as Branch.Major.Minor, for example 1.4.2; an internal license appends
                // Internal, giving 1.4.2.7.
                string res = $"{GlobalSession.Instance.Sensor.Branch}.{GlobalSession.Instance.Sensor.Major}.{GlobalSession.Instance.Sensor.Minor}";
                if (AppSettings.Select().IsInternalLicense)
                {
                    res += $".{GlobalSession.Instance.Sensor.Internal}";
                }
                return res;
            }
        }

        public string MacAdress => GlobalSession.Instance.Sensor.MacAddress;

        public bool OperatingModeVisibility => GlobalSession.Instance.Sensor.OperatingMode == SENSOR_OPERATING_MODE.FACTORY;

        public string OperatingMode
        {
            get
            {
                if (GlobalSession.Instance.Sensor.OperatingMode == SENSOR_OPERATING_MODE.FACTORY)
                {
                    return AppRes.factory;
                }
                return "";
            }
        }

        public string Status
        {
            get
            {
                if (GlobalSession.Instance.Sensor.Statut == SENSOR_STATUT.VALID)
                {
                    return AppRes.valid;
                }
                return AppRes.no_valid;
            }
        }

        public string ConformityDate => VallatraCrnModel.Instance.ConformityDate;


        public bool IsEnableButtonConformityReport
        {
            get => GetValue<bool>();
            set 
            {
                SetValue(value);
                OnPropertyChanged(nameof(OpacityButtonConformityReport));
            }
        }
        public double OpacityButtonConformityReport
        {
            get
            {
                if (IsEnableButtonConformityReport == true)
                {
                    return 1;
                }
                return 0.5;
            }
        }

        public async Task SentConformityDate(bool isPdf)
        {
            // Waits 1.5 s before sending frame 204 with the timestamp, then 1 s more before the
            // response is read.
            await Task.Delay(1500);
          // Current UTC time in Unix seconds, narrowed to int; Convert.ToInt32 throws
          // OverflowException once the count passes int.MaxValue.
          int  epochTime = Convert.ToInt32(new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds());
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeConformityDate(204, epochTime));
            await Task.Delay(1000);
            await ResultOfConformityDate(isPdf);
        }

        private async Task ResultOfConformityDate(bool isPdf)
        {
            // On an OK response the compliance buttons are disabled before the report is created,
            // then frame 240 is sent and the session is reset: the checklist is unchecked,
            // measures and comments are cleared, and both popups are dismissed. Without an OK
            // response nothing changes.
            if (GlobalSession.Instance.Sensor.LastTrameResponse != null &&
        GlobalSession.Instance.Sensor.LastTrameResponse.IsOK == true)
            {
                DisableComplianceButtons();
                await ComplianceReport.Instance.CreateConformityReport();
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(240));
                await Task.Delay(1000);
                UpdateAll();
                CheckListConformityVallatraCrnPopUpViewModel.Instance.UncheckControls();
                // This collection is the one owned by the count-rate view model, so its kept
                // measures are cleared as well.
                MeasuresList.Clear(); 
                Comments = "";
                CountRateConformityVallatraCrnViewModel.Instance.ListOfSource.Clear();
                AutotestConformityVallatraCrnView.Instance.ConformityVallatraCrnReportPopUp.Dismiss();
                AutotestConformityVallatraCrnView.Instance.AssignVallatraCrnSerialNumberPopUp.Dismiss();
                await Task.FromResult(true);
                return;
            }
            await Task.FromResult(false);
        }

        public double OpacityButtonPdf
        {
            get
            {
                if (EnableButtonPdf == true)
                {
                    return 1;
                }
                return 0.5;
            }
        }


        public bool EnableButtonPdf
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }


        public double OpacityButtonExcel
        {
            get
            {
                if (EnableButtonExcel == true)
                {
                    return 1;
                }
                return 0.5;
            }
        }

        public bool EnableButtonExcel
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// EnableButtonPdf and EnableButtonExcel raise no opacity change themselves, so both
        /// opacity properties are raised here, and likewise in DisableComplianceButtons.
        /// </summary>
        private void EnableComplianceButtons()
        {
            EnableButtonPdf = true;
            EnableButtonExcel = true;
            OnPropertyChanged(nameof(OpacityButtonPdf));
            OnPropertyChanged(nameof(OpacityButtonExcel));
        }

        private void DisableComplianceButtons()
        {
            EnableButtonPdf = false;
            EnableButtonExcel = false;
            OnPropertyChanged(nameof(OpacityButtonPdf));
            OnPropertyChanged(nameof(OpacityButtonExcel));
        }

        //SINGLETON

        public static AutotestConformityVallatraCrnViewModel Instance { get; } = new AutotestConformityVallatraCrnViewModel();
    }
}
