/*
 * Parses an Rdetect identification frame into a new RDetectModel, which GetSensor exposes. The
 * layout depends on the protocol version read from byte 1. The older layout has the SSID right
 * after the detection limit. The newer one puts a Wi-Fi channel byte and a two-byte connection
 * count first. Size gives the frame length consumed, or 0 when the frame is rejected. In that case
 * GetSensor returns null.
 */
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Converters.TypesConverters;
using SolveTia.Utils.Helpers;
using SolveTia.Views.ConnectionViews;
using System.Linq;

namespace SolveTia.Sensors.VallatraLights.RDetect
{
    public class TrameIdentificationRDetect : TrameIdentification
    {
        private readonly RDetectModel _rDetect;

        public TrameIdentificationRDetect(byte[] tab)
        {
            if (tab.Length > 20)
            {
                // A frame is accepted only if some byte from index 20 onward is zero. This zero
                // marks the end of the SSID text.
                if (tab.Skip(20).Any(t => t == 0))
                {
                    _rDetect = new RDetectModel();
                    // Runs before any protocol check, so it is set even for frames that are
                    // rejected later.
                    ConnectionView.Instance.ConnectingProductIdentifier = 10;
                    _rDetect.ProtocolVersion = tab[1];
                    _rDetect.Variant = Convert.ToInt32(tab[3]);
                    // Bytes 4 to 7 are read in the platform's byte order, which is little-endian
                    // on common devices. For example, 01 00 00 00 gives 1.
                    _rDetect.Increment = BitConverter.ToInt32(tab.Skip(4).Take(4).ToArray(), 0);
                    _rDetect.Branch = Convert.ToInt32(tab[8]);
                    _rDetect.Major = Convert.ToInt32(tab[9]);
                    _rDetect.Minor = Convert.ToInt32(tab[10]);
                    _rDetect.Internal = Convert.ToInt32(tab[11]);
                    _rDetect.MacAddress = BytesConverters.ConvertBytesArraytoMacAddress(tab, 12, 6);
                    _rDetect.DetectionLimit = Convert.ToInt32(tab[18]);

                    if (!ProtocolVersionComparer.IsAboveFirstProtocolVersion(_rDetect))
                    {
                        _rDetect.SSID = BytesConverters.ConvertBytesArrayToAscii(tab, 19);
                        // The header takes 19 bytes, then the SSID, plus one byte after it. For
                        // example, the SSID "abc" gives Size 23.
                        Size = 20 + _rDetect.SSID.Length;
                        return;
                    }

                    // The newer layout moves the SSID to index 22, so a zero must appear from
                    // there on. Otherwise the model is dropped.
                    if (!tab.Skip(22).Any(t => t == 0))
                    {
                        _rDetect = null;
                        Size = 0;
                        return;
                    }

                    _rDetect.ChannelWifi = tab[19];
                    var numeroConnectionTab = tab.Skip(20).Take(2).ToArray();
                    // Bytes 20 and 21 are read as an unsigned 16-bit value in platform byte order.
                    _rDetect.NumberOfConnection = BitConverter.ToUInt16(numeroConnectionTab);
                    _rDetect.SSID = BytesConverters.ConvertBytesArrayToAscii(tab, 22);
                    // Header of 22 bytes, then the SSID, plus one byte. For example, "abc" gives
                    // 26.
                    Size = 23 + _rDetect.SSID.Length;
                    return;
                }
            }

            Size = 0;
        }

        public override SensorModel GetSensor()
        {
            return _rDetect;
        }
    }
}
