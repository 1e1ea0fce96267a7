/*
 * Lets the user set a presence-detection duration in seconds, 0.5 by default, and sends it to a
 * Vallatra CRN sensor in milliseconds. The send method disables the button, sends the frame and
 * waits two seconds. ResultOfSendDurationPresenceDetection then checks the last stored response.
 * On success it selects user mode again and refreshes SensorGlobalVallatraCrnViewModel. A success
 * or failure message is shown and cleared afterwards.
 */
using SolveTia.Components.Dialogs;
using SolveTia.Sensors;
using SolveTia.Sensors.Trames;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraCrnViewModels;

public class PresenceDurationVallatraCrnViewModel : BaseViewModel
{
    public PresenceDurationVallatraCrnViewModel()
    {
        SendButtonEnabled = true;
        PresenceDurationValue = 0.5f;
    }

    public float PresenceDurationValue
    {
        get => GetValue<float>();
        set { SetValue(value); }
    }

    public string ValidationText
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public async Task SendDurationPresenceDetection()
    {
        // Converts seconds to milliseconds: 0.5 gives 500 and 2.25 gives 2250. The uint cast below
        // drops any fraction left after the multiplication.
        float presence_duration = PresenceDurationValue * 1000.0f;

        SendButtonEnabled = false;

        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeDurationPresenceDetection((uint)presence_duration));
        await Task.Delay(2000);

        await ResultOfSendDurationPresenceDetection();

        SendButtonEnabled = true;
    }

    public async Task<bool> ResultOfSendDurationPresenceDetection()
    {
        if (GlobalSession.Instance.Sensor.LastTrameResponse != null)
        {
            if (GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(trame_id: ((byte)SENSOR_TRAME_ID.SELECT_USER_MODE)));

                ValidationText = Resources.Strings.AppRes.detection_presence_duration_save;
                await Task.Delay(1000);

                SensorGlobalVallatraCrnViewModel.Instance.UpdateAll();
                await Task.Delay(2000);
                ValidationText = "";

                return await Task.FromResult(true);
            }
        }
        ValidationText = Resources.Strings.AppRes.detection_presence_duration_not_save;
        await Task.Delay(3000);
        ValidationText = "";

        return await Task.FromResult(false);
    }

    public bool SendButtonEnabled
    {
        get => GetValue<bool>();
        set
        {
            SetValue(value);
            OnPropertyChanged(nameof(SendButtonOpacity));
        }
    }

    /// <summary>
    /// 0.5 while a send is running, 1 otherwise; the SendButtonEnabled setter raises its change.
    /// </summary>
    public double SendButtonOpacity
    {
        get
        {
            if (SendButtonEnabled == false)
                return 0.5;
            return 1;
        }
    }



    public static PresenceDurationVallatraCrnViewModel Instance = new PresenceDurationVallatraCrnViewModel();

}
