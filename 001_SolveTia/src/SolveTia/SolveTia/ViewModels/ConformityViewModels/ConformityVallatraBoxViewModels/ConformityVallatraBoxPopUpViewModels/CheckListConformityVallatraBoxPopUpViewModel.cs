/*
 * Runs a conformity checklist pop-up of four inspections (LED, sound, box state and power supply),
 * each answered by a yes/no pair of check boxes, together with a sensor self-test. Every check box
 * setter clears its opposite and then calls IsInspectionsValid. That method derives the conclusion
 * text and pushes the result into AutotestConformityVallatraBoxViewModel.Instance. The self-test
 * sends one frame to the sensor and starts a 3-second timer. If the timer fires first, the test is
 * reported as failed; SuccessTests and FailedTests both end through StopTimer, which restores the
 * button after a 4-second pause.
 */
using SolveTia.Resources.Strings;
using SolveTia.Sensors.Trames.TrameSerializers;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;

namespace SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels.ConformityVallatraBoxPopUpViewModels
{
    public class CheckListConformityVallatraBoxPopUpViewModel : BaseViewModel
    {
        /// <summary>
        /// Created only by StartTimer, so StopTimer, SuccessTests and FailedTests need
        /// StartSelfTestProcess to have run first, or _timer is null.
        /// </summary>
        private System.Timers.Timer _timer;

        public static readonly CheckListConformityVallatraBoxPopUpViewModel Instance = new CheckListConformityVallatraBoxPopUpViewModel();

        public string ConclusionText
        {
            get => GetValue<string>(nameof(ConclusionText));
            set => SetValue(value, nameof(ConclusionText));
        }

        /// <summary>
        /// The conclusion is "not defined" while any pair has neither box checked, and the report
        /// button stays disabled. It is compliant only when all four "yes" boxes are checked. Any
        /// other complete answer is not compliant. For example, LED yes, sound no, box yes and
        /// power yes gives not compliant, and the report button is enabled.
        /// </summary>
        private void IsInspectionsValid()
        {
            if ((!IsCheckedLed && !IsCheckedNotLed) || (!IsCheckedSound && !IsCheckedNotSound) || (!IsCheckedStateofBox && !IsCheckedNotStateofBox) || (!IsCheckedElectricAlimentation && !IsCheckedNotElectricAlimentation))
            {
                ConclusionText = AppRes.CheckListConformityVallatraOpPopUp_Conclusion_NotDefine;
                AutotestConformityVallatraBoxViewModel.Instance.IsEnableButtonConformityReport = false;
            }
            else if (IsCheckedLed && IsCheckedSound && IsCheckedStateofBox && IsCheckedElectricAlimentation)
            {
                ConclusionText = AppRes.CheckListConformityVallatraOpPopUp_Conclusion_Compliant;
                AutotestConformityVallatraBoxViewModel.Instance.IsEnableButtonConformityReport = true;
            }
            else
            {
                ConclusionText = AppRes.CheckListConformityVallatraOpPopUp_Conclusion_NotCompliant;
                AutotestConformityVallatraBoxViewModel.Instance.IsEnableButtonConformityReport = true;
            }

            // Runs on every branch, so the autotest view model re-reads its conclusion after each
            // check box change.
            AutotestConformityVallatraBoxViewModel.Instance.UpdateConclusion();
        }

        /// <summary>
        /// Each setter recomputes the conclusion, so the pop-up ends in the "not defined" state
        /// with the report button disabled.
        /// </summary>
        public void UncheckControls()
        {
            IsCheckedLed = false;
            IsCheckedNotLed = false;
            IsCheckedSound = false;
            IsCheckedNotSound = false;
            IsCheckedStateofBox = false;
            IsCheckedNotStateofBox = false;
            IsCheckedElectricAlimentation = false;
            IsCheckedNotElectricAlimentation = false;
        }

        /// <summary>
        /// Calling IsInspectionsValid here means that building Instance already sets the report
        /// button on the autotest view model to disabled.
        /// </summary>
        public CheckListConformityVallatraBoxPopUpViewModel()
        {

            EnableSelfTestButton = true;
            IsInspectionsValid();
        }

        /// <summary>
        /// The button is disabled before the frame is sent, so a second self-test cannot start
        /// while one is pending.
        /// </summary>
        public async Task StartSelfTestProcess()
        {
            EnableSelfTestButton = false;
            // The opacity is derived from EnableSelfTestButton, so its change is raised by hand
            // each time the button state changes.
            this.OnPropertyChanged(nameof(this.OpacitySelfTestButton));
            SelfTestLabel = AppRes.self_test_during; ;
            await GlobalSession.Instance.UsbService.SendToSensor(TrameSerializer.SelectTrameSerializer(0xF8, null, null));
            // The timer starts only after the send completes, so the 3-second window counts from
            // then.
            StartTimer();
        }

