/*
 * Provides a read-only summary of the connected sensor for binding: firmware version, MAC address,
 * name, serial number, mode and status, detection threshold, Wi-Fi channel, connection count, SSID
 * and variant. Most getters recompute from GlobalSession.Instance.Sensor and the per-kind model
 * singletons on every read, so nothing is cached. The Update methods only raise PropertyChanged so
 * that bindings read again. Other view models call the matching Update method after the sensor
 * accepts a setting. ResetProduct sends a reset frame, reports the outcome in a popup and, on
 * success, re-reads the sensor and refreshes the fields.
 */
using SolveTia.Appli;
using SolveTia.Resources.Strings;
using SolveTia.Sensors;
using SolveTia.Sensors.Trames;
using System.Threading.Tasks;
using SolveTia.Components.Dialogs;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.VallatraLights.RLight;
using SolveTia.Sensors.VallatraLights.RSocket;
using SolveTia.Sensors.VallatraLights.RUSB;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraLightsViewModels;

public class SensorGlobalVallatraLightsViewModel : BaseViewModel
{
    /// <summary>
    /// Other view models refresh this summary through this shared instance, so a separate instance
    /// would not receive their updates.
    /// </summary>
    public static SensorGlobalVallatraLightsViewModel Instance { get; } = new SensorGlobalVallatraLightsViewModel();

    public SensorGlobalVallatraLightsViewModel()
    {
        this.UpdateVariante();
    }
    #region BlocTextView & TextWithTitle

    #region FirmwareVersion

    public string FirmwareVersion
    {
        get
        {
            var firmwareVersion =
                $"{GlobalSession.Instance.Sensor.Branch}.{GlobalSession.Instance.Sensor.Major}.{GlobalSession.Instance.Sensor.Minor}";
            if (AppSettings.Select().IsInternalLicense)
            {
                firmwareVersion += $".{GlobalSession.Instance.Sensor.Internal}";
            }

            return firmwareVersion;
        }
    }
    public void UpdateFirmwareVersion()
    {
        this.OnPropertyChanged(nameof(this.FirmwareVersion));
    }
    #endregion
     #region MacAdress

    public string MacAdress
    {
        get => GlobalSession.Instance.Sensor.MacAddress;
    }
    public void UpdateMacAddress()
    {
        this.OnPropertyChanged(nameof(this.MacAdress));

    }
    #endregion

    /// <summary>
    /// Raising DetectionThreshold is enough here, because that getter itself refreshes
    /// DetectionLimitViewModel.
    /// </summary>
    internal void UpdateDetectionLimit()
    {
        OnPropertyChanged(nameof(DetectionThreshold));

    }

    public void ClosePopupBeforeDisconnect()
    {
        AlertDialogPopupViewModel.Instance.ClosePopup();

    }
    #endregion   

    /// <summary>
    /// The detection threshold is refreshed only for RDetect, because its getter returns an empty
    /// string for any other kind.
    /// </summary>
    public void UpdateAll()
    {
        this.UpdateSensorName();
        this.UpdateOperatingModeAndStatus();
        this.UpdateFirmwareVersion();
        this.UpdateMacAddress();
        this.UpdateVariante();
        this.UpdateWifiChannel();
        this.UpdateNumberOfConnection();
        if (SensorsChecker.IsRDetect())
        {
            this.UpdateDetectionThreshold();
        }
        
        this.OnPropertyChanged(nameof(IsVisibleButtonReset));
        UpdateSSID();
    }
    #region SensorName
    public string SensorName
    {
        // Returns null when there is no session or no sensor, instead of throwing.
        get => GlobalSession.Instance?.Sensor?.Name;
    }

    public void UpdateSensorName()
    {
        OnPropertyChanged(nameof(SensorName));
        // DetectionThresholdVisibility is raised here too, so a change of sensor also updates the
        // threshold row.
        this.OnPropertyChanged(nameof(DetectionThresholdVisibility));
    }

    #endregion

    #region OperatingMode and Status
    public string SerialNumber
    {
        get
            => GlobalSession.Instance.Sensor.SerialNumber;
    }
    /// <summary>
    /// A serial number counts as present only when Increment is positive; for example, an Increment
    /// of 0 gives false.
    /// </summary>
    public bool HasProductSerialNumber
        => GlobalSession.Instance.Sensor.Increment > 0;

