/*
 * Decodes a VallatraBox identification frame into a new VallatraBoxModel. It first reads
 * fixed-offset header fields, then two zero-terminated strings (web URL and optional NTP), then a
 * Wi-Fi count and that many SSIDs. IsCompletedTrame checks that enough zero terminators have
 * arrived before any parsing starts. If the frame is incomplete, the model stays null, Size is not
 * set and GetSensor returns null. A successful parse also sets the connecting product identifier
 * on ConnectionView as a side effect.
 */
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Converters.TypesConverters;
using SolveTia.Views.ConnectionViews;
using System;
using System.Linq;

namespace SolveTia.Sensors.VallatraBox
{
    public class TrameIdentificationVallatraBox : TrameIdentification
    {
        private readonly VallatraBoxModel _vallatraBox;

        public TrameIdentificationVallatraBox(byte[] tab)
        {
            // Parsing only runs once the variable-length tail is complete; this prevents the
            // string and SSID reads from running past the buffer.
            if (IsCompletedTrame(tab))
            {
                _vallatraBox = new VallatraBoxModel();

                ConnectionView.Instance.ConnectingProductIdentifier = (int)SENSOR_TYPE.RIUMBOX;
                _vallatraBox.ProtocolVersion = tab[1];
                _vallatraBox.Variant = Convert.ToInt32(tab[3]);
                // BitConverter reads in the machine's byte order, unlike the BytesConverters
                // helpers used for other fields.
                var byteIncrement = tab.Skip(4).Take(4).ToArray();
                _vallatraBox.Increment = BitConverter.ToInt32(byteIncrement, 0);
                _vallatraBox.Branch = Convert.ToInt32(tab[8]);
                _vallatraBox.Major = Convert.ToInt32(tab[9]);
                _vallatraBox.Minor = Convert.ToInt32(tab[10]);
                _vallatraBox.Internal = Convert.ToInt32(tab[11]);
                _vallatraBox.MacAddress = BytesConverters.ConvertBytesArraytoMacAddress(tab, 12, 6);
                _vallatraBox.CalibrationFactor = BytesConverters.ConvertBytesArrayToFloat(tab, 18, 4);
                var tempConf = DateConverters.ConvertTimestampToString_DD_MM_YYYY(BitConverter.ToInt32(tab.Skip(22).Take(4).ToArray(), 0));
                // When the timestamp converter gives null or empty text, "-" is stored instead.
                _vallatraBox.ConformityDate = string.IsNullOrEmpty(tempConf) ? "-" : tempConf;
                _vallatraBox.RestitutionDatas = BitConverter.ToUInt16(tab.Skip(26).Take(2).ToArray(), 0);
                _vallatraBox.Threshold1DoseRate = BytesConverters.ConvertBytesArrayToFloat(tab, 28, 4);
                _vallatraBox.Threshold2DoseRate = BytesConverters.ConvertBytesArrayToFloat(tab, 32, 4);
                _vallatraBox.ThresholdDose = BytesConverters.ConvertBytesArrayToFloat(tab, 36, 4);
                _vallatraBox.ThresholdDoseTime = BytesConverters.ConvertBytesArrayToUInt32(tab, 40, 4);
                _vallatraBox.IdLicence = BytesConverters.ConvertBytesArrayToUInt32(tab, 44, 16);
                _vallatraBox.WebUrl = BytesConverters.ConvertBytesArrayToAscii(tab, 60);
                // The NTP string starts one byte after the URL's terminator; for example, a
                // 3-character URL at 60 puts NTP at 64.
                var indexTemp = 60 + _vallatraBox.WebUrl.Length + 1;
                _vallatraBox.OptionalNTP = BytesConverters.ConvertBytesArrayToAscii(tab, indexTemp);
                var indexStart = indexTemp + _vallatraBox.OptionalNTP.Length + 1;
                _vallatraBox.NumberOfWifis = Convert.ToInt32(tab[indexStart]);
                _vallatraBox.ListOfWifis = [];
                // The SSID area is copied out so the SSID offsets count from zero.
                var tempTab = tab.Skip(indexStart + 1).ToArray();
                var indexWifi = 0;

                // Each SSID is read one byte past indexWifi, and the index then advances by its
                // length plus 2. For SSIDs "ab" then "xyz", the reads happen at offsets 1 and 5.
                for (var i = 0; i < _vallatraBox.NumberOfWifis; i++)
                {
                    _vallatraBox.ListOfWifis.Add(BytesConverters.ConvertBytesArrayToAscii(tempTab, indexWifi + 1));
                    indexWifi += _vallatraBox.ListOfWifis.Last().Length + 2;
                }

                // Size covers the whole buffer, including the variable tail.
                Size = tab.Length;
            }
        }

        /// <summary>
        /// Starting at the SIZE_TRAME_RIUMBOX.SSID offset, the frame needs a first zero (end of the
        /// URL), a second zero (end of NTP) followed by at least the count byte, and at least count
        /// + 1 zeros counted from the second zero onward. That is one zero for the NTP terminator
        /// plus one per SSID.
        /// </summary>
        private bool IsCompletedTrame(byte[] tab)
        {
            if (tab.Length <= (int)SIZE_TRAME_RIUMBOX.SSID) return false;

            var tempTab = tab.Skip((int)SIZE_TRAME_RIUMBOX.SSID).ToArray();

            if (tempTab.Count(t => t is 0) < 1) return false;

            var index = tempTab.ToList().FindIndex(t => t is 0);

            tempTab = tempTab.Skip(index + 1).ToArray();

            var indexSecondZero = tempTab.ToList().FindIndex(t => t is 0);

            if (tempTab.Skip(indexSecondZero).ToArray().Length <= 1) return false;

            var numberOfWiFi = Convert.ToInt32(tempTab[indexSecondZero + 1]);

            return !(tempTab.Count(t => t is 0) < numberOfWiFi + 1);
        }

        /// <summary>
        /// Returns null when the constructor rejected the frame.
        /// </summary>
        public override SensorModel GetSensor()
        {
            return _vallatraBox;
        }
    }
}
