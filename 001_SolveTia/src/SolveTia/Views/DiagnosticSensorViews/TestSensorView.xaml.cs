/*
 * Sensor test view bound to the shared TestSensorViewModel singleton; its button awaits that view
 * model's product test.
 */
using Microsoft.Maui.Controls.Xaml;
using SolveTia.ViewModels.DiagnosticSensorViewModels;

namespace SolveTia.Views.DiagnosticSensorViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TestSensorView
{
	public TestSensorView()
	{
		InitializeComponent();
        BindingContext = TestSensorViewModel.Instance;
    }

    /// <summary>
    /// Async void is needed to match the event handler signature.
    /// </summary>
    private async void SendTestSensor(object? sender, EventArgs e)
    {
        await TestSensorViewModel.Instance.TestProduct();
    }
}
