/*
 * Presents read-only information about the connected VallatraOp sensor and runs its reboot and
 * reset sequences. Most properties are computed on each read from GlobalSession.Instance.Sensor or
 * VallatraOpModel.Instance. They change on screen only when the matching Update method raises
 * OnPropertyChanged, and UpdateAll raises all of them. RebootProduct and ResetProduct send fixed
 * USB command sequences between CMD_CONNECT and CMD_DISCONNECT, with delays in between, and post
 * their popups to the main thread. After a successful reset, ResetProduct also makes several other
 * view models reload values derived from the sensor.
 */
using Microsoft.Maui.Controls;
using SolveTia.Appli;
using SolveTia.Components.Dialogs;
using SolveTia.Resources.Strings;
using SolveTia.Sensors;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Trames;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraOpViewModels;
using System.Threading.Tasks;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraOpViewModels
{
    class SensorGlobalVallatraOpViewModel : BaseViewModel
    {
        public static SensorGlobalVallatraOpViewModel Instance { get; } = new ();

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public SensorGlobalVallatraOpViewModel()
        {
        }
        #endregion

        #region Binded Properties

        public string FirmwareVersion
        {
            get
            {
                string firmware = $"{GlobalSession.Instance.Sensor?.Branch}.{GlobalSession.Instance.Sensor?.Major}.{GlobalSession.Instance.Sensor?.Minor}";
                if (SolveTia.Appli.AppSettings.Select().IsInternalLicense)
                    firmware += $".{GlobalSession.Instance.Sensor?.Internal}";
                return firmware;
            }
        }

        public string MacAdress
        {
            get => GlobalSession.Instance.Sensor?.MacAddress;
        }

        public string ConformityDate
        {
            get => VallatraOpModel.Instance?.ConformityDate;
        }

        /// <summary>
        /// Returns the activated text only when the crypto device, licence id and web URL are all
        /// non-empty. A missing model counts as not activated.
        /// </summary>
        public string PairWithVallatraWeb
        {
            get
            {
                if (
                    !string.IsNullOrEmpty(VallatraOpModel.Instance?.CryptoDevice) &&
                    !string.IsNullOrEmpty(VallatraOpModel.Instance?.IdLicence) &&
                    !string.IsNullOrEmpty(VallatraOpModel.Instance?.WebUrl)
                )
                    return AppRes.activate;
                else return AppRes.not_activate;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs a sequence with fixed waits: connect (0.5 s), APP_MAJ_FILE_TAG (3.5 s), APP_SAVE (1
        /// s), then disconnect. It then opens the rebooting popup on the main thread. No sensor
        /// response is checked, so it always returns true.
        /// </summary>
        public async Task<bool> RebootProduct()
        {
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(TramesInterpreter.CMD.CMD_CONNECT));
            await Task.Delay(500);

            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(TramesInterpreter.CMD.APP_MAJ_FILE_TAG));
            await Task.Delay(3500);

            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(TramesInterpreter.CMD.APP_SAVE));
            await Task.Delay(1000);
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(TramesInterpreter.CMD.CMD_DISCONNECT));
            
            Device.BeginInvokeOnMainThread(() =>
            {
                AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.rebooting_title, AppRes.rebooting_content);
            });
            return await Task.FromResult(true);
        }

        /// <summary>
        /// Closes the shared alert popup, such as the rebooting notice opened by RebootProduct.
        /// </summary>
        public void ClosePopupBeforeDisconnect()
        {
            AlertDialogPopupViewModel.Instance.ClosePopup();
        }

        /// <summary>
        /// Re-notifies every displayed property. Call it after the sensor or model data changes.
        /// </summary>
        public void UpdateAll()
        {
            UpdateSensorName();
            OnPropertyChanged(nameof(FirmwareVersion));
            UpdateSerialNumber();
            UpdateOperatingModeAndStatusAndLevelBattery();
            UpdateRestitutionDatasMode();
            UpdateResetButtonVisibility();
            OnPropertyChanged(nameof(PairWithVallatraWeb));
            OnPropertyChanged(nameof(ConformityDate));
        }

        public string SensorName
        {
            get => GlobalSession.Instance?.Sensor?.Name;
        }

        public void UpdateSensorName()
        {
            OnPropertyChanged(nameof(SensorName));
        }

        public string SerialNumber
        {
            get => GlobalSession.Instance.Sensor?.SerialNumber;
        }
        /// <summary>
        /// True only when the sensor's Increment is above zero. With no sensor, the lifted
        /// comparison against null is false.
        /// </summary>
        public bool HasProductSerialNumber
        {
            get => GlobalSession.Instance.Sensor?.Increment > 0;
        }

        public void UpdateSerialNumber()
        {
            OnPropertyChanged(nameof(HasProductSerialNumber));
            OnPropertyChanged(nameof(SerialNumber));
        }

        /// <summary>
        /// This property and OperatingMode both test for FACTORY mode. Outside that mode the label
        /// is empty and hidden.
        /// </summary>
        public bool OperatingModeVisibility
        {
            get => GlobalSession.Instance.Sensor?.OperatingMode == SENSOR_OPERATING_MODE.FACTORY;
        }

        public string OperatingMode 
        { 
            get 
            {
                if (GlobalSession.Instance.Sensor?.OperatingMode == SENSOR_OPERATING_MODE.FACTORY)
                    return AppRes.factory;
                else
                    return "";
            } 
        }


        /// <summary>
        /// Any status other than STATUT_OK reads as not valid, including when there is no sensor.
        /// </summary>
        public string Status
        {
            get
            {
                if (GlobalSession.Instance.Sensor?.Statut != SENSOR_STATUT.STATUT_OK)
                    return AppRes.no_valid;
                else
                    return AppRes.valid;
            }
        }

        /// <summary>
        /// With no model, the null concatenates as empty text, so only "%" is shown.
        /// </summary>
        public string BatteryLevel
        { 
            get => VallatraOpModel.Instance?.BatteryLevel + "%";
        }

        public void UpdateOperatingModeAndStatusAndLevelBattery()
        {
            OnPropertyChanged(nameof(OperatingMode));
            OnPropertyChanged(nameof(Status));
            OnPropertyChanged(nameof(OperatingModeVisibility));
            OnPropertyChanged(nameof(BatteryLevel));    
        }

        /// <summary>
        /// Maps the three known modes to labels. A missing model or any other value shows "-".
        /// </summary>
        public string RestitutionDatasMode 
        { 
            get
            {
                RESTITUTION_DATAS_MODE? mode = VallatraOpModel.Instance?.RestitutionDatasMode;
                if (mode != null)
                    switch (mode)
                    {
                        case RESTITUTION_DATAS_MODE.REAL_TIME:
                            return AppRes.real_time;
                        case RESTITUTION_DATAS_MODE.END_INTERVENTION:
                            return AppRes.end_of_intervention;
                        case RESTITUTION_DATAS_MODE.PERIODICAL:
                            return AppRes.periodical;
                    }
                return "-";
            }
        }

        public void UpdateRestitutionDatasMode()
        {
            OnPropertyChanged(nameof(RestitutionDatasMode));
        }


        /// <summary>
        /// The reset button is shown only under an internal licence.
        /// </summary>
        public bool IsVisibleReinitializeButton
        {
            get => AppSettings.Select().IsInternalLicense;
        }

        public void UpdateResetButtonVisibility()
        {
            OnPropertyChanged(nameof(IsVisibleReinitializeButton));
        }

        /// <summary>
        /// Connects and waits 1.5 s, sends APP_RESET_CONFIG and waits 1 s. It then checks the
        /// response through ResultOfResetProduct, whose result is read synchronously via .Result.
        /// On success it waits 1.5 s more, then refreshes this view model along with the sensor
        /// names, actual factors, network list and thresholds held by other view models, and
        /// disconnects. On failure it only disconnects.
        /// </summary>
        public async Task<bool> ResetProduct()
        {
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(TramesInterpreter.CMD.CMD_CONNECT));
            await Task.Delay(1500);
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(TramesInterpreter.CMD.APP_RESET_CONFIG));
            await Task.Delay(1000);
            if (ResultOfResetProduct().Result)
            {
                await Task.Delay(1500);
                UpdateOperatingModeAndStatusAndLevelBattery();
                UpdateSensorName();
                AutotestConformityVallatraOpViewModel.Instance.SetSensorName();

                DatasViewModel.Instance.SetSensorFullName();
                UpdateSerialNumber();
                OnPropertyChanged(nameof(PairWithVallatraWeb));
                OnPropertyChanged(nameof(ConformityDate));
                UpdateRestitutionDatasMode();
                DosimetryViewModel.Instance.UpdateActualFactor();
                SpectrometryViewModel.Instance.UpdateActualFactor();
                NetworkVallatraOpViewModel.Instance.UpdateListOfNetworks();
                AlertThresholdVallatraOpViewModel.Instance.GetVallatraOpThresholdValues();
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(TramesInterpreter.CMD.CMD_DISCONNECT));
                return await Task.FromResult(true);
            }
            else
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(TramesInterpreter.CMD.CMD_DISCONNECT));
                return await Task.FromResult(false);
            }
        }

        /// <summary>
        /// On success it sends APP_SAVE and opens the OK popup; on failure it opens the not-OK
        /// popup. Both popups are posted to the main thread, so the method returns without waiting
        /// for them.
        /// </summary>
        public async Task<bool> ResultOfResetProduct()
        {
            if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(TramesInterpreter.CMD.APP_SAVE));
                Device.BeginInvokeOnMainThread(() => {
                    AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.reinitialize_sensor, AppRes.reinitialize_sensor_ok);
                });
                
                return await Task.FromResult(true);
            }

            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.reinitialize_sensor, AppRes.reinitialize_sensor_notok);
                });
                return await Task.FromResult(false);
            }
        }
        #endregion
    }
}
