/*
 * Decodes a fixed-size frame into a table of 501 floats and stores it both on the frame and on the
 * shared VallatraOpModel.Instance. Size is set to 2005 on success and to 0 when the buffer is too
 * short.
 */
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Converters.TypesConverters;

namespace SolveTia.Sensors.VallatraOp
{
    #region VallatraOp Trame assservissment table
    /// <summary>
    /// Asservissment Table Trame construction for VallatraOp sensor
    /// </summary>
    public class TrameAsservissmentTableVallatraOp : TrameAsservissmentTable
    {
        /// <summary>
        /// Asservissment Table Trame for VallatraOp sensor constructor
        /// </summary>
        /// <param name="tab"></param>
        public TrameAsservissmentTableVallatraOp(byte[] tab)
        {
            if (tab.Length >= 2005)
            {
                AsservissmentTable = new float[501];
                // The first byte is skipped, so the 501 four-byte floats sit at bytes 1 to 2004: 1
                // + 501 × 4 = 2005, which is the length checked above.
                byte[] data = [.. tab.Skip(1)];
                for (int i = 0; i < 501; i++)
                {
                    AsservissmentTable[i] = BytesConverters.ConvertBytesArrayToFloat(data, i * 4, 4);
                }
                // VallatraOpModel.Instance must already be set, since a null Instance would throw
                // here.
                VallatraOpModel.Instance.AsservissmentTable = AsservissmentTable;
                Size = 2005;
            }
            else
            {
                Size = 0;
            }
        }
    }
    #endregion
}
