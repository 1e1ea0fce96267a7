/*
 * Runs one timed counting measure at a time and gathers the finished ones for the autotest view
 * model, which receives the same collection whenever the shared instance's list is set.
 * StartMesure snapshots Duration and starts a numbered Measure, UpdateTimer overwrites Duration
 * during the run, and EndMeasure restores it, keeps measures with a positive Duration, plays the
 * end sound unless StopMesure was called, then sends frame 222. IsSoundOn is a plain field, so
 * UpdateSoundButton must follow any change to it for the bindings to update.
 */
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Views.ConformityViews.ConformityVallatraLightsViews;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.Trames;
using SolveTia.Audio;
using SolveTia.Resources.Strings;
using System.Collections.ObjectModel;

namespace SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels
{
    public class CountingMeasureConformityVallatraLightsViewModel : BaseViewModel
    {
        private bool stopMesure;
        private bool IsMeasuring;
        private Measure measure;
        private int measureDurationOrigine;
        public bool IsSoundOn;

        public CountingMeasureConformityVallatraLightsViewModel()
        {
            TextButtonMeasure = AppRes.start_measurement;
            IsEnableEntry = true;
            MeasuresList = new ObservableCollection<Measure> ();
            Duration = 30;

            UpdateSoundButton();
        }

        public async void ClearDatas()
        {
            if (IsMeasuring)
            {
                StopMesure();
            }
            // Waits 1.5 s after a stop, then clears both lists in place rather than replacing
            // them, so the autotest view model keeps the same collection object.
            await Task.Delay(1500);
            MeasuresList.Clear();
            AutotestConformityVallatraLightsViewModel.Instance.MeasuresList.Clear();
        }

        public bool IsVisibleBlock
        {
            get
            {
                // Visible only while an RDetectModel instance exists.
                if (RDetectModel.Instance != null)
                {
                    return true;
                }
                return false;
            }
        }

        public string TextButtonMeasure
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public bool IsEnableEntry
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public int Duration
        {
            get => GetValue<int>();
            set
            {
                // UnitsSeconds depends on Duration, so it is raised with it: 1 or less uses the
                // singular form, 30 the plural.
                SetValue(value);
                OnPropertyChanged(nameof(UnitsSeconds));
            }
        }

        public int TheoricalValue
        {
            // A stored 0 reads as 1, so the expected value given to a Measure is never 0.
            get => GetValue<int>() == 0 ? 1 : GetValue<int>();
            set => SetValue(value);
        }

        public ObservableCollection<Measure> MeasuresList
        {
            get => GetValue<ObservableCollection<Measure>>();
            set
            {
                SetValue(value);
                // la vue XAML crée aussi sa propre instance : seule l'instance partagée donne sa liste
                if (Instance == null || Instance == this)
                    AutotestConformityVallatraLightsViewModel.Instance.MeasuresList = MeasuresList;
            }
        }        

        public string UnitsSeconds
        {
            get
            {
                if (Duration <= 1)
                {
                    return AppRes.second;
                }
                return AppRes.seconds;
            }
        }

        public double SoundButtonOpacity
        {
            get => IsSoundOn ? 1 : 0.5;
        }

        public bool IsEnableSoundButton
        {
            get => IsSoundOn;
        }


        public string SoundButtonImageSource
        {
            get => IsSoundOn ? "sound_on.png" : "sound_off.png";
        }

        public void UpdateSoundButton()
        {
            OnPropertyChanged(nameof(SoundButtonOpacity));
            OnPropertyChanged(nameof(IsEnableSoundButton));
            OnPropertyChanged(nameof(SoundButtonImageSource));
        }

        //METHODES

        public void StartMesure()
        {
            IsMeasuring = true;
            stopMesure = false;
            IsEnableEntry = false;
            measureDurationOrigine = Duration;
            // Numbered from the list size: three kept measures give number 4.
            measure = new Measure(DateTime.Now.ToString("HH:mm:ss"), Duration, TheoricalValue, MeasuresList.Count + 1);
            measure.StartMeasureConformityVallatraLights();
            // Clears any earlier error on the autotest screen once a measure starts.
            AutotestConformityVallatraLightsViewModel.Instance.MeasureErrorLabel = "";
        }

        public async void StopMesure()
        {
            IsMeasuring = false;
            stopMesure = true;
            measure.StopMeasure();
            IsEnableEntry = true;
        }

        public async void EndMeasure()
        {
            // The sound plays only for a run that ran out; a StopMesure call sets stopMesure and
            // skips it.
            if (!stopMesure)
            {
                IsSoundOn = true;
                UpdateSoundButton();
                ListenAudio.PlaySound();
            }

            IsEnableEntry = true;

            Duration = measureDurationOrigine;

            // Measures with a Duration of 0 or less are discarded.
            if (measure.Duration > 0)
            {
                MeasuresList.Add(measure);
            }

            CountingMeasureConformityVallatraLightsView.Instance.MeasureFinished();            
            measure = null;
            IsMeasuring = false;

            // Frame 222 is sent on every EndMeasure call, after the view has been told the measure
            // finished, whether or not the run was stopped.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(222));

        }

        public void UpdateTimer(int chrono)
        {
            Duration = chrono;
        }

        //SINGLETON

        public static CountingMeasureConformityVallatraLightsViewModel Instance { get; } = new CountingMeasureConformityVallatraLightsViewModel();

    }
}
