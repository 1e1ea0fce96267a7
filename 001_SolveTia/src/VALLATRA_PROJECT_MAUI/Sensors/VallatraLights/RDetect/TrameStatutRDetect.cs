/*
 * Decodes a six-byte Rdetect status frame into an operating mode and a status. SetStatut then
 * pushes both onto RDetectModel.Instance and asks the shared Vallatra lights view model to
 * refresh.
 */
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Converters.TypesConverters;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraLightsViewModels;

namespace SolveTia.Sensors.VallatraLights.RDetect
{
    public class TrameStatutRDetect : TrameStatut
    {
        public TrameStatutRDetect(byte[] tab)
        {
            if (tab.Length >= 6)
            {
                // A zero in byte 1 means normal mode. Any other value means airplug mode.
                OperatingModeTrameStatut = (SENSOR_OPERATING_MODE)(Convert.ToInt32(tab[1]) == 0 ? SENSOR_OPERATING_MODE.MODE_NORMAL : SENSOR_OPERATING_MODE.MODE_AIRPLUG);
                // The status is OK only when bytes 2 to 5 are all zero, because each non-zero byte
                // adds a non-zero hex digit.
                StatutTrameStatut = (SENSOR_STATUT)(Convert.ToInt32(BytesConverters.ConvertBytesArraytoString(tab, 2, 4, t => $@"{t:X}"), 16) == 0 ? SENSOR_STATUT.STATUT_OK : SENSOR_STATUT.STATUT_KO);

                Size = 6;
                return;
            }

            Size = 0;
        }

        /// <summary>
        /// The model is updated before the view model refresh, so the refresh can read the new
        /// values.
        /// </summary>
        public override void SetStatut()
        {
            RDetectModel.Instance.OperatingMode = OperatingModeTrameStatut;
            RDetectModel.Instance.Statut = StatutTrameStatut;
            SensorGlobalVallatraLightsViewModel.Instance.UpdateOperatingModeAndStatus();
        }
    }
}
