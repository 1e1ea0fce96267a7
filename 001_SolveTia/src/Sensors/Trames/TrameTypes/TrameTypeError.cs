/*
 * Names three error categories with fixed numeric codes, starting at one.
 */
namespace SolveTia.Sensors.Trames.TrameTypes;

public enum TRAME_TYPE_ERROR
{
    PARAMETER_ERROR = 0x01,
    COMMUNICATION_ERROR = 0x02,
    INTERNAL_PRODUCT_ERROR = 0x03
}
