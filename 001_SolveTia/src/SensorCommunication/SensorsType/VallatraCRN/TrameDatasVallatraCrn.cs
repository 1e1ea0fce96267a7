/*
 * Decodes a VallatraCRN data frame into operating mode, status, counts per second and a calculated
 * alert threshold, then copies them into VallatraCrnModel.Instance. If the buffer is shorter than
 * SIZE_TRAME_RIUMCRN_DATAS.DATAS, only Size is set, to NONE. SetDatas needs
 * VallatraCrnModel.Instance to be set.
 */
using System;
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Converters.TypesConverters;

namespace SolveTia.Sensors.VallatraCRN
{
    public class TrameDatasVallatraCrn : TrameDatas
    {
        private readonly uint _cps;
        private readonly float _threshold;

        public TrameDatasVallatraCrn(byte[] tab)
        {
            if (tab.Length >= (int)SIZE_TRAME_RIUMCRN_DATAS.DATAS)
            {
                // Byte 1 is zero for standard mode; any other value means detection.
                OperatingMode = Convert.ToInt32(tab[1]) == 0 ? SENSOR_OPERATING_MODE.STANDARD : SENSOR_OPERATING_MODE.DETECTION;
                // The status bytes at offset 2 are joined as hex and parsed in base 16, so the
                // status is OK only if they are all zero.
                Statut = Convert.ToInt32(BytesConverters.ConvertBytesArraytoString(tab, 2, 4, t => $"{t:X}"), 16) == 0 ? SENSOR_STATUT.STATUT_OK : SENSOR_STATUT.STATUT_ERR;
                // Bytes 6 to 9 are skipped; the counts sit at 10 and the threshold at 14, four
                // bytes each.
                _cps = BytesConverters.ConvertBytesArrayToUInt32(tab, 10, 4);
                _threshold = BytesConverters.ConvertBytesArrayToFloat(tab, 14, 4);
                Size = (int)SIZE_TRAME_RIUMCRN_DATAS.DATAS;
            }
            else
            {
                Size = (int)SIZE_TRAME_RIUMCRN_DATAS.NONE;
            }
        }

        public override void SetDatas()
        {
            VallatraCrnModel.Instance.OperatingMode = OperatingMode;
            VallatraCrnModel.Instance.Statut = Statut;
            // Mode and status are stored before this refresh, and the measurements before the data
            // view updates.
            ViewModels.ParametersViewModels.ParametersVallatraCrnViewModels.SensorGlobalVallatraCrnViewModel.Instance.UpdateInformations();
            VallatraCrnModel.Instance.Cps = _cps;
            VallatraCrnModel.Instance.AlertThresholdCalculated = _threshold;
            ViewModels.CalibrationViewModels.DatasViewModel.Instance.UpdateDatas();
            // The calculated threshold gets its own refresh after the general data update.
            ViewModels.CalibrationViewModels.DatasViewModel.Instance.UpdateCountThresholdCalculatedValue();
        }
    }
}
