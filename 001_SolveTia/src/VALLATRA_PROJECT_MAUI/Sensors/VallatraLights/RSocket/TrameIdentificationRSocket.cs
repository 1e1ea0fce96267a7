/*
 * Parses an Rsocket identification frame into a new RSocketModel, which GetSensor returns. There
 * is a single layout with no protocol check: a shared header up to the MAC address, then the Wi-Fi
 * channel, a two-byte connection count and the SSID. Size is the number of bytes consumed, or 0
 * with a null model when the frame is too short or has no zero at or after the SSID start.
 */
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Converters.TypesConverters;
using SolveTia.Views.ConnectionViews;
using System.Linq;

namespace SolveTia.Sensors.VallatraLights.RSocket
{
    public class TrameIdentificationRSocket : TrameIdentification
    {
        private readonly RSocketModel _rSocket;

        public TrameIdentificationRSocket(byte[] tab)
        {
            if (tab.Length > 21)
            {
                // The SSID starts at index 21, so a terminating zero must appear there or later.
                if (tab.Skip(21).Any(t => t == 0))
                {
                    _rSocket = new RSocketModel();
                    ConnectionView.Instance.ConnectingProductIdentifier = 10;
                    _rSocket.ProtocolVersion = tab[1];
                    _rSocket.Variant = Convert.ToInt32(tab[3]);
                    // Bytes 4 to 7 are read in platform byte order. For example, 05 00 00 00 gives
                    // 5.
                    _rSocket.Increment = BitConverter.ToInt32(tab.Skip(4).Take(4).ToArray(), 0);
                    _rSocket.Branch = Convert.ToInt32(tab[8]);
                    _rSocket.Major = Convert.ToInt32(tab[9]);
                    _rSocket.Minor = Convert.ToInt32(tab[10]);
                    _rSocket.Internal = Convert.ToInt32(tab[11]);
                    _rSocket.MacAddress = BytesConverters.ConvertBytesArraytoMacAddress(tab, 12, 6);

                    _rSocket.ChannelWifi = tab[18];
                    var numeroConnectionTab = tab.Skip(19).Take(2).ToArray();
                    // Bytes 19 and 20 are read as an unsigned 16-bit value. For example, 03 00
                    // gives 3 on little-endian devices.
                    _rSocket.NumberOfConnection = BitConverter.ToUInt16(numeroConnectionTab);

                    _rSocket.SSID = BytesConverters.ConvertBytesArrayToAscii(tab, 21);
                    // 21 header bytes, then the SSID, plus one byte. For example, "abc" gives 25.
                    Size = 22 + _rSocket.SSID.Length;
                    return;
                }
            }

            Size = 0;
        }

        public override SensorModel GetSensor()
        {
            return _rSocket;
        }
    }
}
