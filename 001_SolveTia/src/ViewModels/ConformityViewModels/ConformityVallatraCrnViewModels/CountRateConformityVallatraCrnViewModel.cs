/*
 * Runs one timed count-rate measure at a time and collects the finished ones in a collection
 * shared with AutotestConformityVallatraCrnViewModel, whose MeasuresList is reassigned each time
 * this one is set. StartMesure snapshots the duration and starts a Measure numbered from the list
 * size and tied to the selected source. UpdateTimer overwrites the duration during a run, and
 * StopMesure interrupts it. EndMeasure restores the snapshot, keeps the measure only if its
 * Duration is positive, and plays a sound only when the run was not stopped.
 */
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Views.ConformityViews.ConformityVallatraCrnViews;
using SolveTia.Audio;
using System.Collections.ObjectModel;
using SolveTia.Appli;

namespace SolveTia.ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels
{
    public class CountRateConformityVallatraCrnViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by StopMesure and cleared by StartMesure; EndMeasure plays the end sound only while
        /// it is false, so a manual stop ends silently.
        /// </summary>
        bool _stopMesure = false;
        bool _isMeasuring = false;
        Measure _measure;
        /// <summary>
        /// The duration chosen at start, kept because UpdateTimer overwrites MeasureDuration;
        /// EndMeasure restores it, so the next run starts from, say, 60 again.
        /// </summary>
        int _measureDurationOrigine;

        //CONSTRUCTOR
        public CountRateConformityVallatraCrnViewModel()
        {
            TheoricalCountRate = 1;
            MeasureDuration = 60;
            MeasuresList = new ObservableCollection<Measure>();
            IsEnableBlock = true;
            ButtonStartMeasurementTitle = SolveTia.Resources.Strings.AppRes.start_measurement;
            SelectedIndexSource = 0;
            DosimetryReference = SolveTia.Appli.DosimetryInformations.SelectFirst().DosimetryReference;
        }


        //PROPERTIES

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

        public double TheoricalCountRate
        {
            // A stored 0 reads as 1, so a Measure is never created with a zero expected rate.
            get => GetValue<double>() == 0 ? 1 : GetValue<double>();
            set => SetValue(value);
        }

        public ObservableCollection<Measure> MeasuresList
        {
            get => GetValue<ObservableCollection<Measure>>();
            set
            {
                SetValue(value);
                // The same collection object is handed to the autotest view model, so measures
                // added here appear there, and clears there empty this list.
                AutotestConformityVallatraCrnViewModel.Instance.MeasuresList = MeasuresList;
            }
        }

        //METHODS

        public Task ClearDatas()
        {
            // A running measure is stopped first; the new empty collection then replaces the list
            // in both view models through the setter.
            if (_isMeasuring)
            {
                StopMesure();
            }

            MeasuresList = new ObservableCollection<Measure>();
            return Task.CompletedTask;
        }

        public bool IsSoundOn
        {
            get => GetValue<bool>();
            set => SetValue(value);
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

        public void StartMesure()
        {
            _isMeasuring = true;
            _stopMesure = false;
            IsEnableBlock = false;
            _measureDurationOrigine = MeasureDuration;
            // Measure numbers follow the list size: with two kept measures the new one is number
            // 3. SelectedIndexSource must lie inside ListOfSource, or the indexer throws
            // ArgumentOutOfRangeException.
            _measure = new Measure(DateTime.Now.ToString("HH:mm:ss"), MeasureDuration, TheoricalCountRate, MeasuresList.Count + 1);
            _measure.Source = ListOfSource[SelectedIndexSource];
            _measure.StartMeasureVallatraCrnCountRateViewConformity();
        }

        public void StopMesure()
        {
            _isMeasuring = false;
            _stopMesure = true;
            _measure.StopMeasure();
            IsEnableBlock = true;
        }

        public async Task EndMeasure()
        {
            if (!_stopMesure)
            {
                IsSoundOn = true;
                UpdateSoundButton();
                ListenAudio.PlaySound();
            }

            IsEnableBlock = true;

            MeasureDuration = _measureDurationOrigine;

            // A measure whose Duration is 0 or less is discarded and does not use up a number,
            // since numbering follows the list count.
            if (_measure.Duration > 0)
            {
                MeasuresList.Add(_measure);
            }

            CountRateConformityVallatraCrnView.Instance.MeasureFinished();
            _measure = null;
            _isMeasuring = false;
        }

        public void UpdateTimer(int chrono)
        {
            MeasureDuration = chrono;
        }

        //COMBO BOX

        public string NewSource
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public List<string> ListOfSource
        {
            get
            {
                // Read from DosimetryInformations on every access: the '#'-separated string is
                // split, blank entries are dropped and the order is reversed, so "a#b##c" gives c,
                // b, a. Each read returns a new list.
                var list = DosimetryInformations.SelectFirst().ListOfSources.Split('#').Where(source => !string.IsNullOrEmpty(source) && !string.IsNullOrWhiteSpace(source)).ToList();
                list.Reverse();
                return list;
            }
        }

        public void AddNewSource()
        {
            if (!string.IsNullOrEmpty(NewSource) && !string.IsNullOrWhiteSpace(NewSource))
            {
                DosimetryInformations.AddSourceInListOfSource(NewSource);
                OnPropertyChanged(nameof(ListOfSource));
                NewSource = "";
                // Index 0 selects the first entry of the reversed list.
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
            DosimetryInformations.UpdateDosimetryReference(DosimetryReference);
        }

        //SINGLETON

        public static CountRateConformityVallatraCrnViewModel Instance { get; } = new CountRateConformityVallatraCrnViewModel();
    }
}
