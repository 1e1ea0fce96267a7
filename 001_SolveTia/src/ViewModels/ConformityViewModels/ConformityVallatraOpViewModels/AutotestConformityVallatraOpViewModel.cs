using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Extensions;
using SolveTia.Utils.Helpers;
using SolveTia.Resources.Strings;
using SolveTia.Views.ConformityViews.ConformityVallatraOpViews;
using SolveTia.Sensors;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Trames;
using SolveTia.ExportReports;
using SolveTia.Utils.Converters;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.Appli;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.ConformityVallatraOpPopUpViewModels;
using SolveTia.Views.ConformityViews.ConformityVallatraOpViews.ConformityVallatraOpPopups;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraOpViewModels;
using Syncfusion.Maui.DataSource.Extensions;

namespace SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels
{
    /// <summary>
    /// AutotestConformityVallatraOpViewModel
    /// </summary>
    sealed class AutotestConformityVallatraOpViewModel : BaseViewModel
    {
        /// <summary>
        /// Static instance of AutotestConformityVallatraOpViewModel.
        /// </summary>
        public static readonly AutotestConformityVallatraOpViewModel Instance = new AutotestConformityVallatraOpViewModel();

        /// <summary>
        /// AutotestConformityVallatraOpViewModel constructor
        /// </summary>
        public AutotestConformityVallatraOpViewModel()
        {
            // Order matters here. UpdateReportType sets TypeAnnual, and TitleBigBlueButton reads
            // TypeAnnual, so its change notice is raised last.
            MeasureErrorLabel = "";
            IsEnableEntrySerialNumber = true;

            UpdateConclusion();
            UpdateReportType();

            InformatifText = "";
            UpdateTheoreticalValue();
            UpdateEnergyValue();
            UpdateError();

            OnPropertyChanged(nameof(TitleBigBlueButton));
        }

        #region ViewSpectrometry

        /// <summary>
        /// Gets the title of the big blue button based on the report type.
        /// </summary>
        public string TitleBigBlueButton => TypeAnnual ? AppRes.edit_conformity_report : AppRes.assign_serial_number;

        /// <summary>
        /// Gets or sets the list of energy measures.
        /// </summary>
        public ObservableCollection<Measure> MeasuresList
        {
            get => GetValue<ObservableCollection<Measure>>();
            set => SetValue(value);
        }

        /// <summary>
        /// Gets or sets the informative text.
        /// </summary>
        public string InformatifText
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Indicates if the sensor has a serial number.
        /// </summary>
        public bool ProductHasSerialNumber => GlobalSession.Instance.Sensor != null && GlobalSession.Instance.Sensor!.Increment != 0;

        /// <summary>
        /// Gets or sets the comments.
        /// </summary>
        public string Comments
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Handles the event when the add serial number button is clicked.
        /// </summary>
        public void AddSerialNumberButtonClicked()
        {
            // Both checks must pass before the serial number popup opens. The spectrometry result
            // must be marked compliant or non-compliant, and at least one measure must be
            // selected. Otherwise the reason is shown in InformatifText and nothing else changes.
            if (SpectrometryMeasureCurrentState == MEASURE_STATE.UNDEFINED)
            {
                InformatifText = AppRes.AutotestConformityVallatraOpView_SpectrometryMeasureShouldBeCompliantorNotCompliant;
                return;
            }

            if (MeasuresList.Count(a => a.Selected == true) < 1)
            {
                InformatifText = AppRes.AutotestConformityVallatraOpView_SelectMeasures;
                return;
            }

            ChangePopup();
        }

        /// <summary>
        /// Clears the data.
        /// </summary>
        public void ClearData()
        {
            // The report type and conclusion are recomputed for the current sensor after the list
            // and popups are reset.
            MeasuresList = new ObservableCollection<Measure>();
            AutotestConformityVallatraOpView.Instance.popupLayout.Dismiss();
            AutotestConformityVallatraOpView.Instance.popupLayoutSerialNumber.Dismiss();
            UpdateReportType();
            UpdateConclusion();
            CheckListConformityVallatraOpPopUpViewModel.Instance.UncheckControls();
            Comments = "";
        }

        /// <summary>
        /// Gets the sensor name.
        /// </summary>
        public string SensorName => GlobalSession.Instance?.Sensor?.Name;

        /// <summary>
        /// Sets the sensor name and updates the UI.
        /// </summary>
        public void SetSensorName()
        {
            OnPropertyChanged(nameof(SensorName));
        }

