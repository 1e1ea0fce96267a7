/*
 * Byte offsets in a data frame: status fills bytes 2–5, timestamp 6–9, and CPS starts at 10.
 */
namespace SolveTia.Sensors.VallatraLights.RDetect;

public enum TRAME_INFOS_RDETECT_DATAS
{
    OPERATING_MODE_POSITION = 1,

    STATUT_POSITION = 2,
    STATUT_SIZE = 4,

    TIMESTAMP_POSITION = 6,
    TIMESTAMP_SIZE = 4,

    CPS_POSITION = 10,
}
