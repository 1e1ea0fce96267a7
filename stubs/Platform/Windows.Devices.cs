// Stand-in for Windows.Devices.Enumeration.DeviceInformation and Windows.Devices.SerialCommunication.SerialDevice: the serial devices
// present are those listed in the environment variable SOLVETIA_SERIAL_DEVICES whose port path exists, format
// `<device id containing VID_xxxx&PID_xxxx>=<port path>;…` (e.g. `USB\VID_10C4&PID_EA60\0001=/dev/pts/3`). PortName is the port path.
using System.Collections.ObjectModel;
using Windows.Devices.Enumeration;

namespace Windows.Devices.Enumeration
{
    public sealed class DeviceInformation
    {
        internal DeviceInformation(string id, string port) { Id = id; Name = id; PortPath = port; }
        public string Id { get; }
        public string Name { get; }
        internal string PortPath { get; }

        internal static List<DeviceInformation> Listed()
        {
            var list = new List<DeviceInformation>();
            foreach (var entry in (Environment.GetEnvironmentVariable("SOLVETIA_SERIAL_DEVICES") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                int eq = entry.LastIndexOf('=');
                if (eq > 0 && eq < entry.Length - 1) list.Add(new DeviceInformation(entry[..eq].Trim(), entry[(eq + 1)..].Trim()));
            }
            return list;
        }

        // The selector is the one SerialDevice.GetDeviceSelector() returns: every serial device present.
        public static Task<DeviceInformationCollection> FindAllAsync(string aqsFilter) =>
            Task.Run(() => new DeviceInformationCollection(Listed().Where(d => File.Exists(d.PortPath)).ToList()));
    }

    public sealed class DeviceInformationCollection : ReadOnlyCollection<DeviceInformation>
    {
        internal DeviceInformationCollection(IList<DeviceInformation> list) : base(list) { }
    }
}

namespace Windows.Devices.SerialCommunication
{
    public sealed class SerialDevice : IDisposable
    {
        private SerialDevice(string portName) { PortName = portName; }
        public string PortName { get; }

        public static string GetDeviceSelector() =>
            "System.Devices.InterfaceClassGuid:=\"{86E0D1E0-8089-11D0-9CE4-08003E301F73}\" AND System.Devices.InterfaceEnabled:=System.StructuredQueryType.Boolean#True";

        // null when the device is not (or no longer) present, as WinRT does.
        public static Task<SerialDevice> FromIdAsync(string deviceId) => Task.Run(() =>
        {
            var d = DeviceInformation.Listed().FirstOrDefault(x => x.Id == deviceId && File.Exists(x.PortPath));
            return d == null ? null : new SerialDevice(d.PortPath);
        });

        public void Dispose() { }
    }
}
