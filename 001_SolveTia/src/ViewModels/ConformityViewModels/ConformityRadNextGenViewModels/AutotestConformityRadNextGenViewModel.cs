/*
 * Drives the autotest conformity screen for RadNextGen-family sensors. It picks the report type
 * (initial or annual) and the product version from the connected sensor's variant and increment,
 * and it gates the serial-number and report popups on the selected measures. It also talks to the
 * sensor over USB to write a serial number or a conformity date. Both sensor exchanges follow the
 * same shape: send an opening frame built by TramesService, wait a fixed delay, read the sensor's
 * last frame response, then send a closing frame and refresh the bound properties. MeasuresList is
 * shared with the dosimetry view model, whose setter assigns its own collection here.
 */
using System.Collections.ObjectModel;
using SolveTia.Appli;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.ExportReports;
using SolveTia.Extensions;
using SolveTia.Resources.Strings;
using SolveTia.Sensors;
using SolveTia.Sensors.RadNextGen;
using SolveTia.Sensors.Trames;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels.ConformityRadNextGenPopupsViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersRadNextGenViewModels;
using SolveTia.Views.ConformityViews.ConformityRadNextGenViews;
using SolveTia.Views.ConformityViews.ConformityRadNextGenViews.ConformityRadNextGenPopups;

namespace SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels;

public class AutotestConformityRadNextGenViewModel : BaseViewModel
{
    /// <summary>
    /// Singleton reached by the views and the other view models; the constructor runs once, when
    /// the type is first used, so it reads the sensor state of that moment.
    /// </summary>
    public static AutotestConformityRadNextGenViewModel Instance { get; } = new();
    public AutotestConformityRadNextGenViewModel()
    {
        MeasureErrorLabel = "";
        UpdateConclusion();
        IsEnableEntrySerialNumber=true;
        IsEnableButtonConformityReport = false;
        
        // Settles the initial/annual pair from the sensor before the version is chosen below.
        UpdateTypeReportAndVersion();
        
        // Maps the sensor and its variant to an index in RadNextGenTypesList. For example, a
        // RadConnect Pro with Variant 21 gets 4 ("RadConnect Pro (SIB)"), and any other Pro
        // variant gets 1. If no checker matches, SelectedVersion keeps its default of 0.
        if (SensorsChecker.IsRadConnectGP())
        {
            if (RadNextGenModel.Instance.Variant==11)
                SelectedVersion = 3;
            else
                SelectedVersion = 0;
        }
        else if (SensorsChecker.IsRadConnectPro())
        {
            if (RadNextGenModel.Instance.Variant==21)
                SelectedVersion = 4;
            else
                SelectedVersion = 1;
        }
        else if (SensorsChecker.IsVallatraApd())
        {
            if (RadNextGenModel.Instance.Variant==31)
                SelectedVersion = 5;
            else
                SelectedVersion = 2;
        }

        // TitleBigBlueButton is computed from TypeAnnual and the type setters don't notify it, so
        // it is raised here once the type is settled.
        OnPropertyChanged(nameof(TitleBigBlueButton));

    }
    public string SensorName => GlobalSession.Instance.Sensor.Name;
    public string TitleBigBlueButton{
        get =>TypeAnnual ?AppRes.edit_conformity_report :AppRes.assign_serial_number;
    }
    
    /// <summary>
    /// TypeInitial and TypeAnnual are kept opposite, each setter writing the other's negation. The
    /// equality check ends the back-and-forth after one round. After any change,
    /// UpdateTypeReportAndVersion applies the sensor rule again, so the final value is the one that
    /// rule chooses.
    /// </summary>
    public bool TypeInitial
    {
        get => GetValue<bool>();
        set
        {
            if (TypeInitial == value)
                return;
            
            SetValue(value);
            
            TypeAnnual=!value;
            UpdateTypeReportAndVersion();
        }
    }
    public bool TypeInitialEnabled
    {
        get => GetValue<bool>();
        set
        {
            SetValue(value);
        }
    }
    
