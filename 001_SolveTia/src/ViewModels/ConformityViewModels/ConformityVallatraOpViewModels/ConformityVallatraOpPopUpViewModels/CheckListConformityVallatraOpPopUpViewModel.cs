/*
 * Tracks a visual checklist of six paired OK / not-OK controls and runs the sensor self test. Each
 * checkbox setter clears its opposite when checked and recomputes the conclusion; that also
 * enables or disables the report button on AutotestConformityVallatraOpViewModel and asks it to
 * refresh its conclusion. StartSelfTestProcess sends two frames and starts a 3-second timer; if
 * SuccessTests is not called before it elapses, the timer runs FailedTests. Both outcomes go
 * through StopTimer, which waits 4 seconds before clearing the label and re-enabling the button,
 * and then send the frame for 210.
 */
using SolveTia.Resources.Strings;
using SolveTia.Sensors.Trames;
using SolveTia.Sensors.Trames.TrameSerializers;
using System.Timers;

namespace SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.ConformityVallatraOpPopUpViewModels
{
    /// <summary>
    /// Liste des contrôles visuels et autotest du VallatraOp (popup de conformité)
    /// </summary>
    public class CheckListConformityVallatraOpPopUpViewModel : BaseViewModel
    {
        /// <summary>
        /// Replaced by a new timer on each self-test start and null until the first one, hence the
        /// null-conditional Stop in StopTimer.
        /// </summary>
        private System.Timers.Timer _timer;

        public static CheckListConformityVallatraOpPopUpViewModel Instance { get; } = new();

        public CheckListConformityVallatraOpPopUpViewModel()
        {
            EnableSelfTestButton = true;
            // Aucun contrôle coché au départ : conclusion non définie (sans toucher à la vue principale pendant la création du singleton)
            ConclusionText = AppRes.CheckListConformityVallatraOpPopUp_Conclusion_NotDefine;
        }

        public string ConclusionText
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        // Conclusion : non définie tant qu'un contrôle n'a pas de réponse, conforme si tous sont OK
        private void IsInspectionsValid()
        {
            // A pair has no answer when both of its boxes are false, and any unanswered pair gives
            // "not defined" with the report disabled. Example: five pairs answered OK and NFC
            // unanswered gives not defined. All six OK gives compliant; all six answered with at
            // least one not-OK gives not compliant, and the report is enabled in both of those
            // cases.
            if ((!IsCheckedSoundAlert && !IsCheckedNotSoundAlert) || (!IsCheckedLightAlert && !IsCheckedNotLightAlert) ||
                (!IsCheckedLightBatteryIndication && !IsCheckedNotLightBatteryIndication) || (!IsCheckedBattery && !IsCheckedNotBattery) ||
                (!IsCheckedLcdDisplay && !IsCheckedNotLcdDisplay) || (!IsCheckedNfc && !IsCheckedNotNfc))
            {
                ConclusionText = AppRes.CheckListConformityVallatraOpPopUp_Conclusion_NotDefine;
                AutotestConformityVallatraOpViewModel.Instance.IsEnableButtonConformityReport = false;
            }
            else if (IsCheckedSoundAlert && IsCheckedLightAlert && IsCheckedLightBatteryIndication &&
                     IsCheckedBattery && IsCheckedLcdDisplay && IsCheckedNfc)
            {
                ConclusionText = AppRes.CheckListConformityVallatraOpPopUp_Conclusion_Compliant;
                AutotestConformityVallatraOpViewModel.Instance.IsEnableButtonConformityReport = true;
            }
            else
            {
                ConclusionText = AppRes.CheckListConformityVallatraOpPopUp_Conclusion_NotCompliant;
                AutotestConformityVallatraOpViewModel.Instance.IsEnableButtonConformityReport = true;
            }

            // Runs on every branch so the autotest view model picks up the conclusion just set.
            AutotestConformityVallatraOpViewModel.Instance.UpdateConclusion();
        }

        /// <summary>
        /// Each assignment goes through its setter, so the conclusion is recomputed after every box
        /// and ends as "not defined" with the report button disabled.
        /// </summary>
        public void UncheckControls()
        {
            IsCheckedSoundAlert = false;
            IsCheckedNotSoundAlert = false;
            IsCheckedLightAlert = false;
            IsCheckedNotLightAlert = false;
            IsCheckedLightBatteryIndication = false;
            IsCheckedNotLightBatteryIndication = false;
            IsCheckedBattery = false;
            IsCheckedNotBattery = false;
            IsCheckedLcdDisplay = false;
            IsCheckedNotLcdDisplay = false;
            IsCheckedNfc = false;
            IsCheckedNotNfc = false;
        }

