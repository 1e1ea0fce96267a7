/*
 * Stores the identification, background-noise and measurement fields of a VallatraCRN sensor. The
 * static Instance is the current device, which data frames update and the information creator
 * reads. Identification parsing fills a separate new model from the frame bytes. The Wi-Fi count
 * and list are set together during parsing, with one list entry per counted SSID.
 */
using System.Collections.Generic;

namespace SolveTia.Sensors.VallatraCRN
{
    public class VallatraCrnModel : SensorModel
    {
        /// <summary>
        /// Name is plain when Increment is zero; otherwise it includes the base SerialNumber.
        /// </summary>
        public override string Name => Increment != 0 ? "VallatraCRN n° " + SerialNumber : "VallatraCRN";

        public override ushort ProtocolVersion
        {
            get;
            set;
        }

        public override string MacAddress
        {
            get;
            set;
        }
        public float CalibrationFactor
        {
            get;
            set;
        }
        /// <summary>
        /// "-" stands in when the timestamp converts to empty text.
        /// </summary>
        public string ConformityDate
        {
            get;
            set;
        }

        public float BackgroundNoiseFactor
        {
            get;
            set;
        }
        /// <summary>
        /// Same "-" rule as the conformity date.
        /// </summary>
        public string BackgroundNoiseFactorDate
        {
            get;
            set;
        }
        /// <summary>
        /// Two bytes from offset 34, shown through the time converter.
        /// </summary>
        public ushort EchantillonnageBackgroundNoisePeriod
        {
            get;
            set;
        }
        public ushort RestitutionDatas
        {
            get;
            set;
        }
        /// <summary>
        /// Read from bytes 42 to 45 of the identification frame.
        /// </summary>
        public uint DetectionDuration
        {
            get;
            set;
        }
        /// <summary>
        /// True for any nonzero byte at offset 47.
        /// </summary>
        public bool WifiOptionConfiguration
        {
            get;
            set;
        }
        public uint IdLicence
        {
            get;
            set;
        }
        public string WebUrl
        {
            get;
            set;
        }
        public string OptionalNtp
        {
            get;
            set;
        }
        public int NumberOfWifis
        {
            get;
            set;
        }
        public List<string> ListOfWifis
        {
            get;
            set;
        }
        public uint Cps
        {
            get;
            set;
        }

        /// <summary>
        /// Each data frame replaces this value, and the data view has its own refresh for it.
        /// </summary>
        public float AlertThresholdCalculated
        {
            get;
            set;
        }

        public override int Variant
        {
            get;
            set;
        }

        /// <summary>
        /// A nonzero Increment makes Name include the serial number.
        /// </summary>
        public override int Increment
        {
            get;
            set;
        }

        public override int Branch
        {
            get;
            set;
        }

        public override int Major
        {
            get;
            set;
        }

        public override int Minor
        {
            get;
            set;
        }

        public override int Internal
        {
            get;
            set;
        }


        /// <summary>
        /// Registers the model with the base as the CRN sensor type.
        /// </summary>
        public VallatraCrnModel() : base((int)SENSOR_TYPE.CRN)
        {
        }

        /// <summary>
        /// The shared current CRN device; it must be set before data frames or the summary builder
        /// use it.
        /// </summary>
        public static VallatraCrnModel Instance 
        { 
            get; 
            set; 
        }

        public float Threshold1DoseRate
        {
            get;
            set;
        }

        public float Threshold2DoseRate
        {
            get;
            set;
        }

        public float ThresholdDose
        {
            get;
            set;
        }

        public uint ThresholdDoseTime
        {
            get;
            set;
        }
    }
}
