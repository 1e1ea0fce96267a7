using System.IO.Ports;
using System.Text.RegularExpressions;
using SolveTia.Sensors.Trames;
using SolveTia.Appli;
using System.Runtime.CompilerServices;
using Windows.Devices.Enumeration;
using Windows.Devices.SerialCommunication;

namespace SolveTia.Services
{
    /// <summary>
    /// All state is static: one port, one receive buffer and one check timer, shared by every
    /// instance.
    /// </summary>
    public class UsbService : DependencyServices.IUsb
    {
        /// <summary>
        /// A device Id matches when it contains both the VID and the PID text. The RadConnect pair
        /// uses the same values as the esp32S3 pair.
        /// </summary>
        private static readonly Regex _vidEsp32S3 = new Regex("VID_10C4");                  // Valeur du VID de l'esp32S3
        private static readonly Regex _pidEsp32S3 = new Regex("PID_EA60");                  // Valeur du PID de l'esp32S3
        private static readonly Regex _vidEsp32 = new Regex("VID_0403");                    // Valeur du VID de l'esp32
        private static readonly Regex _pidEsp32 = new Regex("PID_6001");                    // Valeur du PID de l'esp32
        private static readonly Regex _vidRadConnect = new Regex("VID_10C4");               // Valeur du VID de l'esp32-S3
        private static readonly Regex _pidRadConnect = new Regex("PID_EA60");               // Valeur du PID de l'esp32-S3
        /// <summary>
        /// Bytes build up across DataReceived calls until a full frame is consumed.
        /// </summary>
        private static byte[] _mybuffer = new byte[0];                                      // Contient toutes les données recues d'un capteur
        private static SerialPort _usbPort;                                                 // Port serie
        private static int _incr;                                                           // Compteur de trames usb en erreur
        private static System.Timers.Timer _timer;                                          // Timer USB port check