        #region Autotest

        /// <summary>
        /// Lance l'autotest : mode écriture (DE), autotest (F8), réponse F8/F9 attendue sous 3 secondes
        /// </summary>
        public async Task StartSelfTestProcess()
        {
            // 222 is 0xDE, the write-mode step; the button is only disabled after this send has
            // completed.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(222));
            EnableSelfTestButton = false;
            OnPropertyChanged(nameof(OpacitySelfTestButton));
            SelfTestLabel = AppRes.self_test_during;
            await GlobalSession.Instance.UsbService.SendToSensor(TrameSerializer.SelectTrameSerializer(0xF8, null, null));
            // The 3-second wait for the sensor's answer starts only after the 0xF8 frame has been
            // sent.
            StartTimer();
        }

        public string SelfTestLabel
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public bool EnableSelfTestButton
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// Half opacity while disabled. The value is computed, so callers raise its change
        /// notification by hand after changing EnableSelfTestButton.
        /// </summary>
        public double OpacitySelfTestButton => EnableSelfTestButton ? 1 : 0.5;

        private void StartTimer()
        {
            _timer = new System.Timers.Timer();
            _timer.Interval = 3000;
            _timer.Elapsed += Timer_Elapsed;
            // AutoReset is on, but the handler stops the timer before doing anything else, so each
            // start produces a single failure at most.
            _timer.AutoReset = true;
            _timer.Enabled = true;
        }

        // Appelé aussi à la déconnexion, même si aucun autotest n'a été lancé
        public async Task StopTimer()
        {
            // The timer is stopped before the 4-second delay so it cannot fire FailedTests during
            // it; the delay keeps the result label on screen.
            _timer?.Stop();
            await Task.Delay(4000);
            SelfTestLabel = "";
            EnableSelfTestButton = true;
            OnPropertyChanged(nameof(OpacitySelfTestButton));
        }

        // Pas de réponse du capteur dans le délai : échec
        private async void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stops first so the auto-reset timer does not fire again while FailedTests awaits its
            // 4-second delay.
            _timer.Stop();
            await FailedTests();
        }

        public async Task SuccessTests()
        {
            SelfTestLabel = AppRes.success_self_tests;
            await StopTimer();
            // 210 is 0xD2; it is sent only after StopTimer's delay, so about 4 seconds after the
            // result is shown.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(210));
        }

        public async Task FailedTests()
        {
            SelfTestLabel = AppRes.failed_self_tests;
            await StopTimer();
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(210));
        }

        #endregion

        #region Contrôles visuels

        public bool IsCheckedSoundAlert
        {
            get => GetValue<bool>();
            // Each setter stores the value and, only when it is true, clears the opposite box;
            // that clear runs the opposite setter, which also recomputes. Example: checking "not
            // sound" while "sound" is checked recomputes twice, once from each setter. Setting
            // false leaves the opposite box untouched.
            set { SetValue(value); if (value) IsCheckedNotSoundAlert = false; IsInspectionsValid(); }
        }

        public bool IsCheckedNotSoundAlert
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedSoundAlert = false; IsInspectionsValid(); }
        }

        public bool IsCheckedLightAlert
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedNotLightAlert = false; IsInspectionsValid(); }
        }

        public bool IsCheckedNotLightAlert
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedLightAlert = false; IsInspectionsValid(); }
        }

        public bool IsCheckedLightBatteryIndication
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedNotLightBatteryIndication = false; IsInspectionsValid(); }
        }

        public bool IsCheckedNotLightBatteryIndication
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedLightBatteryIndication = false; IsInspectionsValid(); }
        }

        public bool IsCheckedBattery
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedNotBattery = false; IsInspectionsValid(); }
        }

        public bool IsCheckedNotBattery
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedBattery = false; IsInspectionsValid(); }
        }

        public bool IsCheckedLcdDisplay
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedNotLcdDisplay = false; IsInspectionsValid(); }
        }

        public bool IsCheckedNotLcdDisplay
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedLcdDisplay = false; IsInspectionsValid(); }
        }

        public bool IsCheckedNfc
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedNotNfc = false; IsInspectionsValid(); }
        }

        public bool IsCheckedNotNfc
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedNfc = false; IsInspectionsValid(); }
        }

        #endregion
    }
}
