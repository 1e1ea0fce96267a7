/*
 * Identity model of an Rlight sensor. The static Instance is the shared copy that the information
 * text builder and the status frame read and update.
 */
namespace SolveTia.Sensors.VallatraLights.RLight
{
    public class RLightModel : VallatraLightsModel
    {
        /// <summary>
        /// Passes 11 to the VallatraLightsModel base constructor.
        /// </summary>
        public RLightModel() : base(11)
        {
        }

        /// <summary>
        /// A zero Increment gives the generic product name. Otherwise the name includes
        /// SerialNumber.
        /// </summary>
        public override string Name => Increment == 0 ? "VallatraLights - Rlight" : ("Rlight n° " + SerialNumber);

        public override ushort ProtocolVersion { get; set; }

        public override string MacAddress { get; set; }

        public override string SSID { get; set; }

        public static RLightModel Instance { get; set; }

        public override int Variant { get; set; }

        public override int Increment { get; set; }

        public override int Branch { get; set; }

        public override int Major { get; set; }

        public override int Minor { get; set; }

        public override int Internal { get; set; }
    }
}
