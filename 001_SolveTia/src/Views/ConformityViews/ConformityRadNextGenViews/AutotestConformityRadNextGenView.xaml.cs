/*
 * Code-behind for the autotest conformity screen: one shared instance binds to the view model
 * singleton, and its handlers forward taps to disconnection, the measure popup and the checklist
 * popup. A picker change refreshes the main view's block visibility and the flyout buttons.
 */
using SolveTia.Appli;
using SolveTia.ViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels;
using SolveTia.Views.ConformityViews.ConformityRadNextGenViews;
using SolveTia.Views.ConformityViews.ConformityRadNextGenViews.ConformityRadNextGenPopups;
using System.Diagnostics.CodeAnalysis;

namespace SolveTia.Views.ConformityViews.ConformityRadNextGenViews;

public partial class AutotestConformityRadNextGenView
{
    public static AutotestConformityRadNextGenView Instance { get; } = new AutotestConformityRadNextGenView();

    public AutotestConformityRadNextGenView() 
    {
        InitializeComponent();
        // EditConformityReport calls the same view model singleton, so the popup and the bound
        // data share one state.
        BindingContext = AutotestConformityRadNextGenViewModel.Instance;
    }

    
    private async void Disconnect_Clicked(object sender, EventArgs e)
    {
        await Disconnection.Disconnect();
    }

    private void EditConformityReport(object sender, EventArgs e)
    {
        AutotestConformityRadNextGenViewModel.Instance.ShowMeasurePopup();
    }

    private void OpenCheckList(object sender, EventArgs e)
    {
        CheckListConformityRadNextGenPopUp.Instance.Show(false);
    }

    private void Picker_OnSelectedIndexChanged(object sender, EventArgs e)
    {
        // The null-conditional skips this refresh while the main view's Instance is null.
        ConformityRadNextGenMainView.Instance?.SetBlocksVisibility();
        FlyoutViewModel.Instance.SetButtonsAccordingSensor();
    }
}