        /// <summary>
        /// Gets or sets whether the report type is initial.
        /// </summary>
        public bool TypeInitial
        {
            get => GetValue<bool>();
            set
            {
                // TypeInitial and TypeAnnual set each other, and both setters call
                // UpdateReportType, which sets them again. This equality guard is what stops the
                // recursion. Once either flag is set, the two stay opposite.
                if (TypeInitial == value)
                    return;

                SetValue(value);
                TypeAnnual = !value;
                UpdateReportType();
            }
        }

        /// <summary>
        /// Gets or sets whether the initial report type button is enabled.
        /// </summary>
        public bool TypeInitialEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }


        /// <summary>
        /// Gets or sets whether the report type is annual.
        /// </summary>
        public bool TypeAnnual
        {
            get => GetValue<bool>();
            set
            {
                if (TypeAnnual == value)
                    return;

                SetValue<bool>(value);
                TypeInitial = !value;
                UpdateReportType();
            }
        }

        /// <summary>
        /// Gets or sets whether the annual report type button is enabled.
        /// </summary>
        public bool TypeAnnualEnabled
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// Updates the report type based on the sensor's serial number.
        /// </summary>
        private void UpdateReportType()
        {
            // Only a VallatraOp changes the flags. For any other sensor the report type and its
            // enabled states stay as they were. A non-zero Increment allows only the annual
            // report, and zero allows only the initial one.
            if (SensorsChecker.IsVallatraOp())
            {
                if (VallatraOpModel.Instance.Increment != 0)
                {
                    TypeAnnual = true;
                    TypeAnnualEnabled = true;
                    TypeInitialEnabled = false;
                }
                else
                {
                    TypeInitial = true;
                    TypeAnnualEnabled = false;
                    TypeInitialEnabled = true;
                }
            }
        }

        /// <summary>
        /// Gets the conclusion control text.
        /// </summary>
        public string ConclusionControlText
            => CheckListConformityVallatraOpPopUpViewModel.Instance.ConclusionText;

        /// <summary>
        /// Updates the conclusion control text.
        /// </summary>
        public void UpdateConclusion()
        {
            OnPropertyChanged(nameof(ConclusionControlText));
        }

        /// <summary>
        /// Gets or sets whether the conformity report button is enabled.
        /// </summary>
        public bool IsEnableButtonConformityReport
        {
            get => GetValue<bool>();
            set
            {
                // OpacityButtonConformityReport is computed, so its change has to be raised by
                // hand here.
                SetValue(value);
                OnPropertyChanged(nameof(OpacityButtonConformityReport));
            }
        }

        /// <summary>
        /// Gets the opacity of the conformity report button.
        /// </summary>
        public double OpacityButtonConformityReport
        {
            get
            {
                if (!IsEnableButtonConformityReport)
                    return 0.5;

                return 1.0;
            }
        }


        /// <summary>
        /// Gets or sets the measure error label.
        /// </summary>
        public string MeasureErrorLabel
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Updates the error message based on the measure list and energy values.
        /// </summary>
        public void UpdateErrorMessage()
        {
            // The checks run in this order. An empty list reports missing measures. The popup
            // opens only when both the measured and the theoretical energy are strictly positive.
            // Any other case reports missing energy.
            if (MeasuresList.Count <= 0)
            {
                MeasureErrorLabel = AppRes.error_no_measures_conformity;
                return;
            }

            if (SpectrometryViewModel.Instance.EnergyValue > 0 && SpectrometryViewModel.Instance.TheoricalValueEnergy > 0)
            {
                MeasureErrorLabel = "";
                ShowPopupMeasure();
                return;
            }

            MeasureErrorLabel = AppRes.error_no_energy_conformity;
        }

        /// <summary>
        /// Gets the theoretical energy value.
        /// </summary>
        public string TheoreticalEnergyValue
            => AppRes.theoritical_value + " : " + SpectrometryViewModel.Instance.TheoricalValueEnergy.FormatToString() + "keV";

        /// <summary>
        /// Gets the measured energy value.
        /// </summary>
        public string EnergyValue
            => AppRes.energy_mesuree + " : " + SpectrometryViewModel.Instance.EnergyValue.FormatToString() + "keV";

        /// <summary>
        /// Gets the energy error.
        /// </summary>
        public string EnergyError
            => AppRes.error + " : " + (new PercentErrorConverter().Convert(SpectrometryViewModel.Instance.Error));

        /// <summary>
        /// Updates the theoretical value.
        /// </summary>
        public void UpdateTheoreticalValue()
        {
            OnPropertyChanged(nameof(TheoreticalEnergyValue));
        }

        /// <summary>
        /// Updates the energy value.
        /// </summary>
        public void UpdateEnergyValue()
        {
            OnPropertyChanged(nameof(EnergyValue));
        }

