/*
 * Finds an older Vallatra Box on a USB serial port, opens it, exchanges command frames with it and
 * watches for unplugging. ConnectVallatraBox runs VerifyDeviceVidPid, which matches enumerated
 * serial devices against the model's VID and PID patterns and stores the port name.
 * InitVallatraBox then opens the port, sends the initial frames, registers the model as
 * GlobalOldSensor and starts a 2-second timer that runs DisconnectVallatraBox once the port is
 * closed. Incoming bytes reach the model through the DataReceived handler. WriteVallatraBox and
 * SendInformationsVallatraBox send further frames over the same port, which InitVallatraBox must
 * have opened.
 */
using System.Text.RegularExpressions;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;

namespace SolveTia.Services;

public class UsbVallatraBoxService
{
    public static UsbVallatraBoxService Instance { get; } = new UsbVallatraBoxService();

    private System.IO.Ports.SerialPort _ComPort;
    /// <summary>
    /// Filled by VerifyDeviceVidPid and read by InitVallatraBox, so verification has to run before
    /// the port is created.
    /// </summary>
    private string PortName;

    /// <summary>
    /// Being async void, this method cannot be awaited by its caller, and its exceptions cannot be
    /// caught there; control returns at the first await. The bool from VerifyDeviceVidPid is not
    /// read; the IsVallatraBoxFind flag decides the branch.
    /// </summary>
    public async void ConnectVallatraBox()
    {
        await VerifyDeviceVidPid();

        if (IsVallatraBoxFind)
        {
            InitVallatraBox();
        }
        else
        {
            Components.Dialogs.NoSensorDetectedDialogViewModel.Instance.OpenPopup(Resources.Strings.AppRes.NoSensorDetectedDialog_Title_NoVallatraBox, Resources.Strings.AppRes.NoSensorDetectedDialog_CheckText_VerifyVallatraBoxCorrectlyConnected, false);
            // Clearing GlobalOldSensor leaves no old sensor selected after a failed search.
            GlobalSession.Instance.GlobalOldSensor = null;
        }
    }

    /// <summary>
    /// Uses the model's VID and PID strings as regular expressions against each device Id, and
    /// takes a device only when both match. The first match stores its port name, sets
    /// IsVallatraBoxFind and shows a LoadingView(3000). The method returns true whether or not a
    /// device matched.
    /// </summary>
    public async Task<bool> VerifyDeviceVidPid()
    {
        string serialPortSelector = Windows.Devices.SerialCommunication.SerialDevice.GetDeviceSelector();
        var devices = await Windows.Devices.Enumeration.DeviceInformation.FindAllAsync(serialPortSelector);

        Regex vidRegex = new Regex(Sensors.Old.VallatraBoxOld.VallatraBoxOld.VallatraBoxOldModel.Instance.VID);
        Regex pidRegex = new Regex(Sensors.Old.VallatraBoxOld.VallatraBoxOld.VallatraBoxOldModel.Instance.PID);

        foreach (Windows.Devices.Enumeration.DeviceInformation deviceInfo in devices)
        {
            // An exception for one device, such as a failure to open it, is ignored, and the loop
            // moves on to the next device.
            try
            {
                if (vidRegex.IsMatch(deviceInfo.Id) && pidRegex.IsMatch(deviceInfo.Id))
                {
                    // The SerialDevice is opened only to read its port name and is disposed right
                    // away; only the name is kept for InitVallatraBox.
                    Windows.Devices.SerialCommunication.SerialDevice serialDevice = await Windows.Devices.SerialCommunication.SerialDevice.FromIdAsync(deviceInfo.Id);
                    PortName = serialDevice.PortName;
                    serialDevice.Dispose();
                    IsVallatraBoxFind = true;

                    MainPage.GetInstance().MainFlexLayout.Content = new Views.ConnectionViews.LoadingView(3000);

                    return true;
                }
            }
            catch (Exception)
            {
            }
        }


        return true;
    }

