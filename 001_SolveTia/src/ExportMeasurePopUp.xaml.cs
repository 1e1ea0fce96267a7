using System;
using Microsoft.Maui.Controls;
using SolveTia.ViewModels.CalibrationViewModels;
using Syncfusion.Maui.Popup;

namespace SolveTia.Views.PopUps;

/// <summary>
/// The ExportMeasurePopUp class represents a popup interface for exporting measures.
/// It lists the available measures and exports the selected ones to an Excel file.
/// </summary>
public partial class ExportMeasurePopUp : SfPopup
{
    #region instances
    /// <summary>
    /// Static instance of the ExportMeasurePopUp class.
    /// </summary>
    public static ExportMeasurePopUp Instance { get; } = new();
    #endregion

    #region constructor
    /// <summary>
    /// Initializes a new instance of the ExportMeasurePopUp class.
    /// </summary>
    public ExportMeasurePopUp()
    {
        InitializeComponent();
        // Binds to the shared singleton rather than a new view model, so the items the popup
        // displays and selects are the same state the export call below reads.
        BindingContext = DosimetryViewModel.Instance;
    }
    #endregion

    #region event handlers

    /// <summary>
    /// Handles the click event of the Excel export button.
    /// </summary>
    /// <param name="sender">The sender object.</param>
    /// <param name="e">The event arguments.</param>
    private async void ExportButtonExcel_Clicked(object sender, EventArgs e)
    {
        // Awaiting keeps the UI thread responsive while the export runs; the click handler returns
        // at the first incomplete await.
        await DosimetryViewModel.Instance.ExportMeasureButtonClickedAsync();
    } 
    #endregion
}
