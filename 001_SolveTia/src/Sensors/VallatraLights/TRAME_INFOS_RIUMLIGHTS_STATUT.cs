/*
 * Frame offsets: operating mode at byte 1, and a four-byte status at bytes 2–5.
 */
namespace SolveTia.Sensors.VallatraLights;

public enum TRAME_INFOS_RIUMLIGHTS_STATUT
{
    OPERATING_MODE_POSITION = 1,
    STATUT_POSITION = 2,
    STATUT_SIZE = 4,
}
