/*
 * Sensor type codes: RIUMBOX is 3 and CRN is 18.
 */
namespace SolveTia.Sensors;

public enum SENSOR_TYPE
{
    RIUMBOX = 3,
    CRN = 18
}
