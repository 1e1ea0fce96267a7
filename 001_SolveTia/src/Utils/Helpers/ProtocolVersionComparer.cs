/*
 * True only for a non-null sensor whose ProtocolVersion is greater than 1.
 */
using SolveTia.Sensors;

namespace SolveTia.Utils.Helpers;

public static class ProtocolVersionComparer
{
    public static bool IsAboveFirstProtocolVersion(SensorModel sensor)
    {
        return sensor is { ProtocolVersion: > 1 };
    }
}
