/*
 * Identity model of an Rusb sensor. The static Instance is the shared copy that the information
 * text builder and the status frame use.
 */
namespace SolveTia.Sensors.VallatraLights.RUSB
{
    public class RUsbModel : VallatraLightsModel
    {
        /// <summary>
        /// Passes 12 to the VallatraLightsModel base constructor.
        /// </summary>
        public RUsbModel() : base(12)
        {
        }

        public override ushort ProtocolVersion { get; set; }

        /// <summary>
        /// A zero Increment gives the generic product name. Otherwise the name includes
        /// SerialNumber.
        /// </summary>
        public override string Name => Increment == 0 ? "VallatraLights - Rusb" : ("Rusb n° " + SerialNumber);

        public override string MacAddress { get; set; }

        public override string SSID { get; set; }

        public static RUsbModel Instance { get; set; }

        public override int Variant { get; set; }

        public override int Increment { get; set; }

        public override int Branch { get; set; }

        public override int Major { get; set; }

        public override int Minor { get; set; }

        public override int Internal { get; set; }
    }
}
