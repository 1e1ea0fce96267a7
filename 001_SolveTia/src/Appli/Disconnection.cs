/*
 * Ends the current sensor session and returns the app to the connection page. Disconnect asks
 * SensorsChecker which sensor family is active, then matches the runtime type of the session's
 * sensor object to pick one routine per model. Each routine disables the sidebar, navigates to the
 * connection page, clears the shared view-model singletons and sets the GlobalSession sensor
 * reference to null. Every routine ends by resetting the four main views through
 * ResetViewsAfterDisconnect. Most USB models are sent a disconnection frame before
 * UsbService.Disconnect is called.
 */
using SolveTia.Database;
using SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxOld;
using SolveTia.Sensors.Stick;
using SolveTia.Sensors.RadNextGen;
using SolveTia.Sensors.VallatraBox;
using SolveTia.Sensors.VallatraCRN;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Trames;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.ConformityVallatraOpPopUpViewModels;
using SolveTia.ViewModels.DiagnosticSensorViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraLightsViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraOpViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraStickViewModels;
using SolveTia.Views;
using SolveTia.Views.CalibrationViews;
using SolveTia.Views.ConformityViews;
using SolveTia.Views.DiagnosticSensorViews;
using SolveTia.Views.ParametersViews;
using SolveTia.Views.PopUps;
using SQLite;

namespace SolveTia.Appli;

public static class Disconnection
{
    /// <summary>
    /// The families are checked in order (old, new, lights), so the first check that returns true
    /// wins. If no family matches, or the model type has no case, nothing happens.
    /// </summary>
    public static async Task Disconnect()
    {
        if (SensorsChecker.IsOldSensors())
        {
            switch (GlobalSession.Instance.GlobalOldSensor)
            {
                case VallatraBoxOldModel:
                    await DisconnectVallatraBoxOld();
                    break;

                case StickModel:
                    await DisconnectStick();
                    break;
            }
        }
        else if (SensorsChecker.IsNewSensors())
        {
            switch (GlobalSession.Instance.Sensor)
            {
                case VallatraOpModel:
                    await DisconnectVallatraOp();
                    break;

                case VallatraBoxModel:
                    await DisconnectVallatraBox();
                    break;

                case VallatraCrnModel:
                    await DisconnectVallatraCrn();
                    break;

                case RadNextGenModel:
                    await DisconnectRadNextGen();
                    break;
            }
        }
        else if (SensorsChecker.IsVallatraLights())
        {
            await DisconnectVallatraLights();
        }
    }

    /// <summary>
    /// Every disconnect routine below reaches this, either directly or through its clearing helper,
    /// so the page views never keep data from the previous sensor.
    /// </summary>
    public static void ResetViewsAfterDisconnect()
    {
        DiagnosticSensorPageMainView.ResetView();
        ParameterMainView.ResetView();
        CalibrationMainView.ResetView();
        ConformityMainView.ResetView();
    }

    /// <summary>
    /// The old box model is reset before the shared data is cleared, and the session's old sensor
    /// is set to null last.
    /// </summary>
    private static async Task DisconnectVallatraBoxOld()
    {
        MainPage.GetInstance().DisableSideBar();
        FlyoutViewModel.Instance.GoConnectionPage();
        VallatraBoxOldModel.Reset();
        await ClearDataDuringDisconnectOldSensor();
        GlobalSession.Instance.GlobalOldSensor = null;
    }

    /// <summary>
    /// Unlike the old box path, the session reference is set to null before StickModel.Reset runs.
    /// </summary>
    private static async Task DisconnectStick()
    {
        MainPage.GetInstance().DisableSideBar();
        FlyoutViewModel.Instance.GoConnectionPage();
        await ClearDataDuringDisconnectOldSensor();
        GlobalSession.Instance.GlobalOldSensor = null;
        StickModel.Reset();
    }

    /// <summary>
    /// Shared clearing for both old-sensor families. Only the dosimetry clear is awaited; the other
    /// clears are synchronous.
    /// </summary>
    private static async Task ClearDataDuringDisconnectOldSensor()
    {
        await DosimetryViewModel.Instance.ClearData();
        SensorGlobalSticksViewModel.Instance.ClearData();
        DatasViewModel.Instance.ClearData();

        ResetViewsAfterDisconnect();
    }

