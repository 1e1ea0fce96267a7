using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SolveTia.Resources;
using SolveTia.Sensors.VallatraLights.RLight;

namespace SolveTia.Sensors.VallatraLights.RUSB
{
    /// <summary>
    /// Byte offsets and field sizes for the identification frame, with the opcode at byte 0 and a
    /// detection limit field after the MAC address.
    /// </summary>
    public enum TRAME_INFOS_RUSB_IDENTIFICATION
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
        /// <summary>
        /// The MAC address takes six bytes from its position, so it spans bytes 12 through 17.
        /// </summary>
        MACADDRESS_POSITION = 12, MACADDRESS_SIZE = 6,
        DETECTION_LIMIT_POSITION = 18,
        SSID_POSITION = 18,
    };
}
