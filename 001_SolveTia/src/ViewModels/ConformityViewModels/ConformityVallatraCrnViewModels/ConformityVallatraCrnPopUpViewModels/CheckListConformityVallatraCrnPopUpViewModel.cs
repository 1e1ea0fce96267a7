/*
 * Holds the VallatraCRN conformity checklist: seven visual controls, each answered by a mutually
 * exclusive OK/not-OK pair of flags, plus a sensor self-test with a 3 s timeout. Every flag change
 * recomputes the conclusion and pushes the report button's enabled state into
 * AutotestConformityVallatraCrnViewModel. The self-test sends frame 0xF8 and starts a timer; when
 * the timer fires, it calls FailedTests. SuccessTests and FailedTests are public, and both go
 * through StopTimer, which keeps the result label for 4 s before enabling the button again.
 */
using SolveTia.Resources.Strings;
using SolveTia.Sensors.Trames.TrameSerializers;
using System.Timers;

namespace SolveTia.ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels.ConformityVallatraCrnPopUpViewModels
{
    /// <summary>
    /// Liste des contrôles visuels et autotest du VallatraCRN (popup de conformité)
    /// </summary>
    public class CheckListConformityVallatraCrnPopUpViewModel : BaseViewModel
    {
        /// <summary>
        /// Null until the first self-test; each StartTimer call creates a new instance.
        /// </summary>
        private System.Timers.Timer _timer;

        public static CheckListConformityVallatraCrnPopUpViewModel Instance { get; } = new();

        public CheckListConformityVallatraCrnPopUpViewModel()
        {
            // The self-test can be started as soon as the popup exists.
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
            // Example: with six controls answered OK and Led not answered, the conclusion is not
            // defined and the report button is disabled. With all seven answered but Sound marked
            // not OK, the conclusion is not compliant and the button is enabled.
            if ((!IsCheckedStateofBox && !IsCheckedNotStateofBox) || (!IsCheckedSound && !IsCheckedNotSound) ||
                (!IsCheckedLed && !IsCheckedNotLed) || (!IsCheckedElectricAlimentation && !IsCheckedNotElectricAlimentation) ||
                (!IsCheckedPresence && !IsCheckedNotPresence) || (!IsCheckedAcknowledgmentButton && !IsCheckedNotAcknowledgmentButton) ||
                (!IsCheckedWifisStatut && !IsCheckedNotWifisStatut))
            {
                ConclusionText = AppRes.CheckListConformityVallatraOpPopUp_Conclusion_NotDefine;
                AutotestConformityVallatraCrnViewModel.Instance.IsEnableButtonConformityReport = false;
            }
            else if (IsCheckedStateofBox && IsCheckedSound && IsCheckedLed && IsCheckedElectricAlimentation &&
                     IsCheckedPresence && IsCheckedAcknowledgmentButton && IsCheckedWifisStatut)
            {
                ConclusionText = AppRes.CheckListConformityVallatraOpPopUp_Conclusion_Compliant;
                AutotestConformityVallatraCrnViewModel.Instance.IsEnableButtonConformityReport = true;
            }
            else
            {
                ConclusionText = AppRes.CheckListConformityVallatraOpPopUp_Conclusion_NotCompliant;
                AutotestConformityVallatraCrnViewModel.Instance.IsEnableButtonConformityReport = true;
            }

            // The main view model is notified after every recomputation, so its conclusion follows
            // each click.
            AutotestConformityVallatraCrnViewModel.Instance.UpdateConclusion();
        }

        public void UncheckControls()
        {
            // Each setter runs IsInspectionsValid, so clearing the 14 flags recomputes the
            // conclusion 14 times. It ends as not defined, with the report button disabled.
            IsCheckedStateofBox = false;
            IsCheckedNotStateofBox = false;
            IsCheckedSound = false;
            IsCheckedNotSound = false;
            IsCheckedLed = false;
            IsCheckedNotLed = false;
            IsCheckedElectricAlimentation = false;
            IsCheckedNotElectricAlimentation = false;
            IsCheckedPresence = false;
            IsCheckedNotPresence = false;
            IsCheckedAcknowledgmentButton = false;
            IsCheckedNotAcknowledgmentButton = false;
            IsCheckedWifisStatut = false;
            IsCheckedNotWifisStatut = false;
        }

