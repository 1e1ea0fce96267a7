/*
 * XAML content view for dosimetry conformity that hands its user events to the shared view model,
 * which it also uses as its binding context. Text changes, entry completion and the sound button
 * go straight to view model or audio calls. The start/stop handler chooses its action from the
 * button's caption, and MeasureFinished sets the view model title back to the start caption.
 */
using SolveTia.Components.Buttons;
using SolveTia.Components.Cards;
using SolveTia.Components.Entries;
using SolveTia.Components.Labels;
using SolveTia.Resources.Strings;
using SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels;
using SolveTia.Views.ConformityViews.ConformityRadNextGenViews.ConformityRadNextGenComponents;
using SolveTia.Audio;

namespace SolveTia.Views.ConformityViews.ConformityRadNextGenViews;

public partial class DosimetryConformityRadNextGenView : ContentView
{
    
    /// <summary>
    /// The shared instance is built when the type initializes, and every instance binds to the same
    /// view model singleton.
    /// </summary>
    public static DosimetryConformityRadNextGenView Instance { get; } = new ();
    private Button StartStopButton;

    public DosimetryConformityRadNextGenView()
    {
        InitializeComponent();
        BindingContext = DosimetryConformityRadNextGenViewModel.Instance;
    }

    private void SoundButton_Clicked(object sender, EventArgs e)
    {
        ListenAudio.StopSound();
    }
    
    private void ReferenceDosimetrique_TextChanged(object sender, TextChangedEventArgs e)
    {
        DosimetryConformityRadNextGenViewModel.Instance.ChangeDosimetryReference();
    }

    public void MeasureFinished()
    {
        DosimetryConformityRadNextGenViewModel.Instance.ButtonStartMeasurementTitle = AppRes.start_measurement;
    }

    private void StartStopMeasure(object sender, EventArgs e)
    {
        // With a zero duration a click is ignored and neither title nor measurement changes.
        if (DosimetryConformityRadNextGenViewModel.Instance.MeasureDuration != 0)
        {
            StartStopButton = (Button)sender;
            // The state comes from the clicked button's caption: the start caption starts
            // measuring, and any other text stops it.
            if (StartStopButton.Text == AppRes.start_measurement)
            {
                DosimetryConformityRadNextGenViewModel.Instance.ButtonStartMeasurementTitle = AppRes.stop_measurement;
                DosimetryConformityRadNextGenViewModel.Instance.StartMesure();
            }
            else
            {
                DosimetryConformityRadNextGenViewModel.Instance.ButtonStartMeasurementTitle = AppRes.start_measurement;
                DosimetryConformityRadNextGenViewModel.Instance.StopMesure();
            }
        }
    }
    
    /// <summary>
    /// Completing the entry adds a source just as AddElement does.
    /// </summary>
    private void InputView_Completed(object sender, EventArgs e)
    {
        AddElement(sender, e);
    }
    
    private void AddElement(object sender, EventArgs e)
    {
        DosimetryConformityRadNextGenViewModel.Instance.AddNewSource();
    }
    
}
