/*
 * Builds the wireless settings frame: the opcode, the low byte of channelwifi, numberofconnection
 * as two BitConverter bytes, and for VallatraLights devices other than RUsb an ASCII SSID followed
 * by 0x00.
 */
using SolveTia.Utils.Converters.TypesConverters;
using SolveTia.Utils.Helpers;
using System;
using System.Text;

namespace SolveTia.Sensors.Trames.TrameSerializers;

public abstract class TrameWirelessCommunicationSettingsSerializer
{
    public static byte[] SerializeWirelessCommunicationSettingsTrame(byte opcode,ushort channelwifi, ushort numberofconnection, string ssid)
    {
        // The cast keeps only the low byte, so a channel of 300 is sent as 44.
        byte[] trame = [
            opcode,
            (byte)channelwifi
        ];
        trame = BytesConverters.ConcatBytesArray(trame,
                BitConverter.GetBytes(numberofconnection));

        // Other devices get a four-byte frame with no SSID.
        if (SensorsChecker.IsVallatraLights() && !SensorsChecker.IsRUsb())
        {
            trame = BytesConverters.ConcatBytesArray(
                BytesConverters.ConcatBytesArray(
                    trame,
                    Encoding.ASCII.GetBytes(ssid)),
                [0x00]);
        }

        return trame;
    }
}
