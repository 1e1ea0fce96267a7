/*
 * Drives a conformity checklist popup and a timed sensor self-test. Five inspection items each
 * have a pass and a fail checkbox. Every setter clears the opposite box when it is checked, then
 * recomputes the conclusion and whether the autotest page may produce its report.
 * StartSelfTestProcess sends command 222, sends frame 248, and starts a 30-second timer.
 * SuccessTests, or FailedTests (also called on timeout), shows the result, then StopTimer keeps it
 * visible four seconds and re-enables the button before command 210 is sent.
 */
using SolveTia.Sensors.Trames;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.Trames.TrameSerializers;
using System.Timers;
using static SolveTia.ViewModels.CalibrationViewModels.AsservissementPopupViewModel;

namespace SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels.ConformityRadNextGenPopupsViewModels;

public class CheckListConformityRadNextGenPopupViewModel : BaseViewModel
{
    /// <summary>
    /// Recreated on each self-test start; its firing means no result arrived in time.
    /// </summary>
    private System.Timers.Timer? _timer;

    public static readonly CheckListConformityRadNextGenPopupViewModel Instance = new();
    public string ConclusionText { get => GetValue<string>(); set => SetValue(value); }

    //Algorithm for letting the user confirm testing
    private void IsInspectionsValid()
    {
        // Because && binds tighter than ||, each line is one item with neither box checked; any
        // such item leaves the conclusion undefined and the report button off. Otherwise, all five
        // pass boxes mean compliant. Any fail box means not compliant, for example LED failed and
        // the rest passed. In both of these cases the report can be produced.
        if (!IsCheckedLed && !IsCheckedNotLed ||
            !IsCheckedButton && !IsCheckedNotButton ||
            !IsCheckedBluetooth && !IsCheckedNotBluetooth || 
            !IsCheckedChargingIndicator && !IsCheckedNotChargingIndicator || 
            !IsCheckedStateOfBox && !IsCheckedNotStateOfBox)
        {
            ConclusionText = AppRes.CheckListConformityVallatraOpPopUp_Conclusion_NotDefine;
            AutotestConformityRadNextGenViewModel.Instance.IsEnableButtonConformityReport = false;
        }
        else if (IsCheckedLed && IsCheckedButton && IsCheckedBluetooth && IsCheckedChargingIndicator && IsCheckedStateOfBox)
        {
            ConclusionText = AppRes.CheckListConformityVallatraOpPopUp_Conclusion_Compliant;
            AutotestConformityRadNextGenViewModel.Instance.IsEnableButtonConformityReport = true;
        }
        else
        {
            ConclusionText = AppRes.CheckListConformityVallatraOpPopUp_Conclusion_NotCompliant;
            AutotestConformityRadNextGenViewModel.Instance.IsEnableButtonConformityReport = true;
        }
        // Makes the autotest page refresh its copy of the conclusion.
        AutotestConformityRadNextGenViewModel.Instance.UpdateConclusion();
    }
    /// <summary>
    /// Each assignment runs its setter and revalidates, so afterwards the conclusion is undefined
    /// and the report button is disabled.
    /// </summary>
    public void UncheckControls()
    {
        IsCheckedStateOfBox = false;
        IsCheckedNotStateOfBox = false;

        IsCheckedButton = false;
        IsCheckedNotButton = false;

        IsCheckedLed = false;
        IsCheckedNotLed = false;

        IsCheckedChargingIndicator = false;
        IsCheckedNotChargingIndicator = false;

        IsCheckedBluetooth = false;
        IsCheckedNotBluetooth = false;
    }

    public CheckListConformityRadNextGenPopupViewModel()
    {
        // Validating once at construction gives ConclusionText its undefined starting value.
        EnableSelfTestButton = true;
        IsInspectionsValid();
    }

