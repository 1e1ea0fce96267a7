/*
 * On/off regulation flag, with ACTIVATE as 1 and DESACTIVATE as 0.
 */
namespace SolveTia.Sensors.VallatraOp;

public enum REGULATION_MODE
{
    ACTIVATE = 1,
    DESACTIVATE = 0
}
