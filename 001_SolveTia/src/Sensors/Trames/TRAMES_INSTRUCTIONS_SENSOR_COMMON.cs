/*
 * Opcode bytes for instructions shared by sensors: stopping detection and disconnecting.
 */
namespace SolveTia.Sensors.Trames;

public enum TRAMES_INSTRUCTIONS_SENSOR_COMMON
{
    STOPPER_DETECTION = 0xDE,
    DECONEXION = 0xFE
}
