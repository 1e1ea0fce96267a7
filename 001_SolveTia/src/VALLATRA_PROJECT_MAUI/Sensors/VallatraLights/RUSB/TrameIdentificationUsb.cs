/*
 * Parses an Rusb identification frame into a new RUsbModel, which GetSensor returns. It carries no
 * SSID, so it has a fixed length: 18 bytes in the older protocol, or 21 in the newer one, which
 * adds a channel byte and a two-byte connection count. Buffers shorter than 18 bytes leave Size at
 * 0 and the model null.
 */
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Converters.TypesConverters;
using SolveTia.Utils.Helpers;
using SolveTia.Views.ConnectionViews;
using System.Linq;

namespace SolveTia.Sensors.VallatraLights.RUSB
{
    internal class TrameIdentificationUsb : TrameIdentification
    {
        private readonly RUsbModel _rUsb;

        public TrameIdentificationUsb(byte[] tab)
        {
            // Unlike the other identification parsers, this one needs no zero terminator, because
            // there is no text field.
            if (tab.Length >= 18)
            {
                _rUsb = new RUsbModel();
                ConnectionView.Instance.ConnectingProductIdentifier = 10;
                _rUsb.ProtocolVersion = tab[1];
                _rUsb.Variant = Convert.ToInt32(tab[3]);
                _rUsb.Increment = BitConverter.ToInt32(tab.Skip(4).Take(4).ToArray(), 0);
                _rUsb.Branch = Convert.ToInt32(tab[8]);
                _rUsb.Major = Convert.ToInt32(tab[9]);
                _rUsb.Minor = Convert.ToInt32(tab[10]);
                _rUsb.Internal = Convert.ToInt32(tab[11]);
                _rUsb.MacAddress = BytesConverters.ConvertBytesArraytoMacAddress(tab, 12, 6);

                // The model must already hold ProtocolVersion from byte 1 before this check.
                if (!ProtocolVersionComparer.IsAboveFirstProtocolVersion(_rUsb))
                {
                    Size = 18;
                    return;
                }

                // The newer layout needs bytes up to index 20. A shorter buffer reports Size 0
                // after the header fields have been filled.
                if (tab.Length < 21)
                {
                    Size = 0;
                    return;
                }

                _rUsb.ChannelWifi = tab[18];
                var numeroConnectionTab = tab.Skip(19).Take(2).ToArray();
                // Bytes 19 and 20 are read as an unsigned 16-bit value in platform byte order.
                _rUsb.NumberOfConnection = BitConverter.ToUInt16(numeroConnectionTab);
                Size = 21;

                return;
            }

            Size = 0;
        }

        public override SensorModel GetSensor()
        {
            return _rUsb;
        }
    }
}
