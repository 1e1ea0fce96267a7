using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.VallatraLights.RUSB;

namespace SolveTia.Sensors.VallatraLights.RLight
{
    /// <summary>
    /// The identification frame starts with its opcode at byte 0, and the version and product
    /// fields follow from byte 1.
    /// </summary>
    public enum TRAME_INFOS_RLIGHT_IDENTIFICATION
    {
        OPCODE_POSITION = 0,
        PROTOCOL_VERSION_POSITION = 1,
        PRODUCT_POSITION = 2,
        VARIANT_POSITION = 3,
        INCREMENT_POSITION = 4, INCREMENT_SIZE = 4,
        BRANCH_POSITION = 8,
        MAJOR_POSITION = 9,
        MINOR_POSITION = 10,
        INTERNAL_POSITION = 11,
        MACADDRESS_POSITION = 12, MACADDRESS_SIZE = 6,
        /// <summary>
        /// The SSID starts right after the MAC address, which spans bytes 12 through 17.
        /// </summary>
        SSID_POSITION = 18
    };
}
