/*
 * Decodes a measurement frame of at least 1063 bytes into Timestamp, Cps, Ded_HP_10, the integral
 * sum, the gap, a 512-point histogram, battery level, SiPM temperature, operating mode and status.
 * The constructor only parses. Nothing reaches the shared model until SetDatas copies the values
 * onto VallatraOpModel.Instance and refreshes three view models. Size is 1063 after a successful
 * parse, or 0 when the buffer is too short, in which case none of the values are read.
 */
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Converters.TypesConverters;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraOpViewModels;

namespace SolveTia.Sensors.VallatraOp
{
    /// <summary>
    /// Datas Trame construction for VallatraOp sensor
    /// </summary>
    public class TrameDatasVallatraOp : TrameDatas
    {
        #region VallatraOp Trame datas properties
        private readonly int BatteryLevel;
       
        private readonly float Ded_HP_10;
        private readonly int Gap;
        private readonly float SipmTemperature;
        private readonly ulong TotalSumofIntegrals;
        private readonly List<ushort> Histogramme = new(511);
        #endregion

        #region VallatraOp Trame datas initialisation
        /// <summary>
        /// Datas Trame for VallatraOp sensor constructor
        /// </summary>
        /// <param name="tab"></param>
        public TrameDatasVallatraOp(byte[] tab)
        {
            if (tab.Length >= 1063)
            {
                Timestamp = BytesConverters.ConvertBytesArrayToInt32(tab, 7, 4);
                Cps = BytesConverters.ConvertBytesArrayToInt32(tab, 19, 3);
                Ded_HP_10 = BytesConverters.ConvertBytesArrayToFloat(tab, 11, 4);
                TotalSumofIntegrals = BytesConverters.ConvertBytesArrayToUInt64(tab, 22, 5);
                Gap = Convert.ToInt32(tab[27]);
                // Steps i = 0, 2, …, 1022 give 512 two-byte values from bytes 28 to 1051, which
                // ends just before the temperature float at 1052.
                for (int i = 0; i < 1024; i += 2)
                {
                    int indexCount = 28 + i;
                    this.Histogramme.Add(BytesConverters.ConvertBytesArrayToInt16(tab, indexCount, 2));
                }
                BatteryLevel = Convert.ToInt32(tab[6]);
                SipmTemperature = BytesConverters.ConvertBytesArrayToFloat(tab, 1052, 4);
                // Byte 1 selects the mode: 0 means OPERATING_MODE_INSTANT, and any other value
                // means OPERATING_MODE_NORMAL.
                OperatingMode = (SENSOR_OPERATING_MODE)(Convert.ToInt32(tab[1]) == 0 ? SENSOR_OPERATING_MODE.OPERATING_MODE_INSTANT : SENSOR_OPERATING_MODE.OPERATING_MODE_NORMAL);
                // The four status bytes at offsets 2 to 5 are rendered as hex text and parsed back
                // as a number. A result of zero gives STATUT_OK, and anything else gives
                // STATUT_ERROR.
                Statut = (SENSOR_STATUT)(Convert.ToInt32(BytesConverters.ConvertBytesArraytoString(tab, 2, 4, t => $"{t:X}"), 16) == 0 ? SENSOR_STATUT.STATUT_OK : SENSOR_STATUT.STATUT_ERROR);

                Size = 1063;
            }
            else
            {
                Size = 0;

            }
        }
        #endregion

        #region Transform VallatraOp RXTrame Datas to VallatraOp Datas according to the sensor overall protocol
        /// <summary>
        /// Sets the VallatraOp Datas.
        /// </summary>
        public override void SetDatas()
        {
            // Each view-model refresh follows the group of model values assigned just before it:
            // battery, mode and status; then Cps, Ded_HP_10 and temperature; then integrals, gap
            // and histogram. Moving an assignment below its refresh would make that refresh run
            // before the new value is stored.
            VallatraOpModel.Instance.Timestamp = Timestamp;
            VallatraOpModel.Instance.BatteryLevel = BatteryLevel;
            VallatraOpModel.Instance.OperatingMode = OperatingMode;
            VallatraOpModel.Instance.Statut = Statut;
            SensorGlobalVallatraOpViewModel.Instance.UpdateOperatingModeAndStatusAndLevelBattery();
            VallatraOpModel.Instance.CPS = Cps;
            VallatraOpModel.Instance.Ded_HP_10 = Ded_HP_10;
            VallatraOpModel.Instance.SipmTemperature = SipmTemperature;
            DatasViewModel.Instance.UpdateDatas();
            VallatraOpModel.Instance.TotalSumofIntegrals = TotalSumofIntegrals;
            VallatraOpModel.Instance.Gap = Gap;
            // The histogram list is handed to the model by reference, not copied.
            VallatraOpModel.Instance.Histogram = Histogramme;
            SpectrometryViewModel.Instance.UpdateDatasSpectrum();
        }
        #endregion
    }
}
