/*
 * Export popup created once as a shared instance and bound to the count-rate view model singleton.
 * Its Excel button hands the export to that view model and awaits it.
 */
namespace SolveTia.Views.PopUps;

using SolveTia.ViewModels.CalibrationViewModels;
using Syncfusion.Maui.Popup;
using Microsoft.Maui.Controls;


public partial class ExportMeasurePopUpCountRateVallatraCrnCalibration : SfPopup
{
    public static ExportMeasurePopUpCountRateVallatraCrnCalibration Instance { get; } = new ExportMeasurePopUpCountRateVallatraCrnCalibration();

    public ExportMeasurePopUpCountRateVallatraCrnCalibration()
    {
       InitializeComponent();
        this.BindingContext = CountRateViewModel.Instance;
    }

    private async void ExportButtonExcel_Clicked(object sender, EventArgs e)
    {
        await  CountRateViewModel.Instance.ExportMeasureButtonClickedAsync();
    }
}
