/*
 * Scrolling view whose main layout height follows the main page width: 1000 when wider than 1900,
 * otherwise 2000.
 */
namespace SolveTia.Views.ConformityViews.ConformityVallatraBoxViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ConformityVallatraBoxMainView : ScrollView
{

    public static ConformityVallatraBoxMainView Instance { get; } = new();


    public ConformityVallatraBoxMainView()
    {
        InitializeComponent();

        // The main page must already exist here; the shared Instance runs this constructor when
        // the type is first used.
        AdaptDesign(Application.Current!.MainPage!.Width);
        
    }    

    public void AdaptDesign(double width)
    {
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
