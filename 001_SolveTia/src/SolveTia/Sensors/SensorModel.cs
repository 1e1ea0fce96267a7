/*
 * Abstract base for sensors. Subclasses supply the name, protocol, MAC address, identity numbers
 * and version numbers, and the base builds a serial number and firmware string from them. Product
 * is fixed by the constructor. Mode, status, last response and logs are plain settable state.
 */
using SolveTia.Sensors.Trames.TrameReceived;

namespace SolveTia.Sensors
{
    // CLASSE ABSTRAITE DE LA CLASSE ENFANTS XIUM
    public abstract class SensorModel
    {

        public SensorModel(int product){
            Product = product;
        }

        public abstract string Name { get; }

        public string SerialNumber
        {
            get
            {
                // Example: Product 3, Variant 1 and Increment 42 give "0301-000042". PadLeft never
                // truncates, so wider values make the string longer.
                string prod = Product.ToString().PadLeft(2, '0');
                string var = Variant.ToString().PadLeft(2, '0');
                string inc = Increment.ToString().PadLeft(6, '0');
                return prod + var + "-" + inc;
            }
        }

        public abstract ushort ProtocolVersion { get; set; }
        public abstract string MacAddress { get; set; }
        public abstract int Variant { get; set; }
        public abstract int Increment { get; set; }
        public int Product { get; }
        public abstract int Branch { get; set; }
        public abstract int Major { get; set; }
        public abstract int Minor { get; set; }
        public abstract int Internal { get; set; }
        public string Firmware { get => $"{Branch}.{Major}.{Minor}.{Internal}"; }

        public SENSOR_OPERATING_MODE OperatingMode { get; set; }

        public SENSOR_STATUT Statut { get; set; }

        public TrameResponse LastTrameResponse { get; set; }

        public List<string> LogsList { get; set; }
    }
}
