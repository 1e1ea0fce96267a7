namespace SolveTia.Sensors;

public enum SENSOR_OPERATING_MODE
{
    FACTORY = 0,
    NORMAL = 1
}
