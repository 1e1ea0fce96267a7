/*
 * Two status values with aliases: VALID equals 0, while STATUT_ERR and STATUT_KO equal 1.
 */
namespace SolveTia.Sensors;

public enum SENSOR_STATUT
{
    STATUT_OK = 0,
    STATUT_ERROR = 1,
    VALID = STATUT_OK,
    STATUT_ERR = STATUT_ERROR,
    STATUT_KO = STATUT_ERROR
}
