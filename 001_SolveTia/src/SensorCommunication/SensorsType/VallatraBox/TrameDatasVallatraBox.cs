/*
 * Decodes a VallatraBox data frame into operating mode, status, counts per second, dose rate and
 * temperature, then copies them into the shared VallatraBoxModel.Instance. The constructor only
 * decodes when the buffer is at least SIZE_TRAME_RIUMBOX_DATAS.DATAS long; otherwise it sets Size
 * to NONE. SetDatas is called afterwards and needs VallatraBoxModel.Instance to be already set.
 */
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Converters.TypesConverters;
using System;

namespace SolveTia.Sensors.VallatraBox
{
    public class TrameDatasVallatraBox : TrameDatas
    {
        private readonly uint _cps;
        private readonly float _doseRate;
        private readonly float _temperature;

        public TrameDatasVallatraBox(byte[] tab)
        {
            // A shorter buffer leaves every field at its default and Size at NONE.
            if(tab.Length >= (int)SIZE_TRAME_RIUMBOX_DATAS.DATAS)
            {
                // Byte 1 selects the mode: zero is standard, and any other value is detection.
                OperatingMode = Convert.ToInt32(tab[1]) == 0 ? SENSOR_OPERATING_MODE.STANDARD : SENSOR_OPERATING_MODE.DETECTION;
                // The status bytes from offset 2 are joined as hex text and parsed in base 16, so
                // the status is OK only when every status byte is zero.
                Statut = Convert.ToInt32(BytesConverters.ConvertBytesArraytoString(tab, 2, 4, t => $"{t:X}"), 16) == 0 ? SENSOR_STATUT.STATUT_OK : SENSOR_STATUT.STATUT_ERR;
                // The fields start at offsets 10, 14 and 18, four bytes each; bytes 6 to 9 are not
                // read.
                _cps = BytesConverters.ConvertBytesArrayToUInt32(tab, 10, 4);
                _doseRate = BytesConverters.ConvertBytesArrayToFloat(tab, 14, 4);
                _temperature = BytesConverters.ConvertBytesArrayToFloat(tab, 18, 4);
                Size = (int)SIZE_TRAME_RIUMBOX_DATAS.DATAS;
            }
            else
            {
                Size = (int)SIZE_TRAME_RIUMBOX_DATAS.NONE;
            }
        }

        public override void SetDatas()
        {
            VallatraBoxModel.Instance.OperatingMode = OperatingMode;
            VallatraBoxModel.Instance.Statut = Statut;
            // The global view model is refreshed after mode and status are stored and before the
            // measurements are written.
            ViewModels.ParametersViewModels.ParametersVallatraBoxViewModels.SensorGlobalVallatraBoxViewModel.Instance.UpdateInformations();
            VallatraBoxModel.Instance.Cps = _cps;
            VallatraBoxModel.Instance.DoseRate = _doseRate;
            VallatraBoxModel.Instance.Temperature = _temperature;
            // The data view is refreshed last, so it reads the new Cps, DoseRate and Temperature.
            ViewModels.CalibrationViewModels.DatasViewModel.Instance.UpdateDatas();
        }
    }
}
