using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using MathNet.Numerics.LinearAlgebra.Double;
using SolveTia.Audio;
using Syncfusion.Maui.Core;
using SolveTia.Resources.Strings;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra.Factorization;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels;
using SolveTia.Views.ConformityViews.ConformityVallatraBoxViews.ConformityVallatraBoxComponents;

namespace SolveTia.Views.ConformityViews.ConformityVallatraBoxViews;


public partial class DosimetryConformityVallatraBoxView : ContentView
{
    public static readonly DosimetryConformityVallatraBoxView Instance = new DosimetryConformityVallatraBoxView();

    private Button StartStopButton;
    
    public DosimetryConformityVallatraBoxView()
    {
        InitializeComponent();
        // Every instance of this view binds to the same view model singleton, so they all share
        // one measure state.
        this.BindingContext = DosimetryConformityVallatraBoxViewModel.Instance;
    }
    
    
    /// <summary>
    /// Stop audio sound
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void SoundButton_Clicked(object sender, EventArgs e)
    {
        ListenAudio.StopSound();
    }
    /// <summary>
    /// Change reference to detect modification
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ReferenceDosimetrique_TextChanged(object sender,TextChangedEventArgs e)
    {
        // This runs on every text change, including each keystroke.
        DosimetryConformityVallatraBoxViewModel.Instance.ChangeDosimetryReference();
    }

    /// <summary>
    /// Re Activate the button when the measure is finished
    /// </summary>
    public void MeasureFinished()
    {
        // This puts back the start caption, so the next click in StartStopMeasure starts a new
        // measure instead of stopping.
        DosimetryConformityVallatraBoxViewModel.Instance.ButtonStartMeasurementTitle = AppRes.start_measurement;
    }
    /// <summary>
    /// Start and Stop Measure
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void StartStopMeasure(object sender, EventArgs e)
    {
        // A zero duration makes the click do nothing: no measure starts and the caption stays as
        // it is.
        if (DosimetryConformityVallatraBoxViewModel.Instance.MeasureDuration != 0)
        {
            StartStopButton = (Button)sender;
            // The running state is read from the button's own caption, so any text other than the
            // start caption counts as running and the click stops the measure.
            if (StartStopButton.Text == AppRes.start_measurement)
            {
                DosimetryConformityVallatraBoxViewModel.Instance.ButtonStartMeasurementTitle = AppRes.stop_measurement;
                DosimetryConformityVallatraBoxViewModel.Instance.StartMesure();
            }
            else
            {
                DosimetryConformityVallatraBoxViewModel.Instance.ButtonStartMeasurementTitle = AppRes.start_measurement;
                DosimetryConformityVallatraBoxViewModel.Instance.StopMesure();
            }
        }
    }

    /// <summary>
    /// Allow to add a new element in the list with validation button (enter)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void InputView_Completed(object sender, EventArgs e)
    {
        AddElement(sender,e);
    }

    /// <summary>
    /// Allow to add a new element in the list by button
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void AddElement(object sender,EventArgs e)
    {
        DosimetryConformityVallatraBoxViewModel.Instance.AddNewSource();
    }
    
}
