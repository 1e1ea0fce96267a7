/*
 * Base for data frames, tagged DATAS_TRAME. Subclasses implement SetDatas to fill the mode,
 * status, Timestamp and Cps properties.
 */
namespace SolveTia.Sensors.Trames.TrameReceived;

public abstract class TrameDatas : Trame
{
    public TrameDatas() : base(TrameTypes.TRAME_TYPE.DATAS_TRAME)
    {
    }

    public abstract void SetDatas();

    public SENSOR_OPERATING_MODE OperatingMode { get; set; }
    public SENSOR_STATUT Statut { get; set; }
    public int Timestamp { get; set; }
    public int Cps { get; set; }
}
