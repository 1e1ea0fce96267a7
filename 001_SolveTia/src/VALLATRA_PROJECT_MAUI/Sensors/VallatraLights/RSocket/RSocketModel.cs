/*
 * Identity model of an Rsocket sensor. The static Instance is the shared copy that the information
 * text builder reads.
 */
namespace SolveTia.Sensors.VallatraLights.RSocket
{
    public class RSocketModel : VallatraLightsModel
    {
        /// <summary>
        /// Passes 19 to the VallatraLightsModel base constructor.
        /// </summary>
        public RSocketModel() : base(19)
        {
        }

        /// <summary>
        /// A zero Increment gives the generic product name. Otherwise the name includes
        /// SerialNumber.
        /// </summary>
        public override string Name => Increment == 0 ? "VallatraLights - Rsocket" : ("Rsocket n° " + SerialNumber);

        public override ushort ProtocolVersion { get; set; }

        public override string MacAddress { get; set; }

        public override string SSID { get; set; }

        public static RSocketModel Instance { get; set; }

        public override int Variant { get; set; }

        public override int Increment { get; set; }

        public override int Branch { get; set; }

        public override int Major { get; set; }

        public override int Minor { get; set; }

        public override int Internal { get; set; }
    }
}
