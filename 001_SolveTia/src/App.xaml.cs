/*
 * Startup builds the UI, creates the database singleton, checks the licence, then shows the single
 * main page.
 */
using SolveTia.Database;
using SolveTia.ViewModels.LicencesViewModels;

namespace SolveTia;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();

        DatabaseManager.GetInstance();
        VallatraWebDashBoardPopUpViewModel.Instance.VerifyLicenceValidity();

        MainPage = SolveTia.MainPage.GetInstance();
    }
}
