/*
 * Decodes an Rdetect data frame into operating mode, status, timestamp and counts per second.
 * SetDatas then copies the decoded values onto RDetectModel.Instance. Size reports how many bytes
 * the frame used: 14 on success, 0 when the buffer is too short.
 */
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Converters.TypesConverters;
using System.Linq;

namespace SolveTia.Sensors.VallatraLights.RDetect
{
    public class TrameDatasRDetect : TrameDatas
    {
        public TrameDatasRDetect(byte[] tab)
        {
            if (tab.Length >= 14)
            {
                // When byte 1 equals 210, the whole buffer is shifted left by one byte, so every
                // later index reads one position further into the original data.
                if (tab[1] == 210)
                {
                    tab = tab.Skip(1).ToArray();
                }

                OperatingMode = (SENSOR_OPERATING_MODE)(Convert.ToInt32(tab[1]) == 0 ? SENSOR_OPERATING_MODE.MODE_NORMAL : SENSOR_OPERATING_MODE.MODE_AIRPLUG);
                // Bytes 2 to 5 are written as unpadded hex digits and parsed back. The result is
                // zero only when all four bytes are zero. For example, 00 00 00 00 becomes "0000",
                // which is OK, while 00 01 00 00 becomes "0100", which is 256 and therefore KO.
                Statut = (SENSOR_STATUT)(Convert.ToInt32(BytesConverters.ConvertBytesArraytoString(tab, 2, 4, t => $@"{t:X}"), 16) == 0 ? SENSOR_STATUT.STATUT_OK : SENSOR_STATUT.STATUT_KO);
                // Bytes 6 to 9 are read big-endian as two-digit hex. For example, 00 00 01 2C
                // becomes "0000012C", which is 300.
                Timestamp = Convert.ToInt32(BytesConverters.ConvertBytesArraytoString(tab, 6, 4, t => $@"{t:X2}"), 16);
                Cps = Convert.ToInt32(tab[10]);

                // Stays 14 even when one leading byte was skipped above.
                Size = 14;
                return;
            }

            Size = 0;
        }

        public override void SetDatas()
        {
            RDetectModel.Instance.OperatingMode = OperatingMode;
            RDetectModel.Instance.Statut = Statut;
            RDetectModel.Instance.Timestamp = Timestamp;
            RDetectModel.Instance.CPS = Cps;
        }
    }
}
