/*
 * RiumCRN frame size; SSID takes its value from the identification WEB_URL member.
 */
namespace SolveTia.Sensors.VallatraCRN;

public enum SIZE_TRAME_RIUMCRN
{
    SSID = (int)TrameInfosRiumcrnIdentification.WEB_URL
}