    public void UpdateSerialNumber()
    {
        OnPropertyChanged(nameof(HasProductSerialNumber));
        OnPropertyChanged(nameof(SerialNumber));
    }
    public bool OperatingModeVisibility
    {
        get=>GlobalSession.Instance.Sensor?.OperatingMode == SENSOR_OPERATING_MODE.FACTORY;
    }

    public string OperatingMode
    {
        // Only FACTORY mode shows a label. Any other mode, or no sensor, gives an empty string and
        // hides the row through OperatingModeVisibility.
        get => GlobalSession.Instance.Sensor?.OperatingMode == SENSOR_OPERATING_MODE.FACTORY ? AppRes.factory : "";
    }
    public string Status
    {
        // With no sensor, the comparison is false and the invalid text is shown.
        get => GlobalSession.Instance.Sensor?.Statut == SENSOR_STATUT.STATUT_OK ? AppRes.valid : AppRes.no_valid;
    }

    public void UpdateOperatingModeAndStatus()
    {
        OnPropertyChanged(nameof(OperatingMode));
        OnPropertyChanged(nameof(Status));
        this.OnPropertyChanged(nameof(OperatingModeVisibility));
    }
    #endregion


    #region Detection threshold

    public bool DetectionThresholdVisibility
    {
        get => SensorsChecker.IsRDetect();
    }

    public string DetectionThreshold
    {
        get 
        {
            // Each read also calls UpdateDetectionLimitValue, so binding refreshes keep that view
            // model in step. A limit of 50 reads "50 cps"; with no RDetect model, null joined with
            // " cps" gives just " cps".
            if (DetectionThresholdVisibility)
            {
                DetectionLimitViewModel.Instance.UpdateDetectionLimitValue();
                return RDetectModel.Instance?.DetectionLimit.ToString() + " cps";
            }
            return "";
        } 
    }

    public void UpdateDetectionThreshold()
    {
        OnPropertyChanged(nameof(DetectionThreshold));
        // This calls UpdateDetectionLimitValue directly as well as through the getter's own call.
        DetectionLimitViewModel.Instance.UpdateDetectionLimitValue();
    }
    #endregion

    #region WifiChannel

    public bool WifiChannelVisibility
    {
        get
        {
            // The row shows for any sensor above the first protocol version. It also shows
            // whenever an RSocket model exists, even with no sensor in the session.
            if (GlobalSession.Instance.Sensor != null
                && ProtocolVersionComparer.IsAboveFirstProtocolVersion(GlobalSession.Instance.Sensor))
            {
                return true;
            }

            if (RSocketModel.Instance != null)
            {
                return true;
            }

            return false;
        }
    }

    public string WifiChannel
    {
        get
        {
            // Kinds are tried in the order RSocket, RDetect, RLight, RUsb. A matching kind whose
            // model instance is missing yields null; no match yields "".
            if (SensorsChecker.IsRSocket())
            {
                return RSocketModel.Instance?.ChannelWifi.ToString() ;
            }

            if (SensorsChecker.IsRDetect())
            {
                return RDetectModel.Instance?.ChannelWifi.ToString() ;
            }

            if (SensorsChecker.IsRLight())
            {
                return RLightModel.Instance?.ChannelWifi.ToString() ;
            }

            if (SensorsChecker.IsRUsb())
            {
                return RUsbModel.Instance?.ChannelWifi.ToString() ;
            }
            return "";
        }
    }

    public void UpdateWifiChannel()
    {
        OnPropertyChanged(nameof(WifiChannelVisibility));
        OnPropertyChanged(nameof(WifiChannel));
    }
    #endregion

    #region NumberOfConnection

    public bool NumberOfConnectionVisibility
    {
        get
        {
            // Unlike WifiChannelVisibility, this requires a sensor even when an RSocket model
            // exists.
            if (GlobalSession.Instance.Sensor != null
                && (ProtocolVersionComparer.IsAboveFirstProtocolVersion(GlobalSession.Instance.Sensor) || RSocketModel.Instance != null))
            {
                return true;
            }

            return false;
        }
    }

