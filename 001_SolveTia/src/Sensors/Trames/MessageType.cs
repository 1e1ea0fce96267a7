namespace SolveTia.Sensors.Trames;

/// <summary>
/// Opcodes of the VallatraOp calibration sequence
/// </summary>
public enum MessageType
{
    Sensor_Desactivate_Mode_Control = 0xDE,
    Sensor_Activate_Mode_Control = 0xD2,
    Sensor_Get_Param_Global = 0xF0,
    Sensor_RCF_Flt = 0xCE
}
