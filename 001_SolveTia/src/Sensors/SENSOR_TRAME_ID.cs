namespace SolveTia.Sensors;

/// <summary>
/// Opcodes of the VallatraBox / VallatraCRN action requests (reboot, user mode, reset)
/// </summary>
public enum SENSOR_TRAME_ID
{
    REBOOT_NOT_ACQUITTED = 0xDE,
    REBOOT_ACQUITTED = 0xF4,
    SELECT_USER_MODE = 0xF0,
    ACKNOWLEDGEMENT = 0xD2,
    RESET = 0xF6
}
