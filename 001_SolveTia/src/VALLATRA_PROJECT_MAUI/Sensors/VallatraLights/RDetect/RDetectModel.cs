/*
 * Holds the identity and live readings of an Rdetect sensor. The static Instance is the shared
 * copy read by the information text builder and written by the data and status frames.
 */
namespace SolveTia.Sensors.VallatraLights.RDetect
{
    public class RDetectModel : VallatraLightsModel
    {
        /// <summary>
        /// Passes 10 to the VallatraLightsModel base constructor.
        /// </summary>
        public RDetectModel() : base(10)
        {
        }

        public override ushort ProtocolVersion { get; set; }

        /// <summary>
        /// An Increment of 0 gives the generic product name. Otherwise the name uses the base
        /// SerialNumber.
        /// </summary>
        public override string Name => Increment == 0 ? "VallatraLights - Rdetect" : ("Rdetect n° " + SerialNumber);

        public override string MacAddress { get; set; }

        public int DetectionLimit { get; set; }

        public override string SSID { get; set; }

        public int Timestamp { get; set; }

        public int CPS { get; set; }

        public static RDetectModel Instance { get; set; }

        public override int Variant { get; set; }

        public override int Increment { get; set; }

        public override int Branch { get; set; }

        public override int Major { get; set; }

        public override int Minor { get; set; }

        public override int Internal { get; set; }
    }
}