    /// <summary>
    /// Lance le processus de self test.
    /// </summary>
    public async Task StartSelfTestProcess()
    {
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(222));
        EnableSelfTestButton = false;
        // OpacitySelfTestButton is computed and has no notification of its own, so it is raised by
        // hand after each change to EnableSelfTestButton.
        OnPropertyChanged(nameof(OpacitySelfTestButton));
        SelfTestLabel = AppRes.self_test_during;
        await GlobalSession.Instance.UsbService.SendToSensor(TrameSerializer.SelectTrameSerializer(248));
        // Started after the frames are sent; if neither result method runs within 30 seconds,
        // Timer_Elapsed reports a failure.
        StartTimer();
    }

    public string SelfTestLabel { get => GetValue<string>(); set => SetValue(value); }

    public bool EnableSelfTestButton
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public double OpacitySelfTestButton
    {
        get
        {
            if (!EnableSelfTestButton)
                return 0.5;
            else
                return 1.0;
        }
    }

    private void StartTimer()
    {
        _timer = new System.Timers.Timer();
        _timer.Interval = 30000; // Temps for sef test result (30 seconds = max time)
        _timer.Elapsed += Timer_Elapsed;
        // AutoReset would repeat the firing every 30 seconds, but Timer_Elapsed and StopTimer both
        // stop the timer.
        _timer.AutoReset = true;
        _timer.Enabled = true;
    }

    /// <summary>
    /// Stops the timeout, then keeps the result label on screen for four seconds before clearing it
    /// and allowing a new self-test.
    /// </summary>
    public async Task StopTimer()
    {
        _timer.Stop();
        await Task.Delay(4000);
        SelfTestLabel = "";
        EnableSelfTestButton = true;
        OnPropertyChanged(nameof(OpacitySelfTestButton));
    }

    /// <summary>
    /// An async void event handler, raised by System.Timers.Timer on a thread-pool thread; it stops
    /// the timer before reporting the failure.
    /// </summary>
    private async void Timer_Elapsed(object sender, ElapsedEventArgs e)
    {
        _timer.Stop();
        await FailedTests();
    }

    /// <summary>
    /// Both outcomes share the same ending: label, four-second pause with the button re-enabled,
    /// then command 210.
    /// </summary>
    public async Task SuccessTests()
    {
        SelfTestLabel = AppRes.success_self_tests;
        await StopTimer();
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(210));
    }

    public async Task FailedTests()
    {
        SelfTestLabel = AppRes.failed_self_tests;
        await StopTimer();
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(210));
    }

    public bool IsCheckedStateOfBox
    {
        get { return GetValue<bool>(); }
        set
        {
            SetValue(value);
            // Checking a box clears its opposite, whose own setter revalidates too. Unchecking a
            // box leaves the other alone, so an item can end with neither box checked and count as
            // undecided.
            if (IsCheckedStateOfBox) IsCheckedNotStateOfBox = false;
            IsInspectionsValid();
        }
    }

    public bool IsCheckedNotStateOfBox
    {
        get { return GetValue<bool>(); }
        set
        {
            SetValue(value);
            // Mirror of the pass setter above: a fail check clears the pass box.
            if (IsCheckedNotStateOfBox) IsCheckedStateOfBox = false;
            IsInspectionsValid();
        }
    }

    public bool IsCheckedLed
    {
        get { return GetValue<bool>(); }
        set
        {
            SetValue(value);
            // The LED pair follows the same exclusive pattern.
            if (IsCheckedLed) IsCheckedNotLed = false;
            IsInspectionsValid();
        }
    }

    public bool IsCheckedNotLed
    {
        get { return GetValue<bool>(); }
        set
        {
            SetValue(value);
            if (IsCheckedNotLed) IsCheckedLed = false;
            IsInspectionsValid();
        }
    }

    public bool IsCheckedChargingIndicator
    {
        get { return GetValue<bool>(); }
        set
        {
            SetValue(value);
            // The charging indicator pair follows the same exclusive pattern.
            if (IsCheckedChargingIndicator) IsCheckedNotChargingIndicator = false;
            IsInspectionsValid();
        }
    }

    public bool IsCheckedNotChargingIndicator
    {
        get { return GetValue<bool>(); }
        set
        {
            SetValue(value);
            if (IsCheckedNotChargingIndicator) IsCheckedChargingIndicator = false;
            IsInspectionsValid();
        }
    }

    public bool IsCheckedButton
    {
        get { return GetValue<bool>(); }
        set
        {
            SetValue(value);
            // The button pair follows the same exclusive pattern.
            if (IsCheckedButton) IsCheckedNotButton = false;
            IsInspectionsValid();
        }
    }

    public bool IsCheckedNotButton
    {
        get { return GetValue<bool>(); }
        set
        {
            SetValue(value);
            if (IsCheckedNotButton) IsCheckedButton = false;
            IsInspectionsValid();
        }
    }

    public bool IsCheckedBluetooth
    {
        get { return GetValue<bool>(); }
        set
        {
            SetValue(value);
            // The Bluetooth pair, the last of the five items checked by IsInspectionsValid.
            if (IsCheckedBluetooth) IsCheckedNotBluetooth = false;
            IsInspectionsValid();
        }
    }
    public bool IsCheckedNotBluetooth
    {
        get { return GetValue<bool>(); }
        set
        {
            SetValue(value);
            if (IsCheckedNotBluetooth) IsCheckedBluetooth = false;
            IsInspectionsValid();
        }
    }
}
