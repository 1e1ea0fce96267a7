/*
 * RiumCRN data frame sizes: none, or the shared RiumCRN data frame size.
 */
using SolveTia.Sensors.Trames.TrameTypes;

namespace SolveTia.Sensors.VallatraCRN;

public enum SIZE_TRAME_RIUMCRN_DATAS
{
    NONE = 0,
    DATAS = (int)TRAME_SIZE.DATAS_RIUMCRN_TRAME
}
