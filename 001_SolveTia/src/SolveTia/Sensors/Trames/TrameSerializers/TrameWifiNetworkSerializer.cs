/*
 * Serializes a Wi-Fi network list. A two-byte header of opcode and count is followed by, for each
 * network, its Type byte, its UTF-8 SSID and a 0x00 terminator. Credentials then follow depending
 * on Type.
 */
using System.Collections.Generic;
using SolveTia.Datas.Networks;
using SolveTia.Utils.Converters.TypesConverters;
using System.Text;

namespace SolveTia.Sensors.Trames.TrameSerializers;

internal class TrameWifiNetworkSerializer
{
    public static byte[] SerializeWifiNetworkTrame(byte Opcode, int numberofwifis, List<WifiNetwork> list)
    {
        // The count byte comes from numberofwifis, not list.Count, and keeps only its low byte, so
        // 256 becomes 0.
        byte[] trame = new byte[] { Opcode, (byte)numberofwifis };
        byte[] subtrame = new byte[] { };
        foreach (WifiNetwork wifi in list)
        {
            subtrame = BytesConverters.ConcatBytesArray(subtrame, new byte[] { wifi.Type });
            subtrame = BytesConverters.ConcatBytesArray(subtrame, Encoding.UTF8.GetBytes(wifi.SSID));
            subtrame = BytesConverters.ConcatBytesArray(subtrame, new byte[] { 0x00 });

            // Type 0x01 adds the password. Type 0x02 adds username, identity and password, each
            // ending in 0x00. Any other type sends only the type and SSID. For example, type 1
            // with SSID "ab" and password "x" adds 01 61 62 00 78 00.
            switch (wifi.Type)
            {
                case 0x01:
                    subtrame = BytesConverters.ConcatBytesArray(subtrame, Encoding.UTF8.GetBytes(wifi.Password));
                    subtrame = BytesConverters.ConcatBytesArray(subtrame, new byte[] { 0x00 });
                    break;
                case 0x02:
                    subtrame = BytesConverters.ConcatBytesArray(subtrame, Encoding.UTF8.GetBytes(wifi.Username));
                    subtrame = BytesConverters.ConcatBytesArray(subtrame, [0x00]);
                    subtrame = BytesConverters.ConcatBytesArray(subtrame, Encoding.UTF8.GetBytes(wifi.Identity));
                    subtrame = BytesConverters.ConcatBytesArray(subtrame, [0x00]);
                    subtrame = BytesConverters.ConcatBytesArray(subtrame, Encoding.UTF8.GetBytes(wifi.Password));
                    subtrame = BytesConverters.ConcatBytesArray(subtrame, [0x00]);
                    break;
            }
        }

        // The header goes first and every network block follows in list order.
        trame = BytesConverters.ConcatBytesArray(trame, subtrame);
        return trame;
    }
}
