using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels;

namespace SolveTia.ViewModels.ConformityViewModels;

public class ConformityMainViewModel:BaseViewModel
{
    public bool IsVisibleCountRateView => RDetectModel.Instance != null;
    internal void SetViewsVisibility()
    {
    }
    public async Task UpdateDatas()
    {
        if (SensorsChecker.IsVallatraOp())
        {

            AutotestConformityVallatraOpViewModel.Instance.ClearData();
            SpectrometryConformityVallatraOpViewModel.Instance.ClearData();
            await DosimetryConformityVallatraOpViewModel.Instance.ClearDatas();
        }
         if(!SensorsChecker.IsVallatraOp())
         {
             AutotestConformityVallatraLightsViewModel.Instance.ShowCheckboxForSensor();
         }
    }
    public static ConformityMainViewModel Instance { get; } = new();
    public ConformityMainViewModel() { }
}
