/*
 * Parses an Rlight identification frame into a new RLightModel, which GetSensor returns. The
 * header up to the MAC address has the same layout as the other Vallatra lights identification
 * frames. After it, the newer protocol adds a channel byte and a two-byte connection count before
 * the SSID. Size gives the bytes consumed, or 0 with a null model when the frame is rejected.
 */
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Converters.TypesConverters;
using SolveTia.Utils.Helpers;
using SolveTia.Views.ConnectionViews;
using System.Linq;

namespace SolveTia.Sensors.VallatraLights.RLight
{
    internal class TrameIdentificationRLight : TrameIdentification
    {
        private readonly RLightModel _rLight;

        public TrameIdentificationRLight(byte[] tab)
        {
            if (tab.Length > 18)
            {
                // The frame must contain a zero at or after index 18, where the older-layout SSID
                // begins.
                if (tab.Skip(18).Any(t => t == 0))
                {
                    _rLight = new RLightModel();
                    // Sets the same identifier value as the Rdetect and Rsocket parsers.
                    ConnectionView.Instance.ConnectingProductIdentifier = 10;
                    _rLight.ProtocolVersion = tab[1];
                    _rLight.Variant = Convert.ToInt32(tab[3]);
                    _rLight.Increment = BitConverter.ToInt32(tab.Skip(4).Take(4).ToArray(), 0);
                    _rLight.Branch = Convert.ToInt32(tab[8]);
                    _rLight.Major = Convert.ToInt32(tab[9]);
                    _rLight.Minor = Convert.ToInt32(tab[10]);
                    _rLight.Internal = Convert.ToInt32(tab[11]);
                    _rLight.MacAddress = BytesConverters.ConvertBytesArraytoMacAddress(tab, 12, 6);

                    if (ProtocolVersionComparer.IsAboveFirstProtocolVersion(_rLight))
                    {
                        // In the newer layout the SSID starts at index 21, so the terminating zero
                        // must lie there or later. Otherwise the frame is dropped.
                        if (!tab.Skip(21).Any(t => t == 0))
                        {
                            _rLight = null;
                            Size = 0;
                            return;
                        }

                        _rLight.ChannelWifi = tab[18];
                        var numeroConnectionTab = tab.Skip(19).Take(2).ToArray();
                        // Bytes 19 and 20 are read as an unsigned 16-bit value in platform byte
                        // order.
                        _rLight.NumberOfConnection = BitConverter.ToUInt16(numeroConnectionTab);
                        _rLight.SSID = BytesConverters.ConvertBytesArrayToAscii(tab, 21);
                        // For example, SSID "home" gives 22 + 4 = 26.
                        Size = 22 + _rLight.SSID.Length;
                        return;
                    }

                    _rLight.SSID = BytesConverters.ConvertBytesArrayToAscii(tab, 18);
                    // Older layout: 18 header bytes, then the SSID, plus one byte. For example,
                    // "home" gives 23.
                    Size = 19 + _rLight.SSID.Length;
                    return;
                }
            }

            Size = 0;
        }

        public override SensorModel GetSensor()
        {
            return _rLight;
        }
    }
}
