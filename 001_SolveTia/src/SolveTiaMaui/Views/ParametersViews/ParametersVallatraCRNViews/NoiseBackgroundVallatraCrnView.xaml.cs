/*
 * Code-behind that binds to the NoiseBackgroundVallatraCrnViewModel singleton, sends the
 * background noise request on button click, and caps the multiple-noise numeric entry at 10.
 */
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraCrnViewModels;
using Syncfusion.Maui.Inputs;

namespace SolveTia.Views.ParametersViews.ParametersVallatraCRNViews;





public partial class NoiseBackgroundVallatraCrnView : ContentView
{
	public NoiseBackgroundVallatraCrnView()
	{
		InitializeComponent();
		BindingContext = NoiseBackgroundVallatraCrnViewModel.Instance;

	}
	
	private void ButtonSendNoiseBackground_Clicked(object sender, EventArgs e)
	{
		NoiseBackgroundVallatraCrnViewModel.Instance.SendMultipleBackgroundNoise();
	}

	private void SfNumericEntry_OnValueChanged(object sender, NumericEntryValueChangedEventArgs e)
	{
		// A new value above 10 is written back as 10, so 14 becomes 10; 10, lower values and null
		// stay as entered.
		if (e.NewValue > 10)
		{
			MultipleNoiseBackgroundEntry.Value=10;
		}
	}
}
