/*
 * Shows a diagnostic sub-view chosen by the detected sensor type and sizes the main layout from
 * the page width. The constructor calls LoadViewsAppearing, which runs AdaptDesign and then
 * toggles InformationView and TestView. For sensors that are not Vallatra Box, Vallatra Crn or
 * RadNextGen, it also has the shared information view model fill its text. Instance hands out one
 * shared view, created when the type initializes, and ResetView clears it so the next Instance
 * read builds a new view and repeats the checks.
 */
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Core.Primitives;
using System.Runtime.ConstrainedExecution;
using Syncfusion.Maui.Core.Hosting;
using Syncfusion.Maui.Cards;
using SolveTia.Utils.Helpers;
using Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;

namespace SolveTia.Views.DiagnosticSensorViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DiagnosticSensorPageMainView : ScrollView
{
    private static DiagnosticSensorPageMainView _instance = new DiagnosticSensorPageMainView();
    public DiagnosticSensorPageMainView()
    {
        InitializeComponent();
        LoadViewsAppearing();
    }
    public void AdaptDesign(double width, double height)
    {
        // Only widths strictly above 1900 get the shorter layout: 1920 gives 1000, while 1900
        // gives 2000.
        if (width > 1900)
            MainLayout.HeightRequest = 1000;
        else
            MainLayout.HeightRequest = 2000;
    }

    /// <summary>
    /// Because this is async void, the constructor does not wait for the text load to finish.
    /// </summary>
    public async void LoadViewsAppearing()
    {
        AdaptDesign(Application.Current.MainPage.Width, Application.Current.MainPage.Height);
        if (SensorsChecker.IsVallatraBox() || SensorsChecker.IsVallatraCrn())
        {
            InformationView.IsVisible = false;
            TestView.IsVisible = true;
        }
        else if (SensorsChecker.IsRadNextGen())
        {
            InformationView.IsVisible = false;
            TestView.IsVisible = false;
        }
        else
        {
            InformationView.IsVisible = true;
            TestView.IsVisible = false;
            await ViewModels.DiagnosticSensorViewModels.InformationOldViewModel.Instance.SetInformationsText();
        }
    }

    public static DiagnosticSensorPageMainView Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DiagnosticSensorPageMainView();
            }
            return _instance;
        }
    }

    internal static void ResetView()
    {
        _instance = null;
    }
}
