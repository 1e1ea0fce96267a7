/*
 * Base for received asservissment-table frames: it fixes Size at 2005, and subclasses fill the
 * float array.
 */
namespace SolveTia.Sensors.Trames.TrameReceived;

public abstract class TrameAsservissmentTable : Trame
{
    public TrameAsservissmentTable() : base(TrameTypes.TRAME_TYPE.ASSERVISSMENT_TABLE_GET_OK_TRAME)
    {
        Size = 2005;
    }

    public float[] AsservissmentTable { get; set; }
}
