/*
 * Singleton for the main calibration page; UpdateCalibrationFactor forwards to the dosimetry view
 * model's UpdateActualFactor.
 */
using SolveTia.Services;

namespace SolveTia.ViewModels.CalibrationViewModels;

public class CalibrationMainViewModel : BaseViewModel
{
    public static CalibrationMainViewModel Instance { get; } = new();

    public void Disconnect()
    {
    }

    public void UpdateCalibrationFactor()
    {
        DosimetryViewModel.Instance.UpdateActualFactor();
    }
}
