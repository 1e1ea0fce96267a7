using SolveTia.Sensors;

namespace SolveTia.Sensors.VallatraLights
{
    /// <summary>
    /// VallatraLights Modele
    /// </summary>
    /// <seealso cref="SolveTia.Sensors.SensorModel" />
    public abstract class VallatraLightsModel : SensorModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VallatraLightsModel"/> class.
        /// </summary>
        /// <param name="product">The product.</param>
        protected VallatraLightsModel(int product) : base(product) { }
        /// <summary>
        /// Gets or sets the ssid.
        /// </summary>
        public abstract string SSID { get; set; }
        /// <summary>
        /// Gets or sets the channel wifi.
        /// </summary>
        public ushort ChannelWifi { get; set; }
        /// <summary>
        /// Gets or sets the number of connection.
        /// </summary>
        public ushort NumberOfConnection { get; set; }
    }
}
