namespace SolveTia.Sensors;

public enum SENSOR_STATUT
{
    STATUT_OK = 0,
    STATUT_ERROR = 1
}
