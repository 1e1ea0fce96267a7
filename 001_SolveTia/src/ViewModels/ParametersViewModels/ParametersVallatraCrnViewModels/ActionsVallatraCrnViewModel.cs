/*
 * Performs reboot and reset of a Vallatra CRN sensor by sending serialized frames over USB with
 * fixed waits between them. RebootProduct follows a fixed frame sequence without reading any reply
 * and ends with a popup. ResetProduct sends a reset frame, waits one second, and lets
 * ResultOfResetProduct inspect the last stored response. On success it refreshes the CRN screens
 * through ParameterVallatraCrnMainViewModel. All popups are posted to the main thread.
 */
using System;
using MathNet.Numerics.LinearAlgebra;
using SolveTia.Appli;
using SolveTia.Components.Dialogs;
using SolveTia.Resources.Strings;
using SolveTia.Sensors;
using SolveTia.Sensors.Trames;
using SolveTia.Utils.Helpers;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraCrnViewModels;

public class ActionsVallatraCrnViewModel : BaseViewModel
{
    /// <summary>
    /// The frame order is select reboot, confirm reboot, user mode, then acknowledgement. The waits
    /// of 500, 3500 and 1000 ms add up to about 5 s. The method returns true once all sends
    /// complete; a failing send throws instead.
    /// </summary>
    public async Task<bool> RebootProduct()
    {
        //Select reboot
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(trame_id: ((byte)SENSOR_TRAME_ID.REBOOT_NOT_ACQUITTED)));
        await Task.Delay(500);

        //Confirm reboot
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(trame_id: ((byte)SENSOR_TRAME_ID.REBOOT_ACQUITTED)));
        await Task.Delay(3500);

        //Reset in user mode
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(trame_id: ((byte)SENSOR_TRAME_ID.SELECT_USER_MODE)));
        await Task.Delay(1000);

        //Acquittal
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(trame_id: ((byte)SENSOR_TRAME_ID.ACKNOWLEDGEMENT)));

        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.rebooting_title, AppRes.rebooting_content);
                                        });

        return await Task.FromResult(true);
    }


    /// <summary>
    /// Evaluated on demand from the settings; UpdateResetButtonVisibility is what tells the view to
    /// re-read it.
    /// </summary>
    public bool IsVisibleReinitializeButton => AppSettings.Select().IsInternalLicense;


    public void UpdateResetButtonVisibility()
    {
        OnPropertyChanged(nameof(IsVisibleReinitializeButton));
    }

    public async Task<bool> ResetProduct()
    {
        //Reset
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(trame_id: ((byte)SENSOR_TRAME_ID.RESET)));
        await Task.Delay(1000);

        // A failed reset skips the refresh and returns false; the popup has already been queued by
        // ResultOfResetProduct.
        if (ResultOfResetProduct().Result)
        {
            await Task.Delay(1000);
            ParameterVallatraCrnMainViewModel.Instance.UpdateAll();
            return await Task.FromResult(true);
        }
        return await Task.FromResult(false);
    }

    /// <summary>
    /// Reads whatever response is stored now, so it depends on the reset reply arriving during
    /// ResetProduct's wait. A null sensor or response counts as failure. On success user mode is
    /// selected again before the success popup.
    /// </summary>
    public async Task<bool> ResultOfResetProduct()
    {
        if (GlobalSession.Instance.Sensor?.LastTrameResponse != null)
        {
            if (GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(trame_id: ((byte)SENSOR_TRAME_ID.SELECT_USER_MODE)));

                Device.BeginInvokeOnMainThread(() =>
                                                {
                                                    AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.reinitialize_sensor, AppRes.reinitialize_sensor_ok);
                                                });

                return await Task.FromResult(true);
            }
        }
        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.reinitialize_sensor, AppRes.reinitialize_sensor_notok);
                                        });
        return await Task.FromResult(false);
    }

    public static ActionsVallatraCrnViewModel Instance = new ActionsVallatraCrnViewModel();


}
