/*
 * Runs the reset and reboot commands of a RadNextGen sensor by sending command frames over the USB
 * service. Both commands send 0xDE, then their own frame, then wait so a reply can arrive. Reset
 * checks the sensor's last reply before reporting success and sends 0xD2 on both paths. Reboot
 * only waits and always reports success. Result popups are opened on the main thread because these
 * methods run async.
 */
using SolveTia.Components.Dialogs;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.Trames;
using Microsoft.Maui.ApplicationModel;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersRadNextGenViewModels
{
    public class ActionsRadNextGenViewModel : BaseViewModel
    {
        #region Property

        public static ActionsRadNextGenViewModel Instance = new ActionsRadNextGenViewModel();

        /// <summary>
        /// Property when True visibility Reinitilize button is Visible
        /// </summary>
        public bool IsVisibleReinitializeButton
        {
            // Read from the stored app settings on every get; UpdateResetButtonVisibility must be
            // called after the license setting changes so the button shows or hides.
            get { return Appli.AppSettings.Select().IsInternalLicense; }
        }

        #endregion

        #region methodes

        public void UpdateResetButtonVisibility()
        {
            OnPropertyChanged(nameof(IsVisibleReinitializeButton));
        }

        // RESET BUTTON ///////////////////////////////////////////
        public async Task<bool> ResetProduct()
        {
            // The frame order is fixed: 0xDE, then the reset frame 0xF6, then a 1-second wait so
            // the sensor's reply can reach LastTrameResponse before it is read.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xDE, null, null));
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xF6, null, null));
            await Task.Delay(1000);
            // On success the screens are refreshed before 0xD2 is sent; on failure 0xD2 is still
            // sent, so both paths end with the same closing frame.
            if (await ResultOfResetProduct())
            {
                // Refresh all ui component
                ParameterRadNextGenViewModel.Instance.UpdateAll();
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xD2, null, null));
                return await Task.FromResult(true);
            }

            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xD2, null, null));
            return await Task.FromResult(false);
        }

        //REVERSE REINITIALIZE BUTTON ///////////////////////////////////////
        public async Task<bool> ResultOfResetProduct()
        {
            // A missing sensor, a missing reply or a reply that is not OK all go to the failure
            // popup.
            if (GlobalSession.Instance.Sensor?.LastTrameResponse != null &&
                GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
            {
                // Write restart ACK
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xF0, null, null));

                // The popup is queued on the main thread because this method may continue on a
                // background thread after the await.
                MainThread.BeginInvokeOnMainThread(() =>
                    AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.reinitialize_sensor,
                        AppRes.reinitialize_sensor_ok));
                return await Task.FromResult(true);
            }
            else
            {
                MainThread.BeginInvokeOnMainThread(() =>
                    AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.reinitialize_sensor,
                        AppRes.reinitialize_sensor_notok));
                return await Task.FromResult(false);
            }
        }

        // REBOOT BUTTON /////////////////////////////////////////
        public async Task<bool> RebootProduct()
        {
            // Unlike reset, reboot never reads the sensor's reply: it waits 3.5 seconds after
            // 0xF4, sends the 0xF0 acknowledgement, waits 1 more second and always returns true.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xDE, null, null));
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xF4, null, null));
            await Task.Delay(3500);
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xF0, null, null));
            await Task.Delay(1000);

            MainThread.BeginInvokeOnMainThread(() =>
                AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.rebooting_title, AppRes.rebooting_content));
            // Refresh all ui component
            ParameterRadNextGenViewModel.Instance.UpdateAll();
            return await Task.FromResult(true);
        }

        #endregion
    }
}