    public async void InitVallatraBox()
    {
        _ComPort = new System.IO.Ports.SerialPort();
        _ComPort.DataReceived += _ComPort_DataVallatraBoxReceived;
        _ComPort.PortName = PortName;
        // The port runs at 115200 baud with 8 data bits and one stop bit; parity and handshake
        // keep the SerialPort defaults.
        _ComPort.BaudRate = 115200;
        _ComPort.DataBits = 8;
        _ComPort.StopBits = System.IO.Ports.StopBits.One;

        try
        {
            _ComPort.Open();
        }
        catch (Exception)
        {
            // If Open throws, the same no-device path as in ConnectVallatraBox runs. The method
            // then returns before any write, before GlobalOldSensor is set and before the timer
            // starts.
            IsVallatraBoxFind = false;
            Components.Dialogs.NoSensorDetectedDialogViewModel.Instance.OpenPopup(Resources.Strings.AppRes.NoSensorDetectedDialog_Title_NoVallatraBox, Resources.Strings.AppRes.NoSensorDetectedDialog_CheckText_VerifyVallatraBoxCorrectlyConnected, false);
            GlobalSession.Instance.GlobalOldSensor = null;
            return;
        }

        await Task.Delay(1000);

        //get_global_sensor
        byte[] command = { 0xFF, 0xFF, 0x01 };

        switch (_ComPort.IsOpen)
        {
            case true:
                _ComPort.Write(command, 0, command.Length);
                break;
        }

        // SaveStreamService compares GlobalOldSensor with this model instance to pick the
        // VallatraBox_ file name, so this takes effect as soon as the port opens, before any
        // reply.
        GlobalSession.Instance.GlobalOldSensor = Sensors.Old.VallatraBoxOld.VallatraBoxOld.VallatraBoxOldModel.Instance;

        // InitDatas and verifyData run only when Open succeeded.
        InitDatas();

        verifyData();
    }

    
    /// <summary>
    /// Created by verifyData. DisconnectVallatraBox calls Stop on it, so it expects verifyData to
    /// have run.
    /// </summary>
    System.Timers.Timer timer;
    
    /// <summary>
    /// With AutoReset true, Timer_Elapsed runs every 2000 ms until the timer is stopped, each time
    /// on a thread-pool thread.
    /// </summary>
    public void verifyData()
    {
       
        timer = new System.Timers.Timer();
        timer.Interval = 2000; // Interval de 2 sec
        timer.Elapsed += Timer_Elapsed;
        timer.AutoReset = true;
        timer.Enabled = true;
    }
    /// <summary>
    /// Set by VerifyDeviceVidPid and read by ConnectVallatraBox. It is cleared on open failure, on
    /// unplug and on disconnect.
    /// </summary>
    bool IsVallatraBoxFind = false;
    bool IsUnplug = false;
    bool IsWaitingAck = false;
    
