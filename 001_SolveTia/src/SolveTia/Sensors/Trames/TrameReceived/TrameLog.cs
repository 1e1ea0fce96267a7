/*
 * Decodes a text log frame, which is only accepted once a 0x0A newline byte appears somewhere in
 * the buffer.
 */
using System.Linq;
using SolveTia.Utils.Converters.TypesConverters;

namespace SolveTia.Sensors.Trames.TrameReceived;

public class TrameLog : Trame
{
    private readonly string logtrame;
    public TrameLog(byte[] tab) : base(TrameTypes.TRAME_TYPE.LOG_TRAME)
    {
        if(tab.Count(t => t == 0x0A) >= 1)
        {
            logtrame = BytesConverters.ConvertBytesArrayToAscii(tab, t => t != 10);
            // The added 1 counts the newline byte after the text. For example, a decoded text of
            // "OK" gives a Size of 3.
            Size = logtrame.Length + 1;
        }
        else
        {
            // No newline has arrived yet, so Size stays 0.
            Size = 0;
        }
        
    }

    public string GetLog()
    {
        return logtrame;
    }
}
