/*
 * Data return mode codes; each uses only the high nibble: 0x10, 0x20, 0x30.
 */
namespace SolveTia.Sensors.VallatraOp;

public enum RESTITUTION_DATAS_MODE
{
    REAL_TIME = 0x10,
    END_INTERVENTION = 0x20,
    PERIODICAL = 0x30
}
