/*
 * Code-behind that binds the page to the view model's static Instance and forwards the send click
 * and selection changes to it, so the page itself holds no state.
 */
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraOpViewModels;

namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraOpViews;

public partial class DataRestitutionModeVallatraOpView
{
    public DataRestitutionModeVallatraOpView()
    {
        InitializeComponent();
        BindingContext = DataRestitutionModeVallatraOpViewModel.Instance;
    }

    private void SentDataRestitutionMode_Clicked(object sender, EventArgs e)
    {
        // The send action lives in the view model.
        DataRestitutionModeVallatraOpViewModel.Instance.SentDataRestitutionMode();
    }

    private void DataRestitutionModeComboBox_ValueChanged(object sender, ValueChangedEventArgs e)
    {
        DataRestitutionModeVallatraOpViewModel.Instance.VerifySelectedItem();
    }
    
    private void DataRestitutionModePicker_OnSelectedIndexChanged(object sender, EventArgs e)
    {
        // The picker and the combo box both call the same check, so either control changes the
        // selection in the same way.
        DataRestitutionModeVallatraOpViewModel.Instance.VerifySelectedItem();
    }
}
