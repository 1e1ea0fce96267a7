/*
 * Stores the identification fields and live measurements of a VallatraBox sensor. The static
 * Instance is the current box: data frames write measurements into it, and the information creator
 * reads it. Identification parsing fills a separate new model with values from the frame. Wi-Fi
 * names are kept as a count plus a list, which parsing fills with the same number of entries.
 */
using System.Collections.Generic;

namespace SolveTia.Sensors.VallatraBox
{
    public class VallatraBoxModel : SensorModel
    {
        /// <summary>
        /// Registers the model with the base as the RIUMBOX sensor type.
        /// </summary>
        public VallatraBoxModel() : base((int)SENSOR_TYPE.RIUMBOX)
        {
        }

        /// <summary>
        /// A zero Increment gives the plain name; otherwise the base SerialNumber is appended.
        /// </summary>
        public override string Name => Increment != 0 ? "VallatraBox n° " + SerialNumber : "VallatraBox";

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
        /// Two bytes read from offset 26 of the identification frame and shown through the time
        /// converter.
        /// </summary>
        public ushort RestitutionDatas
        {
            get;
            set;
        }
        /// <summary>
        /// Holds "-" when the frame's timestamp converts to empty text.
        /// </summary>
        public string ConformityDate
        {
            get;
            set;
        }
        public uint Horodatage
        {
            get;
            set;
        }
        public ushort MeasureDuration
        {
            get;
            set;
        }
        /// <summary>
        /// Cps, DoseRate and Temperature are updated by each data frame.
        /// </summary>
        public uint Cps
        {
            get;
            set;
        }
        public float DoseRate
        {
            get;
            set;
        }
        public float Temperature
        {
            get;
            set;
        }
        /// <summary>
        /// Decoded from the identification frame's bytes at offset 44.
        /// </summary>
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
        public string OptionalNTP
        {
            get;
            set;
        }
        public int NumberOfWifis
        {
            get;
            set;
        }
        /// <summary>
        /// Filled in frame order, with one entry per counted SSID.
        /// </summary>
        public List<string> ListOfWifis
        {
            get;
            set;
        }
        /// <summary>
        /// The shared current box that the data frames and the information creator rely on; it must
        /// be set before they run.
        /// </summary>
        public static VallatraBoxModel Instance
        {
            get;
            set;
        }

        public float Threshold1DoseRate
        {
            get; set;
        }

        public float Threshold2DoseRate
        {
            get; set;
        }

        public float ThresholdDose
        {
            get; set;
        }

        /// <summary>
        /// Formatted by TimeToMaxUnitConverter in the information text.
        /// </summary>
        public uint ThresholdDoseTime
        {
            get;
            set;
        }

        /// <summary>
        /// The Variant value comes from byte 3 of the identification frame.
        /// </summary>
        public override int Variant
        {
            get;
            set;
        }

        /// <summary>
        /// A nonzero Increment adds the serial number to Name.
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
    }
}
