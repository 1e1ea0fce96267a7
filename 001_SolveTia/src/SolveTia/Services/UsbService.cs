/*
 * Finds the serial device whose ID matches the stick model's VID and PID, opens it at 115200 baud
 * 8N1, and exchanges ASCII text with it. ConnectStick runs VerifyDeviceVidPid, which sets PortName
 * and IsStickFind, then InitStick opens the port and sends "CAL_DATE?". Only the receive handler
 * sets IsC1Valide, and InitStick checks that flag once its waits are done. On success a 3-second
 * timer watches the port and calls DisconnectStick when the port closes. On failure InitStick
 * clears its state and starts again.
 */
using SolveTia.Appli;
using System.IO.Ports;
using System.Text.RegularExpressions;
using Syncfusion.Maui.DataGrid.Helper;
using System.Text;
using SolveTia.Sensors.Stick;
using Windows.Devices.Enumeration;
using Windows.Devices.SerialCommunication;

namespace SolveTia.Services
{
    public class UsbStickService
    {
        private SerialPort _ComPort;
        /// <summary>
        /// Set by VerifyDeviceVidPid and read by InitStick, so a successful lookup must come first.
        /// </summary>
        private string PortName;
        /// <summary>
        /// Becomes true only when a device matches, is read by ConnectStick, and is reset by
        /// DisconnectStick.
        /// </summary>
        private bool IsStickFind;
        /// <summary>
        /// Reset at the start of each InitStick and set by the receive handler when a chunk, after
        /// trimming, starts with "C1,".
        /// </summary>
        private bool IsC1Valide;
        /// <summary>
        /// Lets StopScanStick send its frame only once after ScanStick.
        /// </summary>
        private bool IsScanning;
        private System.Timers.Timer timer;

        public static UsbStickService Instance { get; } = new UsbStickService();

        /// <summary>
        /// Any exception ends in DisconnectStick. Because the method is async void, callers cannot
        /// await it or see its errors.
        /// </summary>
        private async void InitStick()
        {
            try
            {
                // Initialisation du port USB
                IsC1Valide = false;
                _ComPort = new SerialPort();
                // The handler is attached before Open, so any data that arrives right after
                // opening is handled.
                _ComPort.DataReceived += _ComPort_DataStickReceived;    // Evenement de reception
                _ComPort.PortName = PortName;
                _ComPort.BaudRate = 115200;
                _ComPort.DataBits = 8;
                _ComPort.Parity = Parity.None;
                _ComPort.StopBits = StopBits.One;
                _ComPort.Open();                                        // Ouverture du port USB

                // Registers the stick as the current sensor. The failure branch below undoes this,
                // and DisconnectStick clears StickModel.
                StickModel.Instance.UsbStick = this;
                GlobalSession.Instance.GlobalOldSensor = StickModel.Instance;

                await Task.Delay(3000);
                byte[] msg = System.Text.Encoding.ASCII.GetBytes("CAL_DATE?");
                // WriteStick itself waits about 3 s in total, so a C1 line has roughly 6 s after
                // Open to arrive before IsC1Valide is checked.
                await WriteStick(msg, false, false);

                if (IsC1Valide)
                {
                    // Timer de vérification du port
                    VerifyData();

                    // Vérifie si le port est toujours ouvert pour indiquer de la connexion
                    if (_ComPort != null && _ComPort.IsOpen)
                    {
                        MainPage.GetInstance().GoParameterPage(null, null);
                    }
                }
                else
                {
                    // Releases the port, clears the global state, and calls InitStick again on the
                    // same PortName without awaiting it. This repeats until a C1 line arrives or
                    // an exception leads to DisconnectStick.
                    _ComPort.Close();
                    _ComPort.Dispose();
                    _ComPort = null;
                    GlobalSession.Instance.GlobalOldSensor = null;
                    StickModel.Instance.IsConnect = false;
                    StickModel.Instance.UsbStick = null;
                    InitStick();
                }
            }
            catch (Exception)
            {
                DisconnectStick();
            }
        }

