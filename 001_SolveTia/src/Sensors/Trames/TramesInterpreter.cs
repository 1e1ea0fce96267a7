/*
 * Holds the CMD opcode bytes for parameter requests. The two write requests, RIUMOP thresholds and
 * detection limit, share the same byte 0x90.
 */
namespace SolveTia.Sensors.Trames;

public static class TramesInterpreter
{
    /// <summary>
    /// Opcodes of the VallatraOp / VallatraLights parameter requests
    /// </summary>
    public static class CMD
    {
        public const byte CMD_CONNECT = 0xDE;
        public const byte CMD_DISCONNECT = 0xD2;
        public const byte APP_SAVE = 0xF0;
        public const byte APP_WRITE_RIUMOP_THRESHOLDS = 0x90;
        public const byte APP_WRITE_DETECTION_LIMIT = 0x90;
        public const byte APP_MAJ_FILE_TAG = 0xF4;
        public const byte APP_RESET_CONFIG = 0xF6;
    }
}
