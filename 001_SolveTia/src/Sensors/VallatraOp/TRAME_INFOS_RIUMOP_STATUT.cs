/*
 * Frame offsets: mode at byte 1, a four-byte status at 2–5, and battery level at byte 6, right
 * after the status.
 */
namespace SolveTia.Sensors.VallatraOp;

public enum TRAME_INFOS_RIUMOP_STATUT
{
    OPERATING_MODE_POSITION = 1,
    STATUT_POSITION = 2,
    STATUT_SIZE = 4,

    BATTERY_LEVEL_POSITION = 6,
}
