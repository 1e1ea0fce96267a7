/*
 * Edits the detection limit of an RDetect sensor, sends it, and reports whether the sensor
 * accepted it. The value is seeded from RDetectModel.Instance into DetectionLimitValue.
 * SendDetectionLimit disables the send button, writes the value over USB and waits.
 * ResultOfDetectionLimit then reads the sensor's last response, saves on success, shows a timed
 * message and re-enables the button.
 */
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.Trames;
using System.Threading.Tasks;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraLightsViewModels
{
    public class DetectionLimitViewModel : BaseViewModel
    {
        public static DetectionLimitViewModel Instance { get; } = new();

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public DetectionLimitViewModel()
        {
            // RDetectModel.Instance may be null here. In that case the value stays null until
            // UpdateDetectionLimitValue runs after a model exists.
            DetectionLimitValue = RDetectModel.Instance?.DetectionLimit;
            EnableButtonSend();
        }
        #endregion

        #region Commands
        #endregion

        #region Binded Properties
        #region General
        public string ValidationText 
        { 
            get => GetValue<string>();
            set => SetValue(value);
        }
        #endregion
        /// <summary>
        /// Computed from whether an RDetect model exists. It has no setter, so SetVisibilityBlock
        /// must be called for bound views to re-read it.
        /// </summary>
        public bool IsVisibleBlock
        {
            get => RDetectModel.Instance != null;
        }

        public void SetVisibilityBlock()
        {
            OnPropertyChanged(nameof(IsVisibleBlock));
        }

        public int? DetectionLimitValue
        {
            get => GetValue<int?>();
            set => SetValue(value);
        }

        /// <summary>
        /// Does nothing when there is no RDetect model, so the previous value is kept.
        /// </summary>
        public void UpdateDetectionLimitValue()
        {
            if (RDetectModel.Instance != null)
            {
                DetectionLimitValue = RDetectModel.Instance.DetectionLimit;
                OnPropertyChanged($"DetectionLimitValue");
            }
        }

        /// <summary>
        /// The 2000 ms wait gives the sensor time to answer before LastTrameResponse is read.
        /// DetectionLimitValue must hold a value, because .Value is read to build the frame.
        /// </summary>
        public async void SendDetectionLimit()
        {
            DisableButtonSend();
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(TramesInterpreter.CMD.APP_WRITE_DETECTION_LIMIT, new int[] { DetectionLimitValue.Value }));
            await Task.Delay(2000);
            await ResultOfDetectionLimit();
        }

        /// <summary>
        /// On success it sends APP_SAVE, shows the saved text for 1 s, refreshes the Lights global
        /// view, then clears the text after 2 more seconds. On failure it shows the not-saved text
        /// for 3 s. Either way the button is re-enabled about 3 s after the result is read.
        /// </summary>
        public async Task<bool> ResultOfDetectionLimit()
        {
            if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(TramesInterpreter.CMD.APP_SAVE));
                ValidationText = Resources.Strings.AppRes.detection_limit_save;
                await Task.Delay(1000);
                SensorGlobalVallatraLightsViewModel.Instance.UpdateDetectionLimit();
                await Task.Delay(2000);
                ValidationText = "";
                EnableButtonSend();
                return await Task.FromResult(true);
            }
            else
            {
                ValidationText = Resources.Strings.AppRes.detection_limit_not_save;
                await Task.Delay(3000);
                ValidationText = "";
                EnableButtonSend();
                return await Task.FromResult(false);
            }
        }

        public bool IsEnableButtonSend
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }


        public double ButtonSendOpacity
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        /// <summary>
        /// The enabled state pairs IsEnableButtonSend with opacity 1, and the disabled state pairs
        /// it with opacity 0.5.
        /// </summary>
        public void EnableButtonSend()
        {
            IsEnableButtonSend = true;
            ButtonSendOpacity = 1;
        }

        public void DisableButtonSend()
        {
            IsEnableButtonSend = false;
            ButtonSendOpacity = 0.5;
        }
        #endregion
    }
}
