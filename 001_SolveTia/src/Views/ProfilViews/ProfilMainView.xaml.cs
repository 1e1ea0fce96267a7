using SolveTia.ViewModels.ProfilViewModels;

namespace SolveTia.Views.ProfilViews;

public partial class ProfilMainView : ScrollView
{
    public static ProfilMainView Instance { get; } = new ProfilMainView();

    public ProfilMainView()
    {
        InitializeComponent();
        // Each card has its own view model; the page itself gets no BindingContext here.
        OperatorCard.BindingContext = UserViewModel.Instance;
        CompanyCard.BindingContext = CompanyViewModel.Instance;
    }

    // Enregistre le nom de l'opérateur dans AppSettings
    private void SaveOperatorButton_Clicked(object sender, EventArgs e)
    {
        UserViewModel.Instance.SaveOperatorName();
    }

    // Enregistre les informations de la société dans AppSettings
    private void SaveCompanyButton_Clicked(object sender, EventArgs e)
    {
        // Returns before the save message clears, since the method is async void.
        CompanyViewModel.Instance.SaveCompanyInformations();
    }
}