        public string SelfTestLabel
        {
            get => GetValue<string>(nameof(SelfTestLabel));
            set => SetValue(value, nameof(SelfTestLabel));
        }

        public bool EnableSelfTestButton
        {
            get => GetValue<bool>(nameof(EnableSelfTestButton));
            set => SetValue(value, nameof(EnableSelfTestButton));
        }

        public double OpacitySelfTestButton
        {
            get
            {
                return EnableSelfTestButton ? 1 : 0.5;
            }
        }

        private void StartTimer()
        {
            _timer = new System.Timers.Timer();
            _timer.Interval = 3000;
            _timer.Elapsed += Timer_Elapsed;
            // AutoReset is true, but Timer_Elapsed stops the timer on its first tick, so it fires
            // only once per self-test.
            _timer.AutoReset = true;
            _timer.Enabled = true;

        }

        public async Task StopTimer()
        {
            _timer.Stop();
            // Keeps the success or failure label visible for 4 seconds before it is cleared and
            // the button is re-enabled.
            await Task.Delay(4000);
            SelfTestLabel = "";
            EnableSelfTestButton = true;
            this.OnPropertyChanged(nameof(this.OpacitySelfTestButton));
        }
        /// <summary>
        /// Runs on a timer thread when 3 seconds pass with the timer still running. Stopping first
        /// prevents a second tick from reporting the failure again.
        /// </summary>
        private async void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _timer.Stop();
            await FailedTests();
        }

        public async Task SuccessTests()
        {
            SelfTestLabel = AppRes.success_self_tests;
            await StopTimer();
        }

        public async Task FailedTests()
        {
            SelfTestLabel = AppRes.failed_self_tests;
            await StopTimer();
        }

        public bool IsCheckedLed
        {
            get => GetValue<bool>(nameof(IsCheckedLed));
            set
            {
                SetValue(value, nameof(IsCheckedLed));
                // Clearing the opposite box runs its setter, which calls IsInspectionsValid once
                // more before this setter's own call. The same applies to the other pairs below.
                if (IsCheckedLed) IsCheckedNotLed = false;
                IsInspectionsValid();
            }
        }

        public bool IsCheckedNotLed
        {
            get => GetValue<bool>(nameof(IsCheckedNotLed));
            set
            {
                SetValue(value, nameof(IsCheckedNotLed));
                if (IsCheckedNotLed) IsCheckedLed = false;
                IsInspectionsValid();
            }
        }

        public bool IsCheckedSound
        {
            get => GetValue<bool>(nameof(IsCheckedSound));
            set
            {
                SetValue(value, nameof(IsCheckedSound));
                if (IsCheckedSound) IsCheckedNotSound = false;
                IsInspectionsValid();
            }
        }

        public bool IsCheckedNotSound
        {
            get => GetValue<bool>(nameof(IsCheckedNotSound));
            set
            {
                SetValue(value, nameof(IsCheckedNotSound));
                if (IsCheckedNotSound) IsCheckedSound = false;
                IsInspectionsValid();
            }
        }

        public bool IsCheckedStateofBox
        {
            get => GetValue<bool>(nameof(IsCheckedStateofBox));
            set
            {
                SetValue(value, nameof(IsCheckedStateofBox));
                if (IsCheckedStateofBox) IsCheckedNotStateofBox = false;
                IsInspectionsValid();
            }
        }

        public bool IsCheckedNotStateofBox
        {
            get => GetValue<bool>(nameof(IsCheckedNotStateofBox));
            set
            {
                SetValue(value, nameof(IsCheckedNotStateofBox));
                if (IsCheckedNotStateofBox) IsCheckedStateofBox = false;
                IsInspectionsValid();
            }
        }

        public bool IsCheckedElectricAlimentation
        {
            get => GetValue<bool>(nameof(IsCheckedElectricAlimentation));
            set
            {
                SetValue(value, nameof(IsCheckedElectricAlimentation));
                if (IsCheckedElectricAlimentation) IsCheckedNotElectricAlimentation = false;
                IsInspectionsValid();
            }
        }

        public bool IsCheckedNotElectricAlimentation
        {
            get => GetValue<bool>(nameof(IsCheckedNotElectricAlimentation));
            set
            {
                SetValue(value, nameof(IsCheckedNotElectricAlimentation));
                if (IsCheckedNotElectricAlimentation) IsCheckedElectricAlimentation = false;
                IsInspectionsValid();
            }
        }
    }
}