        #region Autotest

        /// <summary>
        /// Lance l'autotest du capteur (F8), réponse F8/F9 attendue sous 3 secondes
        /// </summary>
        public async Task StartSelfTestProcess()
        {
            EnableSelfTestButton = false;
            // The opacity is computed from the enabled flag, so its notification is raised by
            // hand.
            OnPropertyChanged(nameof(OpacitySelfTestButton));
            SelfTestLabel = AppRes.self_test_during;
            // Frame 0xF8 is serialized with no extra parameters.
            await GlobalSession.Instance.UsbService.SendToSensor(TrameSerializer.SelectTrameSerializer(0xF8, null, null));
            // The timeout starts only after the send has completed.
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

        public double OpacitySelfTestButton => EnableSelfTestButton ? 1 : 0.5;

        private void StartTimer()
        {
            _timer = new System.Timers.Timer();
            _timer.Interval = 3000;
            _timer.Elapsed += Timer_Elapsed;
            // AutoReset is true, but Timer_Elapsed stops the timer on its first tick, so the
            // timeout fires once per test.
            _timer.AutoReset = true;
            _timer.Enabled = true;
        }

        public async Task StopTimer()
        {
            // Stopping here prevents a later timeout from reporting a failure after a success. The
            // label then stays for 4 s.
            _timer?.Stop();
            await Task.Delay(4000);
            SelfTestLabel = "";
            EnableSelfTestButton = true;
            OnPropertyChanged(nameof(OpacitySelfTestButton));
        }

        // Pas de réponse du capteur dans le délai : échec
        private async void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stops before the 4 s wait in FailedTests; otherwise the 3 s interval would fire
            // again during it.
            _timer.Stop();
            await FailedTests();
        }

        public async Task SuccessTests()
        {
            // Going through StopTimer cancels the pending timeout, so a success within 3 s is not
            // followed by a failure.
            SelfTestLabel = AppRes.success_self_tests;
            await StopTimer();
        }

        public async Task FailedTests()
        {
            SelfTestLabel = AppRes.failed_self_tests;
            await StopTimer();
        }

        #endregion

        #region Contrôles visuels

        public bool IsCheckedStateofBox
        {
            get => GetValue<bool>();
            // Setting true clears the partner flag through its own setter, which also recomputes
            // the conclusion. Setting false leaves the partner unchanged, so the pair can return
            // to unanswered. The same pattern holds for every pair below.
            set { SetValue(value); if (value) IsCheckedNotStateofBox = false; IsInspectionsValid(); }
        }

        public bool IsCheckedNotStateofBox
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedStateofBox = false; IsInspectionsValid(); }
        }

        public bool IsCheckedSound
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedNotSound = false; IsInspectionsValid(); }
        }

        public bool IsCheckedNotSound
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedSound = false; IsInspectionsValid(); }
        }

        public bool IsCheckedLed
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedNotLed = false; IsInspectionsValid(); }
        }

        public bool IsCheckedNotLed
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedLed = false; IsInspectionsValid(); }
        }

        public bool IsCheckedElectricAlimentation
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedNotElectricAlimentation = false; IsInspectionsValid(); }
        }

        public bool IsCheckedNotElectricAlimentation
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedElectricAlimentation = false; IsInspectionsValid(); }
        }

        public bool IsCheckedPresence
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedNotPresence = false; IsInspectionsValid(); }
        }

        public bool IsCheckedNotPresence
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedPresence = false; IsInspectionsValid(); }
        }

        public bool IsCheckedAcknowledgmentButton
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedNotAcknowledgmentButton = false; IsInspectionsValid(); }
        }

        public bool IsCheckedNotAcknowledgmentButton
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedAcknowledgmentButton = false; IsInspectionsValid(); }
        }

        public bool IsCheckedWifisStatut
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedNotWifisStatut = false; IsInspectionsValid(); }
        }

        public bool IsCheckedNotWifisStatut
        {
            get => GetValue<bool>();
            set { SetValue(value); if (value) IsCheckedWifisStatut = false; IsInspectionsValid(); }
        }

        #endregion
    }
}
