namespace SolveTia.Sensors.RadNextGen;

/// <summary>
/// RadConnect statut values (compared with SensorModel.Statut)
/// </summary>
public static class RAD_Status
{
    public const SENSOR_STATUT RAD_CONFORMED = SENSOR_STATUT.STATUT_OK;
}
