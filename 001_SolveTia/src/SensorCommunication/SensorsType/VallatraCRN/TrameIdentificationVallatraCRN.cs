/*
 * Decodes a VallatraCRN identification frame into a new VallatraCrnModel. It reads fixed-offset
 * calibration, background-noise and timing fields, then a zero-terminated web URL and optional NTP
 * string, then a Wi-Fi count and that many SSIDs. IsCompletedTrame must accept the buffer first;
 * if it does not, the model stays null and GetSensor returns null. ProtocolVersion is not read
 * here, unlike the VallatraBox frame. A successful parse sets ConnectionView's connecting product
 * identifier to CRN.
 */
using System;
using System.Linq;
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Converters.TypesConverters;
using SolveTia.Views.ConnectionViews;

namespace SolveTia.Sensors.VallatraCRN
{
    public class TrameIdentificationVallatraCRN : TrameIdentification
    {
        private readonly VallatraCrnModel _vallatraCrn;

        public TrameIdentificationVallatraCRN(byte[] tab)
        {
            // Only a frame whose variable tail is complete is parsed, so the string and SSID reads
            // stay inside the buffer.
            if (IsCompletedTrame(tab))
            {
                _vallatraCrn = new VallatraCrnModel();

                ConnectionView.Instance.ConnectingProductIdentifier = (int)SENSOR_TYPE.CRN;
                _vallatraCrn.Variant = Convert.ToInt32(tab[3]);
                // BitConverter uses the machine's byte order here.
                var byteIncrement = tab.Skip(4).Take(4).ToArray();
                _vallatraCrn.Increment = BitConverter.ToInt32(byteIncrement, 0);
                _vallatraCrn.Branch = Convert.ToInt32(tab[8]);
                _vallatraCrn.Major = Convert.ToInt32(tab[9]);
                _vallatraCrn.Minor = Convert.ToInt32(tab[10]);
                _vallatraCrn.Internal = Convert.ToInt32(tab[11]);
                _vallatraCrn.MacAddress = BytesConverters.ConvertBytesArraytoMacAddress(tab, 12, 6);
                _vallatraCrn.CalibrationFactor = BytesConverters.ConvertBytesArrayToFloat(tab, 18, 4);
                string tempConf = DateConverters.ConvertTimestampToString_DD_MM_YYYY(BitConverter.ToInt32(tab.Skip(22).Take(4).ToArray(), 0));
                // An empty converted date is shown as "-".
                _vallatraCrn.ConformityDate = (string.IsNullOrEmpty(tempConf)) ? "-" : tempConf;
                _vallatraCrn.BackgroundNoiseFactor = BytesConverters.ConvertBytesArrayToFloat(tab, 26, 4);
                // The background-noise factor date is stored the same way as the conformity date,
                // with "-" when empty.
                string tempDateFact = DateConverters.ConvertTimestampToString_DD_MM_YYYY(BitConverter.ToInt32(tab.Skip(30).Take(4).ToArray(), 0));
                _vallatraCrn.BackgroundNoiseFactorDate = (string.IsNullOrEmpty(tempDateFact)) ? "-" : tempDateFact;
                _vallatraCrn.EchantillonnageBackgroundNoisePeriod = BitConverter.ToUInt16(tab.Skip(34).Take(2).ToArray(), 0);
                _vallatraCrn.RestitutionDatas = BitConverter.ToUInt16(tab.Skip(36).Take(2).ToArray(), 0);
                // Bytes 38 to 41 and byte 46 are not read. The duration is at 42 to 45, and the
                // Wi-Fi option at 47 is true for any nonzero byte.
                _vallatraCrn.DetectionDuration = BitConverter.ToUInt32(tab.Skip(42).Take(4).ToArray(), 0);
                _vallatraCrn.WifiOptionConfiguration = BitConverter.ToBoolean(tab.Skip(47).Take(1).ToArray(), 0);
                _vallatraCrn.IdLicence = BytesConverters.ConvertBytesArrayToUInt32(tab, 48, 16);
                // The strings start at 64 here, four bytes later than in the VallatraBox frame.
                _vallatraCrn.WebUrl = BytesConverters.ConvertBytesArrayToAscii(tab, 64);
                // Length + 1 skips the zero terminator; for a 5-character URL, NTP begins at 70.
                var indexTemp = 64 + _vallatraCrn.WebUrl.Length + 1;
                _vallatraCrn.OptionalNtp = BytesConverters.ConvertBytesArrayToAscii(tab, indexTemp);
                var indexStart = indexTemp + _vallatraCrn.OptionalNtp.Length + 1;
                _vallatraCrn.NumberOfWifis = Convert.ToInt32(tab[indexStart]);
                _vallatraCrn.ListOfWifis = [];
                var tempTab = tab.Skip(indexStart + 1).ToArray();
                var indexWifi = 0;

                // Each SSID is read one byte past indexWifi, and the index then moves by its
                // length plus 2. With SSIDs "net" and "x", the reads are at 1 and 6.
                for (var i = 0; i < _vallatraCrn.NumberOfWifis; i++)
                {
                    _vallatraCrn.ListOfWifis.Add(BytesConverters.ConvertBytesArrayToAscii(tempTab, indexWifi + 1));
                    indexWifi += _vallatraCrn.ListOfWifis.Last().Length + 2;
                }

                // Size spans the entire buffer.
                Size = tab.Length;
            }
        }

        /// <summary>
        /// From the SIZE_TRAME_RIUMCRN.SSID offset, there must be a first zero and then a second
        /// zero followed by at least one byte, which is read as the Wi-Fi count. From the second
        /// zero onward there must be at least count + 1 zeros: the NTP terminator plus one per
        /// SSID.
        /// </summary>
        private bool IsCompletedTrame(byte[] tab)
        {
            if (tab.Length <= (int)SIZE_TRAME_RIUMCRN.SSID) return false;

            var tempTab = tab.Skip((int)SIZE_TRAME_RIUMCRN.SSID).ToArray();

            if (tempTab.Count(t => t is 0) < 1) return false;

            var index = tempTab.ToList().FindIndex(t => t is 0);

            tempTab = tempTab.Skip(index + 1).ToArray();

            var indexSecondZero = tempTab.ToList().FindIndex(t => t is 0);

            if (tempTab.Skip(indexSecondZero).ToArray().Length <= 1) return false;

            var numberOfWiFi = Convert.ToInt32(tempTab[indexSecondZero + 1]);

            return !(tempTab.Count(t => t is 0) < numberOfWiFi + 1);
        }

        /// <summary>
        /// Null if the frame was rejected.
        /// </summary>
        public override SensorModel GetSensor()
        {
            return _vallatraCrn;
        }
    }
}