        public async Task<bool> SendToSensor(byte[] trame)
        {
            // Envoi d'une trame de type SerialComand
            try
            {
                // Returns false when no port is open or when the write throws.
                if (_usbPort != null && _usbPort.IsOpen)
                {
                    _usbPort.Write(trame, 0, trame.Length);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public bool GetUsbPortState()
        {
            return _usbPort != null && _usbPort.IsOpen;
        }

        public void Disconnect()
        {
            // Déconnecte la carte Esp32 en cours et RAZ de la liste des commandes
            _timer?.Stop();                     // Le port n'est plus à surveiller : sinon le timer déconnecte le capteur branché ensuite
            _usbPort?.Close();
            ClearBuffer();
        }

        public void ClearBuffer()
        {
            // RAZ du buffer commun à toutes les cartes Esp32
            _mybuffer = new byte[0];
        }

        /// <summary>
        /// The first listed device matching a VID/PID pair is opened. Any exception returns false.
        /// </summary>
        public async Task<bool> ConnectSensor()
        {
            try
            {
                // Scrute les ports série pour la connexion des capteurs
                var deviceInfoCollection = await DeviceInformation.FindAllAsync(SerialDevice.GetDeviceSelector());
                foreach (DeviceInformation deviceInfo in deviceInfoCollection)
                {
                    if ((_vidEsp32S3.IsMatch(deviceInfo.Id) && _pidEsp32S3.IsMatch(deviceInfo.Id)) || (_vidEsp32.IsMatch(deviceInfo.Id) && _pidEsp32.IsMatch(deviceInfo.Id)) || (_vidRadConnect.IsMatch(deviceInfo.Id) && _pidRadConnect.IsMatch(deviceInfo.Id)))
                    {
                        // Trouve le port USB correspodant au VID et PID.
                        var device = await SerialDevice.FromIdAsync(deviceInfo.Id);
                        string comNum = "";
                        // When FromIdAsync returns null, this device is skipped and the loop goes
                        // on to the next one.
                        if (device != null)
                        {
                            comNum = device.PortName;
                            // The WinRT handle is released before SerialPort opens the same port
                            // by name, since a serial port accepts one open handle at a time.
                            device.Dispose();


                            // Initialisation du port USB
                            _incr = 0;                                                          // Nouvelle connexion : le compteur de trames en erreur repart de zéro
                            _usbPort = new SerialPort();
                            // Hooked before Open so no incoming bytes are missed.
                            _usbPort.DataReceived += UsbPort_DataReceived;                          // Evenement de reception
                            _usbPort.PortName = comNum;
                            _usbPort.BaudRate = 115200;
                            _usbPort.DataBits = 8;
                            _usbPort.StopBits = StopBits.One;

                            _usbPort.Open();                                                    // Ouverture du port USB

                            // Envoi trame connexion
                            byte[] msg = TramesService.Instance.Serialize(0xF0, null, null);
                            _usbPort.Write(msg, 0, msg.Length);

                            // Each call creates and starts a new 3-second timer.
                            VerifyComPortIsOpened();    // Timer de verification du port serie

                            return await Task.FromResult(true);
                        }
                    }
                }
                return await Task.FromResult(false);
            }
            catch (System.Exception)
            {
                return await Task.FromResult(false);
            }
        }

        /// <summary>
        /// SerialPort raises this on a worker thread, not on the main thread.
        /// </summary>
        private void UsbPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                if (_usbPort != null && _usbPort.IsOpen)
                {
                    SerialPort sb = (SerialPort)sender;
                    if (sb != null && sb.IsOpen)
                    {
                        // Récupère la trame et l'ajoute au buffer
                        int nb = sb.BytesToRead;
                        byte[] rx = new byte[nb];
                        sb.Read(rx, 0, nb);
                        // New bytes are appended after the unread ones. For example, 5 buffered +
                        // 3 received = 8.
                        byte[] temp = new byte[_mybuffer.Length + rx.Length];

                        _mybuffer.CopyTo(temp, 0);
                        rx.CopyTo(temp, _mybuffer.Length);

                        _mybuffer = temp;

                        if (_mybuffer.Length != 0)
                        {
                            // Cherche la trame à traiter (Type du capteur connue et payload complète) et retourne
                            // le nombre d'octets non valables au début du buffer à enlever.
                            var byteToTrucate = TramesService.Instance.DeserializeTrame(_mybuffer).Result;
                            // -1 drops the whole buffer. A positive count drops that many leading
                            // bytes, so 3 out of 10 leaves 7. Zero keeps everything and waits for
                            // more data.
                            if (byteToTrucate == -1)
                            {
                                _mybuffer = new byte[0];
                            }
                            else if (byteToTrucate > 0)
                            {
                                _mybuffer = _mybuffer.Skip(byteToTrucate).ToArray();
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                // _incr is reset only in ConnectSensor, so the recovery below runs once per
                // connection and later errors are only counted.
                _incr++;
                if (_incr == 1) // Si on a déjà deconnecter le capteur, ne fait rien jusqu'à la prochaine connexion.
                {
                    ClearBuffer();                    // Vide le buffer de réception
                    // SendToSensor contains no await, so each call finishes synchronously despite
                    // not being awaited.
                    SendToSensor(TramesService.Instance.Serialize(0xDE, null, null));       // Vide le buffer commun du capteur (clear trame incomplète)
                    SendToSensor(TramesService.Instance.Serialize(0xFE, null, null));
                }
            }
        }

        /// <summary>
        /// AutoReset makes Elapsed fire every 3000 ms on a thread-pool thread until Stop is called.
        /// </summary>
        public static void VerifyComPortIsOpened()
        {
            // Timer Declaration
            _timer = new System.Timers.Timer();
            _timer.Interval = 3000;                                             // Timer à 3 secondes
            _timer.Elapsed += Timer_Elapsed;
            _timer.AutoReset = true;
            _timer.Enabled = true;
        }

        public void TimerStop()
        {
            _timer.Stop();
        }

        /// <summary>
        /// Expects _usbPort to be set, since the timer is only started after the port is created.
        /// </summary>
        private static void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Verification si le port reste ouvert
            if (_usbPort.IsOpen && _usbPort.BytesToRead < 0) _usbPort.Close();    // Appareil débranché : Linux laisse le port « ouvert » (BytesToRead = -1), Windows le ferme
            // The timer stops first so it does not fire again. The disconnection is queued on the
            // main thread and not awaited here.
            if (!_usbPort.IsOpen)
            {
                _timer.Stop();
                MainThread.BeginInvokeOnMainThread(async () => { await Appli.Disconnection.Disconnect(); });
            }
        }
    }
}
