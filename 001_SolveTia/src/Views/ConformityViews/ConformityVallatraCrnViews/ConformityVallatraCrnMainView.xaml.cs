/*
 * A scrollable view, with one shared static instance, that sets its main layout's requested height
 * from the app's main page width when built.
 */
using Microsoft.Maui.Controls;

namespace SolveTia.Views.ConformityViews.ConformityVallatraCrnViews;

public partial class ConformityVallatraCrnMainView : ScrollView
{
    public static ConformityVallatraCrnMainView Instance { get; } = new ConformityVallatraCrnMainView();

    public ConformityVallatraCrnMainView()
    { 
        InitializeComponent();
        AdaptDesign(Application.Current.MainPage.Width);

    }

    public void AdaptDesign(double width)
    {
        // Widths above 1900 get height 1000; any other width, including exactly 1900, gets 2000.
        if (width > 1900)
        {
            MainLayout.HeightRequest = 1000;
        }
        else
        {
            MainLayout.HeightRequest = 2000;
        }
    }
}
