/*
 * Runs a dosimetry measurement for the conformity check, keeps the list of finished measures, and
 * manages the list of radioactive sources and the dosimetry reference held in
 * DosimetryInformations. StartMesure builds a Measure from the duration, theoretical dose rate and
 * selected source. While the measure runs, UpdateTimer overwrites MeasureDuration with the
 * countdown. EndMeasure restores the original duration, keeps the measure if its Duration is
 * positive, and notifies the view. StopMesure marks the run as stopped so EndMeasure skips the end
 * sound. MeasuresList is shared by reference with AutotestConformityVallatraBoxViewModel.Instance.
 */
using SolveTia.Appli;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Resources.Strings;
using SolveTia.Views.ConformityViews.ConformityVallatraBoxViews;
using System.Collections.ObjectModel;
using SolveTia.Audio;

namespace SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels
{
    public class DosimetryConformityVallatraBoxViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by StopMesure and cleared by StartMesure, so EndMeasure can tell a manual stop from
        /// a run that reached its end.
        /// </summary>
        bool _stopMesure;
        bool _isMeasuring;
        Measure _measure;
        /// <summary>
        /// Holds the duration entered before the countdown starts, because UpdateTimer overwrites
        /// MeasureDuration during the run.
        /// </summary>
        int _measureDurationOrigine;

        #region Constructors

        public DosimetryConformityVallatraBoxViewModel()
        {
            TheoricalDoserate = 1.0;
            MeasureDuration = 60;
            MeasuresList = new ObservableCollection<Measure>();
            IsEnableBlock = true;
            ButtonStartMeasurementTitle = AppRes.start_measurement;
            SelectedIndexSource = 0;
            // Splitting an empty stored string gives one empty entry, so an empty store counts as
            // fewer than 2 sources and gets the two defaults.
            if (DosimetryInformations.SelectFirst().ListOfSources.Split('#').ToList().Count < 2)
            {
                DosimetryInformations.AddSourceInListOfSource("137Cs");
                DosimetryInformations.AddSourceInListOfSource("60Co");
                this.OnPropertyChanged(nameof(ListOfSource));
                SelectedIndexSource = 0;
            }
            DosimetryReference = DosimetryInformations.SelectFirst().DosimetryReference;
        }

        #endregion

        #region Fields

        public string ButtonStartMeasurementTitle
        {
            get => GetValue<string>(nameof(ButtonStartMeasurementTitle));
            set => SetValue(value, nameof(ButtonStartMeasurementTitle));
        }

        public bool IsEnableBlock
        {
            get => GetValue<bool>(nameof(IsEnableBlock));
            set => SetValue(value, nameof(IsEnableBlock));
        }

        public int MeasureDuration
        {
            get => GetValue<int>(nameof(MeasureDuration));
            set => SetValue(value, nameof(MeasureDuration));
        }

        public double TheoricalDoserate
        {
            // A stored 0 reads back as 1. For example, setting 0 and then reading gives 1.0, which
            // is the value StartMesure passes to Measure.
            get => GetValue<double>(nameof(TheoricalDoserate)) == 0 ? 1 : GetValue<double>(nameof(TheoricalDoserate));
            set => SetValue(value, nameof(TheoricalDoserate));
        }

        public ObservableCollection<Measure> MeasuresList
        {
            get => GetValue<ObservableCollection<Measure>>(nameof(MeasuresList));
            set
            {
                SetValue(value, nameof(MeasuresList));
                // Hands the same collection reference to the autotest view model, so measures
                // added later through Add appear there too.
                AutotestConformityVallatraBoxViewModel.Instance.MeasuresList = MeasuresList;
            }

        }

        /// <summary>
        /// Replacing the list goes through the setter, so the autotest view model also gets the new
        /// empty list.
        /// </summary>
        public Task ClearDatas()
        {
            // StopMesure dereferences _measure, so it is only called while a measure is running.
            if (_isMeasuring) StopMesure();
            MeasuresList = new ObservableCollection<Measure>();
            return Task.CompletedTask;
        }

        public bool IsSoundOn
        {
            get => GetValue<bool>(nameof(IsSoundOn));
            set => SetValue(value, nameof(IsSoundOn));
        }

