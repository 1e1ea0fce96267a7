/*
 * Drives the calibration data screen, bound to the shared DatasViewModel. It opens the calibration
 * report popup only when dosimetry measures exist, disconnects whichever sensor the session uses,
 * and reopens the Asservissement popup whenever it closes without a table.
 */
using System;
using System.ComponentModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using SolveTia.Appli;
using SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxOld;
using SolveTia.Sensors.Stick;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.Views.PopUps;

namespace SolveTia.Views.CalibrationViews;

/// <summary>
/// Class DatasView.
/// Implements the <see cref="Microsoft.Maui.Controls.ContentView" />
/// </summary>
/// <seealso cref="Microsoft.Maui.Controls.ContentView" />
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DatasView : ContentView
{
	/// <summary>
	/// Backing field for Instance, filled on first read.
	/// </summary>
	private static DatasView datasView;

	public DatasView()
	{
		InitializeComponent();
		BindingContext = DatasViewModel.Instance;
		// The Closing handler is attached each time this constructor runs.
		AsservissementTablePopup.Instance.Closing += AsservissementPopupLayoutOnClosing;
	}

	/// <summary>
	/// Gets the <see cref="DatasView"/> singleton instance that represents the visual element.
	/// </summary>
	public static DatasView Instance => datasView ?? ( datasView = new DatasView());

	private async void ExportCalibrationRapport(object sender, EventArgs e)
	{
		// With an empty measure list, an error label is shown instead of the report popup.
		if (DosimetryViewModel.Instance.ListOfMeasures.Count <= 0)
		{
			DatasViewModel.Instance.IsVisibleLabelErrorNoMeasureCalibration = true;
		}
		else
		{
			CalibrationReportPopUp.Instance.Show(false);
			DatasViewModel.Instance.IsVisibleLabelErrorNoMeasureCalibration = false;
		}
	}

	private async void DisconnectButton_Clicked(object sender, EventArgs e)
	{
		// Newer sensors and Vallatra lights share one disconnect path. Older sensors are matched
		// against their singleton models. If none match, nothing is disconnected.
		if (SensorsChecker.IsNewSensors() || SensorsChecker.IsVallatraLights())
		{
			await Disconnection.Disconnect();
		}
		else if (GlobalSession.Instance.GlobalOldSensor.Equals(VallatraBoxOldModel.Instance))
		{
			VallatraBoxOldModel.Instance.UsbVallatraBoxOld.DisconnectVallatraBox();
		}
		else if (GlobalSession.Instance.GlobalOldSensor.Equals(StickModel.Instance))
		{
			StickModel.Instance.UsbStick.DisconnectStick();
		}
	}

	private void AsservissementButton_OnClicked(object sender, EventArgs e)
	{
		AsservissementPopupViewModel.Instance.OpenPopup();
	}

	private void AsservissementPopupLayoutOnClosing(object sender, CancelEventArgs e)
	{
		// Closing the popup without an Asservissement table reopens it immediately.
		if (!AsservissementPopupViewModel.Instance.VallatraOpHasAsservissementTable)
		{
			AsservissementPopupViewModel.Instance.OpenPopup();
		}
	}
}