    public bool TypeAnnual
    {
        get => GetValue<bool>();
        set
        {
            if (TypeAnnual == value)
                return;
            
            SetValue(value);
            TypeInitial=!value;
            
            UpdateTypeReportAndVersion();
        }
    }
    public bool TypeAnnualEnabled
    {
        get => GetValue<bool>();
        set
        {
            SetValue(value);
        }
    }
    public bool IsVisibleReportType
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }
    /// <summary>
    /// Annual applies only when the sensor has a non-zero increment and its variant is not 10, and
    /// then only the annual option is enabled. Otherwise the report is initial and only the initial
    /// option is enabled; this includes a variant-10 sensor that has an increment. The block is
    /// visible in both cases.
    /// </summary>
    private void UpdateTypeReportAndVersion()
    {
        if (RadNextGenModel.Instance.Increment!=0 && RadNextGenModel.Instance.Variant!=10)
        {
            TypeAnnual=true;
            TypeAnnualEnabled=true;
            TypeInitialEnabled=false;
            IsVisibleReportType=true;
        }
        else
        {
            TypeInitial=true;
            TypeAnnualEnabled=false;
            TypeInitialEnabled=true;
            IsVisibleReportType=true;
        }
    }
    
    /// <summary>
    /// A zero increment means no serial number has been assigned yet. This drives PopupTitle and
    /// the visibility of the serial entry and of the generate-report button.
    /// </summary>
    public bool ProductHasSerialNumber => GlobalSession.Instance.Sensor.Increment!=0;
    
    /// <summary>
    /// Empty until the checklist popup singleton exists. It has no notification of its own, so
    /// UpdateConclusion must be called to refresh it.
    /// </summary>
    public string ConclusionControlText => CheckListConformityRadNextGenPopupViewModel.Instance==null ? "" : CheckListConformityRadNextGenPopupViewModel.Instance.ConclusionText;
    
    public void UpdateConclusion()
    {
        OnPropertyChanged(nameof(ConclusionControlText));
    }
    
    public bool IsEnableButtonConformityReport
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }
    
    public void AddSerialNumberButtonClicked()
    {
        var numberOfSelectedMeasures=MeasuresList.Count(a => a.Selected);
        // Version index 0 may proceed with no measure selected. Every other version needs at least
        // one selected measure; without one it only shows the information text.
        if (numberOfSelectedMeasures<1 && SelectedVersion!=0)
        {
            InformatifText = AppRes.AutotestConformityVallatraOpView_SelectMeasures;
            return;
        }
        ChangePopup();
    }
    
    public int SelectedVersion
    {
        get => GetValue<int>();
        set => SetValue(value);
    }
    /// <summary>
    /// A new list is built on each read. Its order must match the SelectedVersion indices set in
    /// the constructor and those passed to RadNextGenIdentifiers.GetVariantSwitchIndex.
    /// </summary>
    public List<string> RadNextGenTypesList=> new List<string>
    {
        //Variant 1x : GM, 2x : PRO and 3x : SIB
        "RadConnect GP (GM)", //Variant 10 
        "RadConnect Pro (GM)", // Variant 20
        "VallatraApd (GM)", // Variant 30
        "RadConnect GP (SIB)", //Variant 11 
        "RadConnect Pro (SIB)", // Variant 21
        "VallatraApd (SIB)", // Variant 31
    };
    
    public bool IsEnabledTypePickerList
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }
    public ObservableCollection<Measure> MeasuresList
    {
        get => GetValue<ObservableCollection<Measure>>();
        set => SetValue(value);
    }
    
    public bool IsVisibleMeasuresList
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }
    
    public string MeasureErrorLabel
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    
    
    public void ShowMeasurePopup()
    {
        // Same rule as the serial-number button: version 0 always opens the popup, and other
        // versions need at least one measure in the list.
        if (SelectedVersion == 0 || MeasuresList.Count > 0)
        {
            MeasureErrorLabel = "";
            ShowPopupMeasure();
            return;
        }
    
        MeasureErrorLabel = AppRes.error_no_measures_conformity;
    }

    private void ShowPopupMeasure()
    {
        // The list section is hidden when it is empty, which can only happen here for version 0.
        IsVisibleMeasuresList= MeasuresList.Count > 0;
        AutotestConformityRadNextGenView.Instance.ConformityRadNextGenReportPopUp.Show(false);
        
        // Re-enables generate-report each time the popup opens, undoing DisableComplianceButtons
        // from a previous report.
        EnableComplianceButtons();
        
    }
    private void ChangePopup()
    {
        // The report popup is closed and the serial popup's bindings are refreshed before that
        // popup opens.
        AutotestConformityRadNextGenView.Instance.ConformityRadNextGenReportPopUp.Dismiss();
        SetSerialNumberElementPopup();
        AssignRadNextGenSerialNumberPopUp.Instance.OpenPopUp();
    }
    /// <summary>
    /// The order is: opening frame, 1.5 s pause, the 0xCC frame carrying the current UTC time as
    /// Unix seconds, 1 s for the reply, result handling, and then the 0xD2 frame. The 0xD2 frame is
    /// sent whether or not the date was accepted.
    /// </summary>
    public async Task SentConformityDate(bool isPdf)
    {
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xDE));
        await Task.Delay(1500);
        
        var dt= DateTime.UtcNow;
        // Convert.ToInt32 throws OverflowException once the seconds exceed int.MaxValue.
        var timestamp =Convert.ToInt32(new DateTimeOffset(dt).ToUnixTimeSeconds());
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeConformityDate(0xCC, timestamp));
        await Task.Delay(1000);
        
        await ResultOfConformityDate(isPdf);
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xD2));
    }
    
    private async Task ResultOfConformityDate(bool isPdf)
    {
        // Success is judged only by the sensor's last frame response after the delay. A null or
        // not-OK response leaves the measures, comments, checklist and popups as they were.
        if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
        {
            // Blocks a second generate-report while the report is created; ShowPopupMeasure
            // enables the button again.
            DisableComplianceButtons();
            
            await ComplianceReport.Instance.CreateConformityReport();
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xF0));
            await Task.Delay(1000);
            // Runs after the 0xF0 frame and a 1 s pause, so the refreshed properties read the
            // sensor state that follows that frame.
            UpdateAll();
            CheckListConformityRadNextGenPopupViewModel.Instance.UncheckControls();
            MeasuresList.Clear();
            Comments = "";
            DosimetryConformityRadNextGenViewModel.Instance.ClearData();
            
            AutotestConformityRadNextGenView.Instance.AssignRadNextGenSerialNumberPopUp.Dismiss();
            AssignRadNextGenSerialNumberPopUp.Instance.CloseButton_OnClicked(null, null);
            await Task.FromResult(true);
        }
        else
        {
            await Task.FromResult(false);
        }
    }
    
    //Comments
    public string Comments
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    
    
    //Button generate report
    public double OpacityButtonGenerateReport =>  EnableButtonGenerateReport ? 1 : 0.5;
    public bool EnableButtonGenerateReport
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }
    
    /// <summary>
    /// OpacityButtonGenerateReport is computed, and EnableButtonGenerateReport's setter doesn't
    /// notify it, so both helpers raise it by hand.
    /// </summary>
    private void EnableComplianceButtons()
    {
        EnableButtonGenerateReport = true;
        OnPropertyChanged(nameof(OpacityButtonGenerateReport));
    }
    private void DisableComplianceButtons()
    {
        EnableButtonGenerateReport = false;
        OnPropertyChanged(nameof(OpacityButtonGenerateReport));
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
    //Serial number pop up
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
            // Also raises the computed opacity, so the button's look follows its enabled state.
            SetValue(value);
            OnPropertyChanged(nameof(OpacityAffectSerialNumber));
        }
    }
    public double OpacityAffectSerialNumber =>IsEnabledAffectSerialNumber ? 1 : 0.5;

    public string PopupTitle => !ProductHasSerialNumber? AppRes.serial_number : AppRes.edit_conformity_report;
    public bool IsVisibleSerialNumberTextAndSaveButton => !ProductHasSerialNumber;
    
    /// <summary>
    /// GP sensors show neither a conformity date nor the generate-report button; the button also
    /// needs an assigned serial number.
    /// </summary>
    public bool IsVisibleConformityDate =>!SensorsChecker.IsRadConnectGP();
    public bool IsVisibleButtonGenerateReport => ProductHasSerialNumber && !SensorsChecker.IsRadConnectGP();

    /// <summary>
    /// These values are computed from the sensor state. They are refreshed before the serial popup
    /// opens and again after a serial number is saved.
    /// </summary>
    private void SetSerialNumberElementPopup()
    {
        OnPropertyChanged(nameof(ProductHasSerialNumber));
        OnPropertyChanged(nameof(IsVisibleSerialNumberTextAndSaveButton));
        OnPropertyChanged(nameof(SerialNumberWrite));
        
        OnPropertyChanged(nameof(IsVisibleConformityDate));
        OnPropertyChanged(nameof(IsVisibleButtonGenerateReport));
    }
    
    /// <summary>
    /// Prefix shown before the serial entry: the formatted 6, then the formatted variant code for
    /// SelectedVersion, then a dash. It is empty for sensors outside the RadNextGen family. The
    /// same 6 and variant code go into the 0xF2 frame in SaveSerialNumber.
    /// </summary>
    public string ProductIdentifier =>
        SensorsChecker.IsRadNextGen()
            ? StringExtension.FormatIdentifiersToString(6)+StringExtension.FormatIdentifiersToString(RadNextGenIdentifiers.GetVariantSwitchIndex(SelectedVersion))+"-"
            : "";

    public string SerialNumberWrite
    {
        get => GetValue<string>();
        set
        {
            SetValue(value);
            // Save is enabled only for exactly six characters that are not "000000". A null value
            // gives a null Length, so save stays disabled. Only the length is checked here;
            // SaveSerialNumber parses the text with Convert.ToInt32.
            if (SensorsChecker.IsRadNextGen() && value?.Length == 6 && value!="000000")
            {
                IsEnableSaveSerialNumberButton = true;
            }
            else
            {   IsEnableSaveSerialNumberButton = false;}
        }
    }
    public bool IsEnableEntrySerialNumber
    {
        get => GetValue<bool>();
        set=> SetValue(value);
    }

    public void UpdateSerialNumberWrite()
    {
        OnPropertyChanged(nameof(SerialNumberWrite));
    }
    
    
    /// <summary>
    /// Locks the entry and the save button during the exchange. It sends the opening frame, then a
    /// 0xF2 frame with 6, the variant code and the entered number, waits 1 s, handles the result,
    /// unlocks, and sends 0xD2 whatever the outcome. For example, "000123" is sent as increment
    /// 123.
    /// </summary>
    public async Task SaveSerialNumber()
    {
        IsEnableSaveSerialNumberButton=false;
        IsEnableEntrySerialNumber=false;
        int variant=RadNextGenIdentifiers.GetVariantSwitchIndex(SelectedVersion);
        int increment=Convert.ToInt32(SerialNumberWrite);
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xDE));
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xF2, new[] { 6, variant, increment }));
        await Task.Delay(1000);
        await ResultOfSerialRegister();
        IsEnableSaveSerialNumberButton = true;
        IsEnableEntrySerialNumber=true;
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xD2));
    }
    
    private async Task ResultOfSerialRegister()
    {
        // On success the message stays for about 5 s (a 3 s pause, the refreshes, then 2 s). The
        // session name, parameter view and this view are refreshed only after the 3 s pause that
        // follows the 0xF0 frame. On failure the message stays 3 s and nothing is refreshed.
        if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
        {
            MessageLabel=AppRes.serial_number_save;
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xF0));
            await Task.Delay(3000);
            DatasViewModel.Instance.SetSensorFullName();
            ParameterRadNextGenViewModel.Instance.UpdateAll();
            UpdateAll();
            await Task.Delay(2000);
            MessageLabel = "";
            
            // Clearing the entry runs its setter, which disables save; SaveSerialNumber enables it
            // again once this method returns.
            SerialNumberWrite="";
            SetSerialNumberElementPopup();
            
            await Task.FromResult(true);
        }
        else
        {
            MessageLabel=AppRes.serial_number_not_save;
            await Task.Delay(3000);
            MessageLabel = "";
            await Task.FromResult(false);
        }
    }

    public string MessageLabel
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    

    public bool IsEnableSaveSerialNumberButton
    {
        get => GetValue<bool>();
        set
        {
            SetValue(value);
            OnPropertyChanged(nameof(OpacitySaveSerialNumberButton));
        }
    }
    public double OpacitySaveSerialNumberButton =>IsEnableSaveSerialNumberButton ? 1 : 0.5;
    
    public string SerialNumber => GlobalSession.Instance.Sensor.SerialNumber;
    public bool HasProductSerialNumber => GlobalSession.Instance.Sensor.Increment > 0;
    /// <summary>
    /// Built as Branch.Major.Minor, with a fourth Internal part only under an internal license,
    /// e.g. 1.4.2 or 1.4.2.7.
    /// </summary>
    public string FirmwareVersion
    {
        get
        {
            var firmwareVersion=
                    GlobalSession.Instance.Sensor.Branch + "." +
                    GlobalSession.Instance.Sensor.Major + "." +
                    GlobalSession.Instance.Sensor.Minor;

            if (AppSettings.Select().IsInternalLicense)
            {
                firmwareVersion += "." + GlobalSession.Instance.Sensor.Internal;
            }
            return firmwareVersion;
        }
    }

    public string MacAdress => GlobalSession.Instance.Sensor.MacAddress;

    public bool OperatingModeVisibility =>
        GlobalSession.Instance.Sensor.OperatingMode == SENSOR_OPERATING_MODE.FACTORY;
    public string OperatingMode =>
        GlobalSession.Instance.Sensor.OperatingMode == SENSOR_OPERATING_MODE.FACTORY ? AppRes.factory : "";

    public string Status =>
        GlobalSession.Instance.Sensor.Statut == RAD_Status.RAD_CONFORMED ? AppRes.valid : AppRes.no_valid;
    
    public string ConformityDate => RadNextGenModel.Instance.ConformityDate;



    
    /// <summary>
    /// Refreshes the sensor-derived bindings after a write to the sensor and re-applies the
    /// report-type rule. The type picker stays locked for a recognised GP, Pro or Vallatra sensor
    /// and is enabled only otherwise.
    /// </summary>
    public void UpdateAll()
    {
        OnPropertyChanged(nameof(HasProductSerialNumber));
        OnPropertyChanged(nameof(SerialNumber));
        
        OnPropertyChanged(nameof(SensorName));
        
        OnPropertyChanged(nameof(OperatingMode));
        OnPropertyChanged(nameof(Status));
        OnPropertyChanged(nameof(OperatingModeVisibility));
        
        
        UpdateTypeReportAndVersion();

        IsEnabledTypePickerList =
            !SensorsChecker.IsRadConnectGP() &&
            !SensorsChecker.IsRadConnectPro() &&
            !SensorsChecker.IsVallatraApd();
    }
    
    
    
}