    void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        if (_ComPort.IsOpen && _ComPort.BytesToRead < 0) _ComPort.Close();    // Appareil débranché : Linux laisse le port « ouvert » (BytesToRead = -1), Windows le ferme
        if (!_ComPort.IsOpen)
        {
            // Elapsed runs off the UI thread, so the disconnect, which ends in
            // Appli.Disconnection.Disconnect, is posted to the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await DisconnectVallatraBox();
            });

            // Stopping the timer right after posting keeps later ticks from posting the disconnect
            // again.
            timer.Stop();
            IsUnplug = true;
            IsVallatraBoxFind = false;
        }
    }


    private void InitDatas()
    {
        // Sends the 0xFF 0xFF 0x03 frame only while the model's IsConnect is false. A reply
        // containing FF-FF-03 sets IsConnect in the receive handler.
        if (!Sensors.Old.VallatraBoxOld.VallatraBoxOld.VallatraBoxOldModel.Instance.IsConnect)
        {
            byte[] read = { 0xFF, 0xFF, 0x03 };

            switch (_ComPort.IsOpen)
            {
                case true:
                    _ComPort.Write(read, 0, read.Length);
                    break;
            }
        }
    }

    /// <summary>
    /// Runs on a SerialPort event thread each time bytes arrive. It reads exactly the bytes
    /// buffered at that moment, so one frame can arrive split across two calls.
    /// </summary>
    private void _ComPort_DataVallatraBoxReceived(
        object? sender,
        System.IO.Ports.SerialDataReceivedEventArgs e
    )
    {
        System.IO.Ports.SerialPort comPort = (System.IO.Ports.SerialPort)sender;

        int bytesToRead = comPort.BytesToRead;

        byte[] array = new byte[bytesToRead];

        comPort.Read(array, 0, bytesToRead);

        // BitConverter.ToString produces hyphen-separated hex; for example, bytes FF FF 03 10
        // become FF-FF-03-10. The regex tests below therefore find the byte sequence anywhere in
        // the chunk, not only at its start.
        string hexString = BitConverter.ToString(array);

        // Create regular expression for the string "FF-FF-02"
        Regex regexWithoutData = new Regex("FF-FF-02");

        // Create regular expression for the string "FF-FF-03"
        Regex containVallatraInfos = new Regex("FF-FF-03");

        // Test string against the pattern "FF-FF-02"
        bool containWithoutDatas = regexWithoutData.IsMatch(hexString);

        // Test string against the pattern "FF-FF-03"
        bool containsInformations = containVallatraInfos.IsMatch(hexString);

        //SENSOR INFORMATIONS DETECTED
        if (containsInformations)
        {
            // A match marks the model connected, gives it a reference to this service and
            // refreshes the alert threshold view model.
            Sensors.Old.VallatraBoxOld.VallatraBoxOld.VallatraBoxOldModel.Instance.IsConnect = true;
            Sensors.Old.VallatraBoxOld.VallatraBoxOld.VallatraBoxOldModel.Instance.UsbVallatraBoxOld = this;
            AlertThresholdRiumboxOldViewModel.Instance.SetVallatraBox();
        }
        
        // Runs for every chunk, matched or not, so the model receives all the received bytes.
        Sensors.Old.VallatraBoxOld.VallatraBoxOld.VallatraBoxOldModel.Instance.UpdateTrame(array);
    }


    /// <summary>
    /// Waits 1 s and writes array. In the normal case it then sends the 0xFF 0xFF 0x01 frame (the
    /// get_global_sensor frame in InitVallatraBox) and waits 1 s more, so a plain call takes about
    /// 2 s, or about 3 s with factorcalibrationsender.
    /// </summary>
    public async Task<bool> WriteVallatraBox(byte[] array, bool ack = false, bool factorcalibrationsender = false)
    {
        await Task.Delay(1000);
        _ComPort.Write(array, 0, array.Length);

        // With ack, IsWaitingAck is set and checked after 2 s. If it is still set, the pairing
        // validation message is shown and the flag is cleared. The method then returns true at
        // once, about 3 s after the call, without sending the follow-up frame.
        if (ack)
        {
            IsWaitingAck = true;
            await Task.Delay(2000);
            if (IsWaitingAck)
            {
                await SensorGlobalVallatraBoxOldViewModel.Instance.SetValidationPairMessage();
                IsWaitingAck = false;
                return true;
            }
        }

        if (factorcalibrationsender) await Task.Delay(1000);
        
        byte[] command = { 0xFF, 0xFF, 0x01 };

        // Skipped when the port is null or closed; the method still returns true.
        if (_ComPort != null && _ComPort.IsOpen)
        {
            _ComPort.Write(command, 0, command.Length);
        }

        await Task.Delay(1000);

        return true;
    }

    /// <summary>
    /// Sends the same frame and does the same 1 s wait as the tail of WriteVallatraBox, but without
    /// the leading delay or a data frame. It returns true even when nothing was sent.
    /// </summary>
    public async Task<bool> SendInformationsVallatraBox()
    {
        byte[] command = { 0xFF, 0xFF, 0x01 };

        if (_ComPort != null && _ComPort.IsOpen)
        {
            _ComPort.Write(command, 0, command.Length);
        }

        await Task.Delay(1000);

        return true;
    }

    /// <summary>
    /// Stops the unplug timer. If the port is still open, it sends the 0xFF 0xFF 0x03 frame and
    /// closes the port on a thread-pool thread, so the calling thread does not wait on the write.
    /// Appli.Disconnection.Disconnect runs in every case. After that the port is closed again if
    /// present and set to null, so a new connection has to go through InitVallatraBox.
    /// </summary>
    public async Task DisconnectVallatraBox()
    {
        timer.Stop();

        if (_ComPort != null)
        {
            
            if (_ComPort.IsOpen)
            {
                await Task.Run(() =>
                {
                    byte[] command = { 0xFF, 0xFF, 0x03 };
                    _ComPort.Write(command, 0, command.Length);
                    _ComPort.Close();
                });

                IsUnplug = false;
                IsVallatraBoxFind = false;
            }
        }

        await Appli.Disconnection.Disconnect();

        if (_ComPort != null)
        {
            _ComPort?.Close();
            _ComPort = null;
        }
    }
}
