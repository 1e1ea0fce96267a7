/*
 * Data grid whose constructor loads its XAML layout, then binds to whatever
 * DiagnosticNetworkMainViewModel.Instance holds at construction.
 */
using Microsoft.Maui.Controls.Xaml;
using SolveTia.ViewModels;
using Syncfusion.Maui.DataGrid;
namespace SolveTia.Components.Tables;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DiagnosticNetworkInformationTable : SfDataGrid
{
    public DiagnosticNetworkInformationTable()
	{
		InitializeComponent();
        this.BindingContext = DiagnosticNetworkMainViewModel.Instance;
	}
}
