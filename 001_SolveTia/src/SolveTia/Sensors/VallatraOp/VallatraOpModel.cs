/*
 * Holds what is known about one VallatraOp: identification values such as ProtocolVersion, Branch,
 * Major, Minor, Internal, MAC address, calibration factors, thresholds and the network list, plus
 * the latest measurements, histogram and AsservissmentTable. The data, status and table frames
 * write the static Instance, and the computer and the information builder read it. The
 * identification frame instead builds a separate object and hands it back through GetSensor
 * without setting Instance.
 */
namespace SolveTia.Sensors.VallatraOp
{
    #region VallatraOp properties
    /// <summary>
    /// Class is instance of VallatraOp
    /// </summary>
    public class VallatraOpModel : SensorModel
    {
        /// <summary>
        /// The table is pre-sized to 501 entries, the count the table frame decodes, and that frame
        /// replaces it wholesale.
        /// </summary>
        public float[] AsservissmentTable { get; set; } = new float[501];
        /// <summary>
        /// The histogram starts empty and is replaced by the 512-value list from each data frame.
        /// </summary>
        public List<ushort> Histogram { get; set; } = [];
        public VallatraOpModel() : base(5) { }
        public override string Name
        {
            get
            {
                // A zero Increment yields the bare name without a serial number.
                if (this.Increment != 0)
                {
                    return "VallatraOp n° " + this.SerialNumber;
                }
                else
                {
                    return "VallatraOp";
                }
            }
        }
        public override ushort ProtocolVersion { get; set; }
        public int BatteryLevel { get; set; }
        public static VallatraOpModel Instance { get; set; }
        public override int Variant { get; set; }
        public override int Increment { get; set; }
        public override int Branch { get; set; }
        public override int Major { get; set; }
        public override int Minor { get; set; }
        public override int Internal { get; set; }
        public override string MacAddress { get; set; }
        public RESTITUTION_DATAS_MODE RestitutionDatasMode { get; set; }
        public double CalibrationFactorEnergy { get; set; }
        public double CalibrationFactorDoseRate { get; set; }
        public string ConformityDate { get; set; }
        public double ThresholdDoseRateLevel1 { get; set; }
        public double ThresholdDoseRateLevel2 { get; set; }
        public double ThresholdCumulativeDoseLevel1 { get; set; }
        public double ThresholdCumulativeDoseLevel2 { get; set; }
        public ushort AdcMeasure { get; set; }
        public ushort t1 { get; set; }
        public ushort t2 { get; set; }
        public short SiPMRegulation { get; set; }
        public string CryptoDevice { get; set; }
        public string IdLicence { get; set; }
        public string WebUrl { get; set; }
        public int NumberOfWifis { get; set; }
        /// <summary>
        /// ListOfWifis has no initializer, so it stays null until an identification frame with
        /// protocol 1 or 2 assigns a list.
        /// </summary>
        public List<string> ListOfWifis { get; set; }
        public int Timestamp { get; set; }
        public int CPS { get; set; }
        public float Ded_HP_10 { get; set; }
        public double Ded_HP_0_07 { get; set; }
        public int TotalNumberOfCounts { get; set; }
        public ulong TotalSumofIntegrals { get; set; }
        public int Gap
        {
            get; set;
        }
        public int SipmTension { get; set; }
        public int RegulationSipmTension { get; set; }
        public int RegulationSipmMode { get; set; }
        public float SipmTemperature { get; set; }
        public string OptionalNTP { get; set; }
    }
    #endregion
}
