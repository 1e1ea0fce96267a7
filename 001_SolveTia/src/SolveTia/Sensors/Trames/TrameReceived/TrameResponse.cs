/*
 * Interprets a command reply from byte 0, which is both the frame type and the verdict. An even
 * code is a one-byte OK. An odd code is an error: byte 1 holds the error type, followed by as many
 * bytes as GlobalSession.Instance.LastTrameSizeSend records for the last frame sent.
 */
using SolveTia.Sensors.VallatraBox;
using SolveTia.Sensors.Trames.TrameTypes;
using SolveTia.Utils.Converters.TypesConverters;

namespace SolveTia.Sensors.Trames.TrameReceived;

public class TrameResponse : Trame
{
    public TrameResponse(byte[] tab) : base((TrameTypes.TRAME_TYPE)tab[0])
    {
        // Odd means failure. For example, 0x91 answers a failed 0x90, while 0x90 itself is even
        // and parses as OK with Size 1.
        if (tab[0] % 2 != 0)
        {
            // Until 2 + LastTrameSizeSend bytes are present, Size stays 0.
            if (tab.Length >= 2 + GlobalSession.Instance.LastTrameSizeSend)
            {
                IsOK = false;
                TypeError = (TrameTypes.TRAME_TYPE_ERROR)tab[1];
                if (tab[0] == 251) //test systeme riumbox
                {
                    Message = VallatraBoxEchecMessageTests.SelectError(tab[2]);

                }
                else
                {
                    // Message is the hex text of every byte from index 2 to the end of the buffer.
                    Message = BytesConverters.ConvertBytesArraytoString(tab, 2, tab.Length,
                        t => $"{t:X}");
                }


                Size = 2 + GlobalSession.Instance.LastTrameSizeSend;
            }
            else
            {
                Size = 0;
            }
        }
        else
        {
            IsOK = true;
            Size = 1;
            TypeError = null;
            Message = null;
        }
    }

    public bool IsOK { get; set; }
    public TrameTypes.TRAME_TYPE_ERROR? TypeError { get; set; }
    public string Message { get; set; }
}