    public string NumberOfConnection
    {
        get
        {
            if (SensorsChecker.IsRSocket())
            {
                return RSocketModel.Instance?.NumberOfConnection.ToString();
            }

            if (SensorsChecker.IsRDetect())
            {
                return RDetectModel.Instance?.NumberOfConnection.ToString();
            }

            if (SensorsChecker.IsRLight())
            {
                return RLightModel.Instance?.NumberOfConnection.ToString();
            }

            if (SensorsChecker.IsRUsb())
            {
                return RUsbModel.Instance?.NumberOfConnection.ToString();
            }
            return "";
        }
    }

    public void UpdateNumberOfConnection()
    {
        OnPropertyChanged(nameof(NumberOfConnectionVisibility));
        OnPropertyChanged(nameof(NumberOfConnection));
    }

    #endregion

    #region SSIDName
    
    public bool SSIDVisibility
    {
        get
        {
            return SensorsChecker.IsRDetect() || SensorsChecker.IsRLight() || SensorsChecker.IsRSocket();
        }
    }

    public string SSID
    {
        get
        {
            // This checks model instances rather than SensorsChecker, in the order RLight,
            // RDetect, RSocket. An RUsb-only setup returns "", in line with SSIDVisibility
            // excluding RUsb.
            if (RLightModel.Instance != null)
            {
                return RLightModel.Instance.SSID;
            }
            if (RDetectModel.Instance != null)
            {
                return RDetectModel.Instance.SSID;
            }
            if (RSocketModel.Instance != null)
            {
                return RSocketModel.Instance.SSID;
            }
            return "";
        }
    }

    public void UpdateSSID()
    {
        OnPropertyChanged(nameof(SSIDVisibility));
        OnPropertyChanged(nameof(SSID));
    }
    #endregion

    #region Variante
    public bool IsVisibleVariante => RDetectModel.Instance != null && RDetectModel.Instance.Variant != 0;

    /// <summary>
    /// Variant 1 shows "ARU". Any other value, or no RDetect model, shows the resource text. The
    /// row stays hidden by IsVisibleVariante when Variant is 0.
    /// </summary>
    public string VarianteText => RDetectModel.Instance?.Variant == 1 ? "ARU" : AppRes.SensorGlobalViewVallatraLights_SensorName_AruRemotePlug;

    public void UpdateVariante()
    {
        this.OnPropertyChanged(nameof(this.IsVisibleVariante));
        this.OnPropertyChanged(nameof(this.VarianteText));
    }

    #endregion

    public async Task ResetProduct()
    {
        // The reset frame is 0xF6, and its result is judged from the stored response after 2000
        // ms.
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)0xF6));

        await Task.Delay(2000);

        var result = await ResultOfReset();
        if (result)
        {
            // On success, 0xF0 is sent and 2500 ms allowed before re-reading fields, then the data
            // of both conformity view models is cleared. On failure no field is refreshed.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)0xF0));

            await Task.Delay(2500);

            this.UpdateOperatingModeAndStatus();
            UpdateSSID();
            this.UpdateSensorName();
            this.UpdateSerialNumber();
            this.UpdateDetectionThreshold();
            this.UpdateWifiChannel();
            this.UpdateNumberOfConnection();
            AutotestConformityVallatraLightsViewModel.Instance.ClearDatas();
            CountingMeasureConformityVallatraLightsViewModel.Instance.ClearDatas();

            this.UpdateVariante();
            AutotestConformityVallatraLightsViewModel.Instance.UpdateVariante();
        }
    }
    private async Task<bool> ResultOfReset()
    {
        // The popup is posted to the main thread, so the bool is returned before the popup is
        // shown. Task.FromResult makes the method complete synchronously. It requires a sensor in
        // the session.
        if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.reinitialize_sensor, AppRes.reinitialize_sensor_ok);
            });

            return await Task.FromResult(true);
        }

        Device.BeginInvokeOnMainThread(() =>
        {
            AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.reinitialize_sensor, AppRes.reinitialize_sensor_notok);

        });

        return await Task.FromResult(false);
    }

    public bool IsVisibleButtonReset
    {
        // The reset button is shown only with an internal license.
        get =>
            AppSettings.Select().IsInternalLicense;
    }
}
