/*
 * Runs timed dose-rate measurements for the RadNextGen conformity check. It also keeps the source
 * list and the dosimetry reference in the stored DosimetryInformations record. StartMesure builds
 * a Measure from the current duration, theoretical rate and selected source, then starts it.
 * UpdateTimer receives the countdown, and EndMeasure stores a measure that ran and restores the
 * duration. Each assignment of MeasuresList is pushed to the autotest view model, so both share
 * one list.
 */
using System.Collections.ObjectModel;
using SolveTia.Appli;
using SolveTia.Audio;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Extensions;
using SolveTia.Resources.Strings;
using SolveTia.Sensors;
using SolveTia.Views.ConformityViews.ConformityRadNextGenViews;

namespace SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels;

class DosimetryConformityRadNextGenViewModel : BaseViewModel
{
    public static DosimetryConformityRadNextGenViewModel Instance { get; } = new();
    
    public DosimetryConformityRadNextGenViewModel()
    {
        TheoricalDoserate = 1;
        MeasureDuration = 60;

        MeasuresList = new ();

        IsEnableBlock = true;
        ButtonStartMeasurementTitle = AppRes.start_measurement;
        SelectedIndexSource = 0;
        // Seeds two default sources when the stored list splits into fewer than two parts; an
        // empty string, for example, splits into one part.
        if (DosimetryInformations.SelectFirst().ListOfSources.Split('#').ToList().Count<2)
        {
            DosimetryInformations.AddSourceInListOfSource("137Cs");
            DosimetryInformations.AddSourceInListOfSource("60Co");
            OnPropertyChanged(nameof(ListOfSource));
            SelectedIndexSource = 0;
        }
        
        DosimetryReference=DosimetryInformations.SelectFirst().DosimetryReference;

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
    
    public double TheoricalDoserate
    {
        // A stored 0 reads back as 1, so a new Measure never gets a zero rate.
        get => GetValue<double>()==0 ? 1 : GetValue<double>();
        set => SetValue(value);
    }

    public ObservableCollection<Measure> MeasuresList
    {
        get => GetValue<ObservableCollection<Measure>>();
        set
        {
            SetValue(value);
            // Keeps the autotest view model pointing at the same collection, including after
            // ClearDatas replaces it.
            AutotestConformityRadNextGenViewModel.Instance.MeasuresList = MeasuresList;
        }
    }

    /// <summary>
    /// Tells EndMeasure whether the end came through StopMesure, in which case no sound plays. For
    /// any other end, sound is switched on and played.
    /// </summary>
    private bool _stopMesure;
    private bool _isMeasuring;
    
    public Task ClearDatas()
    {
        // A running measure is stopped before its list is replaced.
        if (_isMeasuring) //Je suis dans une mesure en cours 
            StopMesure();
        
        MeasuresList=new ();
        
        return Task.CompletedTask;
    }
    
    public bool IsSoundOn
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }
    
    public double SoundButtonOpacity=> IsSoundOn ? 1 : 0.5;
    
    public bool IsEnableSoundButton=>IsSoundOn;
    public string SoundButtonImageSource=>IsSoundOn ? "sound_on.png" : "sound_off.png";
    
    public void UpdateSoundButton()
    {
        OnPropertyChanged(nameof(SoundButtonOpacity));
        OnPropertyChanged(nameof(IsEnableSoundButton));
        OnPropertyChanged(nameof(SoundButtonImageSource));
    }
    
    
    
    
    
    
    
    
    Measure _measure;
    private int _measureDurationOrigine;
    
    //Methodes
    public void StartMesure()
    {
        _isMeasuring = true;
        _stopMesure = false;
        IsEnableBlock = false;
        // Saved because UpdateTimer overwrites MeasureDuration while the measure runs; EndMeasure
        // restores it.
        _measureDurationOrigine = MeasureDuration;
        // The last argument is the 1-based measure number: with two measures listed, the new one
        // is number 3.
        _measure = new(DateTime.Now.ToString("HH:mm:ss"), MeasureDuration, TheoricalDoserate, MeasuresList.Count + 1);
        
        // Index 0 is the first entry of the reversed ListOfSource.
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
        if (!_stopMesure)
        {
            IsSoundOn = true;
            UpdateSoundButton();
            ListenAudio.PlaySound();
        }
        IsEnableBlock = true;
        MeasureDuration = _measureDurationOrigine;
        
        // Only a measure with a positive Duration is kept in the list.
        if (_measure.Duration>0)
        {
            MeasuresList.Add(_measure);
            
        }
        
        DosimetryConformityRadNextGenView.Instance.MeasureFinished();

        _measure = null;
        _isMeasuring = false;
    }

    public void UpdateTimer(int chrono)
    {
        MeasureDuration = chrono;
    }
    
    
    
    ///// ------------------ New source

    public string NewSource
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public List<string> ListOfSource
    {
        get
        {
            // Sources are stored '#'-separated. Blank entries are dropped and the order is
            // reversed, so index 0 is the last stored entry; AddNewSource resets the index to 0
            // after adding.
            var sources = DosimetryInformations.SelectFirst().ListOfSources.Split('#')
                .Where(source => !string.IsNullOrEmpty(source) && !string.IsNullOrWhiteSpace(source)).ToList();
            sources.Reverse();
            return sources;
        }
    }


    public void AddNewSource()
    {
        // Blank or whitespace names are ignored, and the entry keeps its text.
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
    
    ///// ------------------ Dosimetry Reference
    public string DosimetryReference
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    
    /// <summary>
    /// The reference reaches storage only through this call; typing alone changes just the bound
    /// property.
    /// </summary>
    public void ChangeDosimetryReference()
    {
        DosimetryInformations.UpdateDosimetryReference(DosimetryReference);
    }
}