        public double SoundButtonOpacity
        {
            get
            {
                return IsSoundOn ? 1 : 0.5;
            }
        }

        public bool IsEnableSoundButton
        {
            get
            {
                return IsSoundOn;
            }
        }

        public string SoundButtonImageSource
        {
            get
            {
                return IsSoundOn ? "sound_on.png" : "sound_off.png";
            }
        }

        public void UpdateSoundButton()
        {
            this.OnPropertyChanged(nameof(this.SoundButtonOpacity));
            this.OnPropertyChanged(nameof(this.IsEnableSoundButton));
            this.OnPropertyChanged(nameof(this.SoundButtonImageSource));
        }


        public void StartMesure()
        {
            _isMeasuring = true;
            _stopMesure = false;
            IsEnableBlock = false;
            _measureDurationOrigine = MeasureDuration;
            // The measure number is the current count plus one. For example, with 2 kept measures
            // the new one is number 3.
            _measure = new Measure(DateTime.Now.ToString("HH:mm:ss"), MeasureDuration, TheoricalDoserate, MeasuresList.Count + 1);
            // The list must not be empty and SelectedIndexSource must be within range, or indexing
            // throws.
            _measure.Source = ListOfSource[SelectedIndexSource];
            _measure.StartMeasureConformity();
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
            // The sound plays only when the run was not stopped by StopMesure.
            if (!_stopMesure)
            {
                IsSoundOn = true;
                UpdateSoundButton();
                ListenAudio.PlaySound();
            }
            IsEnableBlock = true;
            MeasureDuration = _measureDurationOrigine;
            // A measure whose Duration is 0 or less is dropped instead of being added to the list.
            if (_measure.Duration > 0) MeasuresList.Add(_measure);
            DosimetryConformityVallatraBoxView.Instance.MeasureFinished();
            // Clearing _measure means StopMesure must not be called again until StartMesure
            // creates a new measure.
            _measure = null;
            _isMeasuring = false;
        }

        public void UpdateTimer(int chrono)
        {
            MeasureDuration = chrono;
        }

        public string NewSource
        {
            get => GetValue<string>(nameof(NewSource));
            set => SetValue(value, nameof(NewSource));
        }

        public List<string> ListOfSource
        {
            get
            {
                // The list is rebuilt from storage on every read. Blank entries between '#'
                // separators are dropped, and the order is reversed so index 0 is the last stored
                // entry.
                var list = DosimetryInformations.SelectFirst().ListOfSources.Split('#').Where(source =>
                {
                    return !string.IsNullOrEmpty(source) && !string.IsNullOrWhiteSpace(source);
                }).ToList();
                list.Reverse();
                return list;
            }

        }

        public int SelectedIndexSource
        {
            get => GetValue<int>(nameof(SelectedIndexSource));
            set => SetValue(value, nameof(SelectedIndexSource));
        }

        public void AddNewSource()
        {
            // The whitespace check already rejects null and empty input, so blank names never
            // reach storage.
            if (!string.IsNullOrEmpty(NewSource) && !string.IsNullOrWhiteSpace(NewSource))
            {
                DosimetryInformations.AddSourceInListOfSource(NewSource);
                this.OnPropertyChanged(nameof(ListOfSource));
                NewSource = "";
                // Selects the entry at index 0, which is the last entry in the stored source
                // string.
                SelectedIndexSource = 0;
            }

        }

        public string DosimetryReference
        {
            get => GetValue<string>(nameof(DosimetryReference));
            set => SetValue(value, nameof(DosimetryReference));
        }

        public void ChangeDosimetryReference()
        {
            // Writes whatever text is currently bound to DosimetryReference, including an empty
            // value.
            DosimetryInformations.UpdateDosimetryReference(DosimetryReference);
        }

        /// <summary>
        /// The constructor reads DosimetryInformations and may add the default sources, so creating
        /// this instance touches storage.
        /// </summary>
        public static DosimetryConformityVallatraBoxViewModel Instance { get; } = new DosimetryConformityVallatraBoxViewModel();
        #endregion
    }
}
