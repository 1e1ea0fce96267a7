/*
 * Parses a data frame of at least 44 bytes. During construction, it writes status bits and
 * measures straight onto the shared RadNextGenModel.Instance. Operating mode and counts per second
 * stay on the frame until SetDatas copies them over and refreshes the view models. A shorter frame
 * sets nothing and gets Size 0.
 */
using SolveTia.Sensors.RadNextGen;
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Converters.TypesConverters;
using SolveTia.ViewModels.CalibrationViewModels;
using System;
using System.Linq;

namespace SolveTia.Sensors.RadNextGen
{
    /// <summary>
    /// Classe décrivant l'objet d'une trame de datas reçue
    /// </summary>
    public class TrameDatasRadNextGen : TrameDatas
    {
        /// <summary>
        /// Constructeur de la classe TrameDatasRadNextGen
        /// </summary>
        /// <param name="tab">Tableau d'octets de la trame reçue par le port Bluetooth</param>
        public TrameDatasRadNextGen(byte[] tab) : base()
        {
            if (tab.Length >= 44)
            {
                int cps, countings, time;
                OperatingMode = Convert.ToInt32(tab[1]) == 0 ? SENSOR_OPERATING_MODE.STANDARD : SENSOR_OPERATING_MODE.ADVANCED;

                // Byte 2 becomes eight bits, most significant first. Example: 0xA4 gives
                // "10100100", meaning registering true, memory false, BLE "10" and error false.
                // The two BLE characters are parsed as a decimal number, so BLEStatus is 0, 1, 10
                // or 11.
                var strtab = Convert.ToString(tab[2], 2).PadLeft(8, '0');
                RadNextGenModel.Instance.RegisteringStatus = strtab[0] == '1';
                RadNextGenModel.Instance.MeasureInMemoryStatus = strtab[1] == '1';
                RadNextGenModel.Instance.BLEStatus = int.Parse("" + strtab[2] + strtab[3]);
                RadNextGenModel.Instance.ErrorStatus = strtab[7] == '1';

                // BitConverter reads in machine byte order. Timestamp uses bytes 3–6, countings
                // 7–10 and time 11–14.
                Timestamp = BitConverter.ToInt32((tab.Skip(3).Take(4)).ToArray(), 0);
                countings = BitConverter.ToInt32((tab.Skip(7).Take(4)).ToArray(), 0);
                time = BitConverter.ToInt32((tab.Skip(11).Take(4)).ToArray(), 0);
                // Integer division: 250 counts over 60 gives 4. A zero time gives 0 instead of
                // dividing.
                cps = time != 0 ? countings / time : 0;
                RadNextGenModel.Instance.DoseRate = BytesConverters.ConvertBytesArrayToDouble(tab, 15, 8);
                // Bytes 23–30 are taken, but ToInt32 reads only the first four.
                RadNextGenModel.Instance.CumulativeCounts = BitConverter.ToInt32((tab.Skip(23).Take(8)).ToArray(), 0);
                RadNextGenModel.Instance.CumulativeDose = BytesConverters.ConvertBytesArrayToDouble(tab, 31, 8);
                RadNextGenModel.Instance.Temperature = BytesConverters.ConvertBytesArrayToFloat(tab, 39, 4);
                RadNextGenModel.Instance.Battery = Convert.ToInt16(tab[43]);

                Size = 44;
                Cps = cps;
            }
            else
            {
                Size = 0;
            }
        }

        /// <summary>
        /// Set les datas dans les ViewModels
        /// </summary>
        public override void SetDatas()
        {
            // The operating mode is stored before the parameters view model refreshes, and Cps
            // before the data view model refreshes.
            RadNextGenModel.Instance.OperatingMode = OperatingMode;
            ViewModels.ParametersViewModels.ParametersRadNextGenViewModels.SensorGlobalRadNextGenViewModel.Instance.UpdateInformations();
            RadNextGenModel.Instance.Cps = Cps;
            DatasViewModel.Instance.UpdateDatas();
        }
    }
}
