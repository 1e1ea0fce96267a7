/*
 * RiumBox frame size; SSID takes its value from the identification WEB_URL member.
 */
namespace SolveTia.Sensors.VallatraBox;

public enum SIZE_TRAME_RIUMBOX
{
    SSID = (int)TRAME_INFOS_RIUMBOX_IDENTIFICATION.WEB_URL
}
