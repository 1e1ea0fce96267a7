/*
 * Runs timed dosimetry conformity measurements one at a time and keeps the finished ones in a list
 * that it also hands to the autotest view model. It also keeps the list of radiation sources
 * stored in DosimetryInformations as a '#'-separated string, along with a reference text.
 * StartMesure creates the pending measure and UpdateTimer counts MeasureDuration down. EndMeasure
 * records the measure and restores the duration. StopMesure marks a measurement as stopped so that
 * a later EndMeasure skips the sound.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using SolveTia.Appli;
using SolveTia.Audio;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Views.ConformityViews.ConformityVallatraOpViews;

namespace SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels
{
    /// <summary>
    /// DosimetryConformityVallatraOpViewModel
    /// </summary>
    class DosimetryConformityVallatraOpViewModel : BaseViewModel
    {
        /// <summary>
        /// Represents the statue of measure.
        /// </summary>
        private bool _stopMesure;

        /// <summary>
        /// Represents the statue of measure.
        /// </summary>
        private bool _isMeasuring;

        /// <summary>
        /// Represents the measure
        /// </summary>
        private Measure _measure;

        /// <summary>
        /// Represents the measure duration in seconde.
        /// </summary>
        private int _measureDurationOrigine;

        public static DosimetryConformityVallatraOpViewModel Instance { get; } = new DosimetryConformityVallatraOpViewModel();

        /// <summary>
        /// DosimetryConformityVallatraOpViewModel
        /// </summary>
        public DosimetryConformityVallatraOpViewModel()
        {
            TheoricalDoserate = 1.0;
            MeasureDuration = 60;
            MeasuresList = new ObservableCollection<Measure>();
            IsEnableBlock = true;
            ButtonStartMeasurementTitle = Resources.Strings.AppRes.start_measurement;
            SelectedIndexSource = 0;
            // Seeds the two default sources when splitting gives fewer than two pieces, for
            // example an empty string or a single source with no '#'.
            if (DosimetryInformations.SelectFirst().ListOfSources.Split('#').ToList().Count < 2)
            {
                DosimetryInformations.AddSourceInListOfSource("137Cs");
                DosimetryInformations.AddSourceInListOfSource("60Co");

                OnPropertyChanged(nameof(ListOfSource));
                SelectedIndexSource = 0;
            }
            DosimetryReference = DosimetryInformations.SelectFirst().DosimetryReference;
        }

        public string ButtonStartMeasurementTitle
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public bool IsEnableBlock
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public int MeasureDuration
        {
            get => GetValue<int>();
            set => SetValue(value);
        }

        /// <summary>
        /// A stored 0 reads back as 1.0, so a zero theoretical rate is never exposed.
        /// </summary>
        public double TheoricalDoserate
        {
            get => GetValue<double>() != 0 ? GetValue<double>() : 1.0;
            set => SetValue(value);
        }

        public ObservableCollection<Measure> MeasuresList
        {
            get => GetValue<ObservableCollection<Measure>>();
            set
            {
                SetValue(value);
                // Assigning a new list also passes the same collection reference to the autotest
                // view model. Later Add calls on it therefore appear in both view models without
                // going through this setter.
                AutotestConformityVallatraOpViewModel.Instance.MeasuresList = MeasuresList;
            }
        }


        /// <summary>
        /// Clear the dosimetryTestView datas
        /// </summary>
        /// <returns></returns>
        public async Task ClearDatas()
        {
            if (_isMeasuring)
                StopMesure();

            // To wait the dose rate is stop.
            await Task.Delay(1500);

            MeasuresList = new ObservableCollection<Measure>();
        }

        public double SoundButtonOpacity
        {
            get
            {
                if (!IsSoundOn)
                    return 0.5;

                return 1;
            }
        }

        public bool IsEnableSoundButton => IsSoundOn;

        public string SoundButtonImageSource
        {
            get
            {
                if (!IsSoundOn)
                    return "sound_off.png";
                else
                    return "sound_on.png";
            }
        }

        /// <summary>
        /// This is a plain field, so changing it raises no notification until UpdateSoundButton is
        /// called.
        /// </summary>
        public bool IsSoundOn;

        public void UpdateSoundButton()
        {
            OnPropertyChanged(nameof(SoundButtonOpacity));
            OnPropertyChanged(nameof(IsEnableSoundButton));
            OnPropertyChanged(nameof(SoundButtonImageSource));
        }

        public void StartMesure()
        {
            _isMeasuring = true;
            _stopMesure = false;
            IsEnableBlock = false;
            // Saves the chosen duration because UpdateTimer overwrites MeasureDuration with the
            // countdown. EndMeasure restores it from here.
            _measureDurationOrigine = MeasureDuration;
            // The measure number is one past the current count, so the first measure in an empty
            // list is numbered 1.
            _measure = new Measure(System.DateTime.Now.ToString("HH:mm:ss"), MeasureDuration, TheoricalDoserate, MeasuresList.Count + 1);
            // ListOfSource is rebuilt on each read, and SelectedIndexSource must fall inside it or
            // the indexing throws.
            _measure.Source = ListOfSource[SelectedIndexSource];
            _measure.StartMeasureConformity();
        }

        public void StopMesure()
        {
            _isMeasuring = false;
            _stopMesure = true;
            // Requires a measure started by StartMesure and not yet cleared by EndMeasure.
            _measure.StopMeasure();
            IsEnableBlock = true;
        }

        public void EndMeasure()
        {
            // Sound plays only when the measurement ran out on its own rather than through
            // StopMesure.
            if (!_stopMesure)
            {
                IsSoundOn = true;
                UpdateSoundButton();
                ListenAudio.PlaySound();
            }
            IsEnableBlock = true;
            MeasureDuration = _measureDurationOrigine;
            // Measures with a zero or negative duration are not recorded.
            if (_measure.Duration > 0)
                MeasuresList.Add(_measure);
            DosimetryConformityVallatraOpView.Instance.MeasureFinished();
            _measure = null;
            _isMeasuring = false;
        }

        public void UpdateTimer(int chrono)
        {
            MeasureDuration = chrono;
        }

        public string NewSource
        {
            get => GetValue<string>();
            set => SetValue(value);
        }


        public List<string> ListOfSource
        {
            get
            {
                // Blank pieces, such as the one left by a trailing '#', are dropped. Reversing
                // puts the last stored entry at index 0, so "137Cs#60Co#" yields ["60Co",
                // "137Cs"].
                var source = DosimetryInformations.SelectFirst().ListOfSources.Split('#').Where(source => !string.IsNullOrEmpty(source) && !string.IsNullOrWhiteSpace(source)).ToList();
                source.Reverse();
                return source;
            }
        }

        public void AddNewSource()
        {
            // IsNullOrWhiteSpace also covers null and empty text, so names that are only blanks
            // are ignored.
            if (!string.IsNullOrEmpty(NewSource) && !string.IsNullOrWhiteSpace(NewSource))
            {
                DosimetryInformations.AddSourceInListOfSource(NewSource);
                OnPropertyChanged(nameof(ListOfSource));
                NewSource = "";
                SelectedIndexSource = 0;
            }
        }

        public int SelectedIndexSource
        {
            get => GetValue<int>();
            set => SetValue(value);
        }

        public string DosimetryReference
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public void ChangeDosimetryReference()
        {
            // Persists the current reference text. The property setter does not save it, so edits
            // stay in memory until this method runs.
            DosimetryInformations.UpdateDosimetryReference(DosimetryReference);
        }

    }
}
