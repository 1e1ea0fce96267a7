using SolveTia.Services;
using static SolveTia.Sensors.Trames.Requests.TramesRequests;
using static SolveTia.Sensors.Trames.Responses.TramesResponses;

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
