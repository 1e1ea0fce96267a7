/*
 * RiumBox data frame sizes: none, or the shared RiumBox data frame size.
 */
using SolveTia.Sensors.Trames.TrameTypes;

namespace SolveTia.Sensors.VallatraBox;

public enum SIZE_TRAME_RIUMBOX_DATAS
{
    NONE = 0,
    DATAS = (int)TRAME_SIZE.DATAS_RIUMBOX_TRAME
}
