using SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels;
using Syncfusion.Maui.Popup;

namespace SolveTia.Views.ConformityViews.ConformityRadNextGenViews.ConformityRadNextGenPopups;

/// <summary>
/// Popup d'édition du rapport de conformité du RadConnect : mesures, commentaires, attribution du numéro de série
/// </summary>
public partial class ConformityRadNextGenReportPopUp : SfPopup
{
    public ConformityRadNextGenReportPopUp()
    {
        InitializeComponent();
        BindingContext = AutotestConformityRadNextGenViewModel.Instance;
    }

    private void AssignSerialNumberButton_Clicked(object sender, EventArgs e)
    {
        // Avec des mesures, la liste doit d'abord être validée ; le RadConnect GP n'a pas de mesures
        var viewModel = AutotestConformityRadNextGenViewModel.Instance;
        viewModel.LabelErrorSelected = viewModel.IsVisibleMeasuresList && !viewModel.IsEnabledAffectSerialNumber;
        if (viewModel.LabelErrorSelected)
        {
            return;
        }
        viewModel.AddSerialNumberButtonClicked();
    }

    private void CloseButton_OnClicked(object sender, EventArgs e)
    {
        Dismiss();
    }
}