        /// <summary>
        /// Each event's bytes are decoded as ASCII on their own. Nothing is buffered between
        /// events, so a line split across two events is seen as two chunks.
        /// </summary>
        private void _ComPort_DataStickReceived(object sender, SerialDataReceivedEventArgs e)
        {
            SerialPort sb = (SerialPort)sender;
            int nb = sb.BytesToRead;
            byte[] rx = new byte[nb];
            sb.Read(rx, 0, nb);

            var strbuffer = Encoding.ASCII.GetString(rx);
            Regex regc1 = new Regex("^C1");
            Regex dateTAG = new Regex("CAL_DATE=");
            Regex calTAG = new Regex("CAL=");

            // The tag patterns match anywhere in the chunk, not just at its start.
            if (dateTAG.IsMatch(strbuffer))
            {
                StickModel.Instance.UpdateTrame(strbuffer);
            }
            else if (calTAG.IsMatch(strbuffer))
            {
                // The chunk contains "CAL=", so index 1 exists. The text after the first '=' must
                // be exactly "NULL" for the error popup to show.
                if (strbuffer.Split('=')[1] == "NULL")
                {
                    // DataReceived is raised on a worker thread, so the popup is opened on the
                    // main thread.
                    Device.BeginInvokeOnMainThread(() => { SolveTia.Components.Dialogs.AlertDialogPopupViewModel.Instance.OpenPopup(" ", Resources.Strings.AppRes.error_parameters_save); });
                }
            }
            else
            {
                try
                {
                    // Example: "xxC1,…" gives index 2, and the leading "xx" is cut off. An index
                    // of 0 keeps the string as it is, and -1 leaves it untouched.
                    var indexC1 = strbuffer.IndexOf("C1");

                    if (indexC1 > 0)
                    {
                        strbuffer = strbuffer.Substring(indexC1);
                    }

                    // A chunk shorter than three characters throws here. The empty catch below
                    // ignores that.
                    if (string.Concat(strbuffer[0], strbuffer[1], strbuffer[2]) == "C1,")
                    {
                        IsC1Valide = true;

                        var parsed = strbuffer.Split(",");
                        // Only lines with exactly ten comma-separated fields are forwarded, e.g.
                        // "C1,a,b,c,d,e,f,g,h,1C…". The tenth field must start with "1C".
                        if (parsed.Length == 10)
                        {
                            var check = string.Concat(parsed[9][0], parsed[9][1]);
                            if (check == "1C")
                            {
                                StickModel.Instance.UpdateTrame(strbuffer);
                            }
                        }
                    }


                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Stops the watch timer, closes the port, clears the stick state, and then runs the
        /// app-wide disconnection.
        /// </summary>
        public async Task DisconnectStick()
        {
            timer?.Stop();
            if (_ComPort.IsOpen)
            {
                // Close runs on a pool thread and is awaited, so the calling thread is not blocked
                // by it.
                await Task.Run(() =>
                {
                    _ComPort.Close();
                });
            }

            StickModel.Instance.IsConnect = false;
            StickModel.Instance.UsbStick = null;
            IsStickFind = false;
            await Disconnection.Disconnect();
        }

        /// <summary>
        /// Runs the VID/PID search first, because InitStick needs the PortName it sets.
        /// </summary>
        public async void ConnectStick()
        {
            await VerifyDeviceVidPid();

            if (IsStickFind)
            {
                InitStick();
            }
            else
            {
                // No matching device was found, so no port is opened and the global sensor is
                // cleared.
                SolveTia.Components.Dialogs.AlertDialogPopupViewModel.Instance.OpenPopup(Resources.Strings.AppRes.no_sensor_detect, Resources.Strings.AppRes.verify_sensor_connect);
                GlobalSession.Instance.GlobalOldSensor = null;
            }
        }

        private async Task<bool> VerifyDeviceVidPid()
        {
            try
            {
                var deviceInfoCollection = await DeviceInformation.FindAllAsync(SerialDevice.GetDeviceSelector());
                // The model's VID and PID strings are used as regex patterns and can match
                // anywhere in the device ID.
                var VidRegex = new Regex(StickModel.Instance.VID);
                var PidRegex = new Regex(StickModel.Instance.PID);
                foreach (DeviceInformation deviceInfo in deviceInfoCollection)
                {
                    try
                    {
                        if (VidRegex.IsMatch(deviceInfo.Id) && PidRegex.IsMatch(deviceInfo.Id))
                        {
                            // Trouve le port USB correspodant au VID et PID.
                            var device = await SerialDevice.FromIdAsync(deviceInfo.Id);
                            // If FromIdAsync returns null, this throws. The inner catch then skips
                            // that device and the loop continues.
                            PortName = device.PortName;
                            device.Dispose();
                            IsStickFind = true;
                            MainPage.GetInstance().MainFlexLayout.Content = new Views.ConnectionViews.LoadingView(6);
                            return true;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                // Returns true whether or not a device matched, so ConnectStick uses IsStickFind
                // to decide.
                return true;
            }
            catch (Exception)
            {
                // False only when the device enumeration itself throws.
                return false;
            }
        }

        public void VerifyData()
        {
            // Timer Declaration
            timer = new System.Timers.Timer();
            timer.Interval = 3000;                                             // Timer à 3 secondes
            timer.Elapsed += Timer_Elapsed;
            timer.AutoReset = true;
            timer.Enabled = true;
        }

        /// <summary>
        /// Runs every 3 s until the port is found closed.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Verification si le port reste ouvert
            if (_ComPort.IsOpen && _ComPort.BytesToRead < 0) _ComPort.Close();    // Appareil débranché : Linux laisse le port « ouvert » (BytesToRead = -1), Windows le ferme
            if (!_ComPort.IsOpen)
            {
                // The disconnect is queued on the main thread, and the timer is stopped right
                // after so no further checks run.
                MainThread.BeginInvokeOnMainThread(async () => { await DisconnectStick(); });
                timer.Stop();
            }
        }

        /// <summary>
        /// StopScanStick runs first and sends the same three-byte frame only if IsScanning is set.
        /// Then the frame is sent here and scanning is marked active.
        /// </summary>
        public void ScanStick()
        {
            StopScanStick();

            // Envoi trame connexion
            byte[] msg = new byte[] { 0xFF, 0xFF, 0x03 };

            _ComPort.Write(msg, 0, msg.Length);
            IsScanning = true;
        }

        public void StopScanStick()
        {
            byte[] msg = new byte[] { 0xFF, 0xFF, 0x03 };

            if (IsScanning)
            {
                _ComPort.Write(msg, 0, msg.Length);
                IsScanning = false;
            }
        }

        /// <summary>
        /// Does nothing and returns false if the port is null or closed. Otherwise it waits 1 s,
        /// writes the payload, waits 1 s, writes the three-byte trailer, and waits 1 s more, about
        /// 3 s in total.
        /// </summary>
        public async Task<bool> WriteStick(byte[] array, bool ack = false, bool wifisender = false)
        {
            if (_ComPort != null && _ComPort.IsOpen)
            {
                await Task.Delay(1000);
                _ComPort.Write(array, 0, array.Length);
                await Task.Delay(1000);
                byte[] msg1 = new byte[] { 0xFF, 0xFF, 0x01 };
                _ComPort.Write(msg1, 0, msg1.Length);
                await Task.Delay(1000);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the ASCII text at once, without WriteStick's waits or trailer frame, and returns
        /// true once Write returns.
        /// </summary>
        public async Task<bool> WriteBootloader()
        {
            byte[] array = System.Text.Encoding.ASCII.GetBytes("BOOTLOADER");
            _ComPort.Write(array, 0, array.Length);

            return true;
        }
    }
}