    /// <summary>
    /// Both frames are sent before UsbService.Disconnect at the end of this method, while the link
    /// is still open. The USB timer is stopped before the view models are cleared.
    /// </summary>
    private static async Task DisconnectVallatraOp()
    {
        ExportMeasurePopUp.Instance.Dismiss();
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)TRAMES_INSTRUCTIONS_SENSOR_COMMON.STOPPER_DETECTION, null, null));
        // Leaves 500 ms between the stop-detection frame and the disconnection frame.
        await Task.Delay(500);
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)TRAMES_INSTRUCTIONS_SENSOR_COMMON.DECONEXION, null, null));
        MainPage.GetInstance().DisableSideBar();
        FlyoutViewModel.Instance.GoConnectionPage();
        GlobalSession.Instance.UsbService.TimerStop();
        await ClearDataDuringDisconnectVallatraOp();
        await CheckListConformityVallatraOpPopUpViewModel.Instance.StopTimer();
        GlobalSession.Instance.UsbService.Disconnect();
        GlobalSession.Instance.Sensor = null;
        AutotestConformityVallatraOpViewModel.Instance.SetSensorName();
        // DatasViewModel is cleared here, after the views have already been reset inside the
        // clearing helper.
        DatasViewModel.Instance.ClearData();
    }

    /// <summary>
    /// Clears the logs, conformity, parameter popup, spectrometry and information data, then the
    /// dosimetry data, and resets the views last.
    /// </summary>
    private static async Task ClearDataDuringDisconnectVallatraOp()
    {
        LogsViewModel.Instance.ClearLogs(); // Clear Logs
        AutotestConformityVallatraOpViewModel.Instance.ClearData(); // CLear data during disconnect VallatraOp (VallatraConformity - Tous les champs)
        SensorGlobalVallatraOpViewModel.Instance.ClosePopupBeforeDisconnect(); //Clear data during disconnect VallatraOp (VallatraParameters - Bouton Reset)
        DosimetryConformityVallatraOpViewModel.Instance.ClearDatas();
        SpectrometryViewModel.Instance.ClearData();
        InformationOldViewModel.Instance.ClearDatas();
        await DosimetryViewModel.Instance.ClearData();

        ResetViewsAfterDisconnect();
    }

    /// <summary>
    /// Here the USB link is closed right after the disconnection frame, before any UI change, and
    /// no export popup is dismissed.
    /// </summary>
    private static async Task DisconnectVallatraLights()
    {
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)TRAMES_INSTRUCTIONS_SENSOR_COMMON.DECONEXION, null, null));
        GlobalSession.Instance.UsbService.Disconnect();
        MainPage.GetInstance().DisableSideBar();
        FlyoutViewModel.Instance.GoConnectionPage();
        ClearDataDuringDisconnectVallatraLights();
        GlobalSession.Instance.Sensor = null;
    }

    /// <summary>
    /// Synchronous clearing for the lights sensors. It shares the InformationOldViewModel clearing
    /// with the VallatraOp path.
    /// </summary>
    private static void ClearDataDuringDisconnectVallatraLights()
    {
        AutotestConformityVallatraLightsViewModel.Instance.ClearDatas();
        SensorGlobalVallatraLightsViewModel.Instance.ClosePopupBeforeDisconnect();
        CountingMeasureConformityVallatraLightsViewModel.Instance.ClearDatas();
        InformationOldViewModel.Instance.ClearDatas();

        ResetViewsAfterDisconnect();
    }

    /// <summary>
    /// Sends the disconnection frame, then closes USB and sets the sensor to null before clearing
    /// the data and dosimetry models.
    /// </summary>
    private static async Task DisconnectVallatraBox()
    {
        ExportMeasurePopUp.Instance.Dismiss();

        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)TRAMES_INSTRUCTIONS_SENSOR_COMMON.DECONEXION, null, null));
        MainPage.GetInstance().DisableSideBar();
        FlyoutViewModel.Instance.GoConnectionPage();
        GlobalSession.Instance.UsbService.Disconnect();
        GlobalSession.Instance.Sensor = null;
        DatasViewModel.Instance.ClearData();
        await DosimetryViewModel.Instance.ClearData();

        ResetViewsAfterDisconnect();
    }

    /// <summary>
    /// Same order as the box path, but clears CountRateViewModel instead of DosimetryViewModel.
    /// </summary>
    private static async Task DisconnectVallatraCrn()
    {
        ExportMeasurePopUp.Instance.Dismiss();

        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)TRAMES_INSTRUCTIONS_SENSOR_COMMON.DECONEXION, null, null));
        MainPage.GetInstance().DisableSideBar();
        FlyoutViewModel.Instance.GoConnectionPage();
        GlobalSession.Instance.UsbService.Disconnect();
        GlobalSession.Instance.Sensor = null;
        DatasViewModel.Instance.ClearData();
        await CountRateViewModel.Instance.ClearData();

        ResetViewsAfterDisconnect();
        
    }

    /// <summary>
    /// Sends no frame before closing USB and dismisses no export popup; otherwise it follows the
    /// Crn path.
    /// </summary>
    private static async Task DisconnectRadNextGen()
    {
        MainPage.GetInstance().DisableSideBar();
        FlyoutViewModel.Instance.GoConnectionPage();
        GlobalSession.Instance.UsbService.Disconnect();
        GlobalSession.Instance.Sensor = null;
        DatasViewModel.Instance.ClearData();
        await CountRateViewModel.Instance.ClearData();

        ResetViewsAfterDisconnect();
    }
}