        /// <summary>
        /// Updates the error value.
        /// </summary>
        public void UpdateError()
        {
            OnPropertyChanged(nameof(EnergyError));
        }

        /// <summary>
        /// Gets whether the spectrometry measure is compliant.
        /// </summary>
        public MEASURE_STATE SpectrometryMeasureCurrentState
        {
            get => GetValue<MEASURE_STATE>();
            set => SetValue(value);
        }


        /// <summary>
        /// Shows the pop-up with the energy measures.
        /// </summary>
        private void ShowPopupMeasure()
        {
            ConformityVallatraOpReportPopUp.Instance.OpenPopUp();
            // Each time the popup opens, the spectrometry verdict and every measure's selection
            // and state are reset, so the user has to choose again.
            SpectrometryMeasureCurrentState = MEASURE_STATE.UNDEFINED;
            MeasuresList.ForEach(a =>
            {
                a.Selected = false;
                a.CurrentState = MEASURE_STATE.UNDEFINED;
            });
            EnableComplianceButtons();
            UpdateTheoreticalValue();
            UpdateEnergyValue();
            UpdateError();
        }

        /// <summary>
        /// Changes the pop-up for serial number entry.
        /// </summary>
        private void ChangePopup()
        {
            // The report popup closes before the serial number popup opens, so the two are never
            // shown together.
            ConformityVallatraOpReportPopUp.Instance.CloseButton_OnClicked(null, null);
            SetSerialNumberElementPopup();
            AutotestConformityVallatraOpView.Instance.popupLayoutSerialNumber.Show(false);
        }


        #endregion

        #region ViewSerialNumber

        /// <summary>
        /// Gets or sets whether the affect serial number entry is enabled.
        /// </summary>
        public bool IsEnabledAffectSerialNumber
        {
            // For any sensor other than VallatraOp this reads true whatever value is stored.
            get => !SensorsChecker.IsVallatraOp() || GetValue<bool>();
            set
            {
                SetValue(value);
                OnPropertyChanged(nameof(OpacityAffectSerialNumber));
            }
        }

        /// <summary>
        /// Gets the opacity of the affect serial number entry.
        /// </summary>
        public double OpacityAffectSerialNumber
        {
            get
            {
                if (!IsEnabledAffectSerialNumber)
                    return 0.5;

                return 1.0;
            }
        }

        /// <summary>
        /// Gets the title of the pop-up depending on serial number
        /// </summary>
        public string PopupTitle => !ProductHasSerialNumber ? AppRes.serial_number : AppRes.edit_conformity_report;

        /// <summary>
        /// visible serial number text control and save serial number
        /// </summary>
        public bool IsVisibleSerialNumberTextAndSaveButton => !ProductHasSerialNumber;

        /// <summary>
        /// Set popup serial number element
        /// </summary>
        private void SetSerialNumberElementPopup()
        {
            OnPropertyChanged(nameof(ProductHasSerialNumber));
            OnPropertyChanged(nameof(IsVisibleSerialNumberTextAndSaveButton));
            OnPropertyChanged(nameof(SerialNumberWrite));
        }
        /// <summary>
        /// Get ProductIdentifier
        /// </summary>
        public string ProductIdentifier
        {
            // Prefix shown in front of the serial number entry for a VallatraOp. Any other sensor
            // gets an empty string.
            get => SensorsChecker.IsVallatraOp() ? "0500 - " : "";
        }

