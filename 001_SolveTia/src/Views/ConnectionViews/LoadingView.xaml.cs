/*
 * Builds the loading screen bound to the shared LoadingViewModel singleton and has it pick an
 * image from product_id.
 */
using CommunityToolkit.Maui.Extensions;
using SolveTia.ViewModels.ConnectionViewModels;

namespace SolveTia.Views.ConnectionViews;

public partial class LoadingView
{
    public LoadingView(int product_id)
    {
        BindingContext = LoadingViewModel.Instance;
        InitializeComponent();
        
        LoadingViewModel.Instance.SetImage(product_id);
    }
}
