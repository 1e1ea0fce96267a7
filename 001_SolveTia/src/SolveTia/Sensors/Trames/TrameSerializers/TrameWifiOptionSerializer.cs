/*
 * Builds a two-byte frame: 0xB0 then 0x01 when enabled, or 0x00 when disabled. The SSID and
 * wireless-settings frames also use 0xB0 but with their own layouts.
 */
using SolveTia.Utils.Converters.TypesConverters;

namespace SolveTia.Sensors.Trames.TrameSerializers;

public static class TrameWifiOptionSerializer
{
    public static byte[] SerializeWifiOptionTrame(bool enabled)
    {
        byte[] trame = new byte[]
        {
            0xB0
        };
        
        if (enabled)
        {
            trame = BytesConverters.ConcatBytesArray(trame, new byte[] { 0x01 });
        }
        else
        {
            trame = BytesConverters.ConcatBytesArray(trame, new byte[] { 0x00 });
        }
        
        return trame;
    }
}
