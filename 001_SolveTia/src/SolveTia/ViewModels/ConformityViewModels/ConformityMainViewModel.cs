/*
 * Resets conformity data for whichever sensor kind SensorsChecker reports. For the Op sensor, the
 * autotest and spectrometry view models are cleared and the dosimetry clear is awaited. Otherwise
 * the lights autotest view model is told to show its sensor checkbox.
 */
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels;
using SolveTia.ViewModels.CalibrationViewModels;

namespace SolveTia.ViewModels.ConformityViewModels;

public class ConformityMainViewModel:BaseViewModel
{
    /// <summary>
    /// This is re-evaluated on every read, so it follows RDetectModel.Instance as it becomes set or
    /// null.
    /// </summary>
    public bool IsVisibleCountRateView => RDetectModel.Instance != null;
    internal void SetViewsVisibility()
    {
    }
    public async Task UpdateDatas()
    {
        if (SensorsChecker.IsVallatraOp())
        {

            AutotestConformityVallatraOpViewModel.Instance.ClearData();
            SpectrometryViewModel.Instance.ClearData();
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
