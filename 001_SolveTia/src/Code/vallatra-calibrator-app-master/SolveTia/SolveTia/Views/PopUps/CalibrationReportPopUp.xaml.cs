/*
 * A popup bound to the shared DatasViewModel, whose click handlers forward export requests to it,
 * passing false for Excel and true for PDF.
 */
using SolveTia.Components.Buttons;
using SolveTia.Components.Labels;
using SolveTia.ViewModels.CalibrationViewModels;
using System;
using Syncfusion.Maui.Popup;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using SolveTia.Components.ListViews;


namespace SolveTia.Views.PopUps;

public partial class CalibrationReportPopUp : SfPopup
{
    /// <summary>
    /// Created once, on first use of the class; the public constructor can still build more popups,
    /// all bound to the same view model.
    /// </summary>
    public static CalibrationReportPopUp Instance { get; } = new CalibrationReportPopUp();
    public CalibrationReportPopUp()
    {
        InitializeComponent();
        BindingContext = DatasViewModel.Instance;
        // Runs on every construction, after the binding context is set.
        DatasViewModel.Instance.SetExportButtonsVisibility();
    }

    private async void ExportCalibrationExcel_Clicked(object sender, EventArgs e)
    {
        // The handler is async void because event handlers must return void.
        await DatasViewModel.Instance.ExportCalibration_ClickedAsync(false);
    }

    private async void ExportCalibrationPDF_Clicked(object sender, EventArgs e)
    {
        await DatasViewModel.Instance.ExportCalibration_ClickedAsync(true);
    }
}
