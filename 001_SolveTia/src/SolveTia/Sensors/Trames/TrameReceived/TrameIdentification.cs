/*
 * Base for identification frames, where each subclass returns its SensorModel through GetSensor.
 */
namespace SolveTia.Sensors.Trames.TrameReceived;

public abstract class TrameIdentification : Trame
{
    public TrameIdentification() : base(TrameTypes.TRAME_TYPE.IDENTIFICATION_TRAME)
    {
    }

    public abstract SensorModel GetSensor();
}
