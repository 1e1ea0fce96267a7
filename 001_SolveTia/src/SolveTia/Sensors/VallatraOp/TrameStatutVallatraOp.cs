/*
 * Decodes the 7-byte status frame using the same offsets as the measurement frame: mode at byte 1,
 * status at bytes 2 to 5 and battery at byte 6. SetStatut copies these values onto
 * VallatraOpModel.Instance and then refreshes the global sensor view model. Size is 7 on success
 * and 0 for a shorter buffer.
 */
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Converters.TypesConverters;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraOpViewModels;

namespace SolveTia.Sensors.VallatraOp
{
    #region VallatraOp Trame Statut
    /// <summary>
    /// Trame Statut for VallatraOp sensor
    /// </summary>
    public class TrameStatutVallatraOp : TrameStatut
    {
        /// <summary>
        /// Statut Trame for VallatraOp sensor
        /// </summary>
        /// <param name="tab"></param>
        public TrameStatutVallatraOp(byte[] tab)
        {
            if (tab.Length >= 7)
            {
                OperatingModeTrameStatut = (SENSOR_OPERATING_MODE)(Convert.ToInt32(tab[1]) == 0 ? SENSOR_OPERATING_MODE.OPERATING_MODE_INSTANT : SENSOR_OPERATING_MODE.OPERATING_MODE_NORMAL);
                StatutTrameStatut = (SENSOR_STATUT)(Convert.ToInt32(BytesConverters.ConvertBytesArraytoString(tab, 2, 4, t => $"{t:X}"), 16) == 0 ? SENSOR_STATUT.STATUT_OK : SENSOR_STATUT.STATUT_ERROR);
                BatteryLevel = Convert.ToInt32(tab[6]);
                Size = 7;
            }
            else
            {
                Size = 0;
            }
        }

        /// <summary>
        /// Set Statut of VallatraOp
        /// </summary>
        public override void SetStatut()
        {
            // The refresh call comes after the three assignments, so it runs once they hold this
            // frame's values.
            VallatraOpModel.Instance.OperatingMode = OperatingModeTrameStatut;
            VallatraOpModel.Instance.Statut = StatutTrameStatut;
            VallatraOpModel.Instance.BatteryLevel = BatteryLevel;
            SensorGlobalVallatraOpViewModel.Instance.UpdateOperatingModeAndStatusAndLevelBattery();
        }
    }
}
#endregion
