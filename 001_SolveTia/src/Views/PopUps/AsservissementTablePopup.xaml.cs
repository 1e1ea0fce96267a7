/*
 * Syncfusion popup whose button handlers only forward each click to the shared
 * AsservissementPopupViewModel instance (close, send the table to the sensor, choose a file, get
 * the table), holding no state of its own.
 */
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.CalibrationViewModels;
using Syncfusion.Maui.Popup;
using System;

namespace SolveTia.Views.PopUps;

public partial class AsservissementTablePopup : SfPopup
{
	/// <summary>
	/// Created once on first use of the type, so the constructor check below runs then.
	/// </summary>
	public static AsservissementTablePopup Instance { get; } = new();
	public AsservissementTablePopup()
	{
		InitializeComponent();
        // Without this condition the binding context is left unset here.
        if (SensorsChecker.IsVallatraOp()) BindingContext = DatasViewModel.Instance;
    }

    private void CloseButton_OnClicked(object sender, EventArgs e)
    {
        AsservissementPopupViewModel.Instance.ClosePopup();
    }

    private void SendButton_OnClicked(object sender, EventArgs e)
    {
        AsservissementPopupViewModel.Instance.SendAsservissmentTableToSensor();
    }

    private void ChooseFileButton_OnClicked(object sender, EventArgs e)
    {
        AsservissementPopupViewModel.Instance.SelectAsservissementTableFile();
    }

    private void GetTable(object sender, EventArgs e)
    {
        AsservissementPopupViewModel.Instance.GetTable();
    }
}