        /// <summary>
        /// Gets or sets the writing of the serial number.
        /// </summary>
        public string SerialNumberWrite
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);

                // Save is enabled only for a VallatraOp and a value of exactly 6 characters. Only
                // the length is checked here, not whether the characters are digits. A null value
                // disables it.
                if (SensorsChecker.IsVallatraOp() && value?.Length == 6)
                {
                    OpacitySaveSerialNumberButton = 1;
                    IsEnableSaveSerialNumberButton = true;
                }
                else
                {
                    OpacitySaveSerialNumberButton = 0.5;
                    IsEnableSaveSerialNumberButton = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the serial number entry is enabled.
        /// </summary>
        public bool IsEnableEntrySerialNumber
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// Update serial number WRITE
        /// </summary>
        public void UpdateSerialNumberWrite()
        {
            OnPropertyChanged(nameof(SerialNumberWrite));
        }

        /// <summary>
        /// Save the serial number.
        /// </summary>
        public async Task SaveSerialNumber()
        {
            // This is the same frame 222 that SentConformityDate sends to enter writing mode. The
            // 1500 ms pause comes before the write frame.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(222));
            await Task.Delay(1500);

            // The entry and the Save button stay disabled from here until the sensor's answer has
            // been handled.
            IsEnableSaveSerialNumberButton = false;
            IsEnableEntrySerialNumber = false;
            int serialNumber = Convert.ToInt32(SerialNumberWrite);
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(242, new int[] { 5, 0, serialNumber }));
            // ResultOfSerialRegister reads LastTrameResponse right after this pause. An answer
            // that arrives later is not seen.
            await Task.Delay(1000);

            await ResultOfSerialRegister();

            IsEnableSaveSerialNumberButton = true;
            IsEnableEntrySerialNumber = true;

            // Frame 210 is sent whether the write succeeded or failed.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(210));
        }

        /// <summary>
        /// Determines if serial numebr is saved or not based on the received message.
        /// </summary>
        /// <returns>Returns true if serial number saved otherwise, it returns false.</returns>
        private async Task<bool> ResultOfSerialRegister()
        {
            // Success depends only on the last response frame. No response (null) counts as
            // failure.
            if (GlobalSession.Instance.Sensor!.LastTrameResponse != null && GlobalSession.Instance.Sensor!.LastTrameResponse!.IsOK)
            {
                MessageLabel = AppRes.serial_number_save;
                // Frame 240 is sent and a 2 s pause runs before the displayed sensor details, name
                // and serial number are refreshed.
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(240));
                await Task.Delay(2000);

                UpdateOperatingModeAndStatusAndLevelBattery();
                SetSerialNumberElementPopup();
                SetSensorName();
                DatasViewModel.Instance.SetSensorFullName();
                UpdateSerialNumber();
                SensorGlobalVallatraOpViewModel.Instance.UpdateSerialNumber();

                // The success message stays up for 2 s before the message and the entry are
                // cleared. The failure message stays for 3 s, and the entry keeps its text.
                await Task.Delay(2000);
                MessageLabel = "";
                SerialNumberWrite = "";
                return await Task.FromResult(true);
            }
            MessageLabel = AppRes.serial_number_not_save;
            await Task.Delay(3000);
            MessageLabel = "";
            return await Task.FromResult(false);
        }

        /// <summary>
        /// Gets or sets the serial number message label.
        /// </summary>
        public string MessageLabel
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Gets or sets whether the save serial number button is enabled.
        /// </summary>
        public bool IsEnableSaveSerialNumberButton
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// Gets or sets the opacity of the save serial number button.
        /// </summary>
        public double OpacitySaveSerialNumberButton
        {
            get => GetValue<double>();
            set => SetValue(value);
        }


        #endregion

        #region ViewCompliant

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        public string SerialNumber => GlobalSession.Instance.Sensor?.SerialNumber;
        /// <summary>
        /// Gets whether the the sensor has a product serial number.
        /// </summary>
        public bool HasProductSerialNumber => GlobalSession.Instance.Sensor?.Increment > 0;
        /// <summary>
        /// Updates the serial number.
        /// </summary>
        public void UpdateSerialNumber()
        {
            OnPropertyChanged(nameof(HasProductSerialNumber));
            OnPropertyChanged(nameof(SerialNumber));
        }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        public string FirmwareVersion
        {
            get
            {
                string firmwareVersion = $"{GlobalSession.Instance.Sensor?.Branch}.{GlobalSession.Instance.Sensor?.Major}.{GlobalSession.Instance.Sensor?.Minor}";

                if (AppSettings.Select().IsInternalLicense)
                    firmwareVersion += $".{GlobalSession.Instance.Sensor?.Internal}";

                return firmwareVersion;
            }
        }
        /// <summary>
        /// Gets the Mac Adress.
        /// </summary>
        public string MacAdress => GlobalSession.Instance.Sensor?.MacAddress;
        /// <summary>
        /// Gets Operating mode visibility.
        /// </summary>
        public bool OperatingModeVisibility => GlobalSession.Instance.Sensor?.OperatingMode == SENSOR_OPERATING_MODE.FACTORY;
        /// <summary>
        /// Gets Operating mode.
        /// </summary>
        public string OperatingMode => GlobalSession.Instance.Sensor?.OperatingMode == SENSOR_OPERATING_MODE.FACTORY ? AppRes.factory : "";
        /// <summary>
        /// Gets Status.
        /// </summary>
        public string Status => GlobalSession.Instance.Sensor?.Statut == SENSOR_STATUT.STATUT_OK ? AppRes.valid : AppRes.no_valid;
        /// <summary>
        /// Gets BatteryLevel.
        /// </summary>
        public string BatteryLevel => VallatraOpModel.Instance?.BatteryLevel + "%";
        /// <summary>
        /// Update the OperatingMode, Status and BatteryLevel
        /// </summary>
        public void UpdateOperatingModeAndStatusAndLevelBattery()
        {
            OnPropertyChanged(nameof(OperatingMode));
            OnPropertyChanged(nameof(Status));
            OnPropertyChanged(nameof(OperatingModeVisibility));
            OnPropertyChanged(nameof(BatteryLevel));
        }
        /// <summary>
        /// Gets the compliance date.
        /// </summary>
        public string ConformityDate => VallatraOpModel.Instance?.ConformityDate;
        /// <summary>
        /// Gets paire with vallatra web.
        /// </summary>
        public string PairWithVallatraWeb
        {
            get
            {
                // Shown as activated only when all three of CryptoDevice, IdLicence and WebUrl are
                // non-empty.
                if (!string.IsNullOrEmpty(VallatraOpModel.Instance?.CryptoDevice) && !string.IsNullOrEmpty(VallatraOpModel.Instance?.IdLicence) && !string.IsNullOrEmpty(VallatraOpModel.Instance?.WebUrl))
                    return AppRes.activate;
                else
                    return AppRes.not_activate;
            }
        }

        /// <summary>
        /// Send conformity date to sensor
        /// </summary>
        /// <returns></returns>
        public async Task SentConformityDate(bool isPdf)
        {
            //Enter writting mode
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(222));
            await Task.Delay(1500);

            //Send the conformity date to sensor.
            int dateInt = Convert.ToInt32(new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds());
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeConformityDate(204, dateInt));
            // ResultOfConformityDate reads the sensor's answer right after this 1 s pause.
            await Task.Delay(1000);

            //Check the sensor answer
            await ResultOfConformityDate(isPdf);

            //Exit writting mode
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(210));
        }

        /// <summary>
        /// Determines the result of sending the conformity date to the sensor
        /// </summary>
        /// <returns>Returns true if the sensor answer ACK, otherwise, if it answer nack, it wiil be false</returns>
        private async Task<bool> ResultOfConformityDate(bool isPdf)
        {
            // On a positive answer, the PDF and Excel buttons are disabled first. The report is
            // then created before the checklist, dosimetry, spectrometry and comments are cleared.
            // A null or negative answer leaves everything as it was.
            if (GlobalSession.Instance.Sensor!.LastTrameResponse != null && GlobalSession.Instance.Sensor!.LastTrameResponse!.IsOK)
            {
                DisableComplianceButtons();
                await ComplianceReport.Instance.CreateConformityReport();
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(240));

                // Clear data
                CheckListConformityVallatraOpPopUpViewModel.Instance.UncheckControls();
                await DosimetryConformityVallatraOpViewModel.Instance.ClearDatas();
                SpectrometryViewModel.Instance.ClearData();
                Comments = "";
                await Task.Delay(1000);

                // The conformity date shown is refreshed only after the 1 s pause that follows the
                // clear-down.
                OnPropertyChanged(nameof(ConformityDate));
                return await Task.FromResult(true);
            }
            return await Task.FromResult(false);
        }

        /// <summary>
        /// Gets the opacity of the PDF button.
        /// </summary>
        public double OpacityButtonPdf
        {
            get
            {
                if (!EnableButtonPdf)
                    return 0.5;

                return 1.0;
            }
        }
        /// <summary>
        /// Gets or sets whether the PDF button is enabled.
        /// </summary>
        public bool EnableButtonPdf
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        /// <summary>
        /// Gets the opacity of the Excel button.
        /// </summary>
        public double OpacityButtonExcel
        {
            get
            {
                if (!EnableButtonExcel)
                    return 0.5;

                return 1.0;
            }
        }

        /// <summary>
        /// Gets or sets whether the Excel button is enabled.
        /// </summary>
        public bool EnableButtonExcel
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// Enables the compliance buttons.
        /// </summary>
        private void EnableComplianceButtons()
        {
            // Both export buttons are toggled together. Their opacities are computed, so the
            // notices are raised here.
            EnableButtonPdf = true;
            EnableButtonExcel = true;
            OnPropertyChanged(nameof(OpacityButtonPdf));
            OnPropertyChanged(nameof(OpacityButtonExcel));
        }

        /// <summary>
        /// Disables the compliance buttons.
        /// </summary>
        private void DisableComplianceButtons()
        {
            EnableButtonPdf = false;
            EnableButtonExcel = false;
            OnPropertyChanged(nameof(OpacityButtonPdf));
            OnPropertyChanged(nameof(OpacityButtonExcel));
        }

        #endregion

    }
}
