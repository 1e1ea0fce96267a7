/*
 * Models a single stick sensor that reads line-based text. UpdateTrame(string) appends each
 * received chunk to trameEnCours. CollectDatas then repeatedly cuts out the text between the two
 * earliest line-break characters and hands it to ProcessStickEtFlyastick. That method either reads
 * a CAL_DATE line or parses a ten-field line starting with "C1,". The first valid measure line
 * fills the identity fields once and sets IsConnect; later lines only update the measures. Every
 * value goes through the inherited setters, which push it to the view models. Reset drops the
 * singleton so the next Instance access starts from a fresh model.
 */
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Sensors.Old;
using SolveTia.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SolveTia.ViewModels;
using System.IO.Ports;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraStickViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;
using SolveTia.ViewModels.CalibrationViewModels;

namespace SolveTia.Sensors.Stick
{
    /// <summary>
    /// Classe représentant un capteur VallatraStick / RadStick
    /// </summary>
    public class StickModel : SensorOldModel
    {
        /// <summary>
        /// Référence le service VallatraStick
        /// </summary>
        public UsbStickService UsbStick;
        /// <summary>
        /// Holds the single model that Instance creates lazily and Reset clears.
        /// </summary>
        private static StickModel _instance;



        /// <summary>
        /// Fixed USB identifier strings in the VID_xxxx and PID_xxxx forms.
        /// </summary>
        public override string VID
        {
            get
            {
                return "VID_03EB";
            }
        }
        public override string PID
        {
            get
            {
                return "PID_2404";
            }
        }

        /// <summary>
        /// Référence l'instance unique de StickModel
        /// </summary>
        public static StickModel Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new StickModel();
                return _instance;
            }
        }

        /// <summary>
        /// After this call, the next Instance access builds a new model with IsConnect false and an
        /// empty trameEnCours.
        /// </summary>
        public static void Reset()
        {
            _instance = null;
        }

        /// <summary>
        /// Received text not yet consumed: UpdateTrame appends at the end and CollectDatas removes
        /// from the front.
        /// </summary>
        public string trameEnCours = "";

        /// <summary>
        /// Récolte les datas de la trame en format string
        /// </summary>
        public override async void CollectDatas()
        {
            // Both break kinds are gathered and sorted, so list[0] and list[1] are the two
            // earliest breaks, whether "\r" or "\n".
            List<int> list = new List<int>();
            foreach (int item in AllIndexesOf(trameEnCours, "\r"))
                list.Add(item);
            foreach (int item in AllIndexesOf(trameEnCours, "\n"))
                list.Add(item);
            list.Sort();

            // Example: buffer "\nC1,...\r\nC1" has breaks at 0, X and X+1. The segment is
            // "\nC1,..." and the buffer keeps "\r\nC1". The next pass yields "\r" and keeps
            // "\nC1", which waits with a single break. Text before the first break is dropped.
            if (list.Count > 1)
            {
                string tousEnCours = trameEnCours.Substring(list[0], list[1] - list[0]);
                // The buffer restarts at the second break, so that character begins the next
                // segment.
                trameEnCours = trameEnCours.Substring(list[1]);

                // Each segment is awaited before recursing, so segments are processed in buffer
                // order. Recursion ends once fewer than two breaks remain.
                await ProcessStickEtFlyastick(tousEnCours);
                CollectDatas();
            }
        }

        /// <summary>
        /// Returns the start index of each non-overlapping match, resuming after the end of the
        /// previous one: "aaa" searched for "aa" gives [0]. Throws for a null or empty value.
        /// </summary>
        public List<int> AllIndexesOf(string str, string value)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("the string to find may not be empty", "value");
            List<int> indexes = new List<int>();
            int index = 0;
            while (true)
            {
                index = str.IndexOf(value, index);
                if (index == -1)
                    return indexes;
                indexes.Add(index);
                index += value.Length;
            }
        }

        /// <summary>
        /// Mise à jour des datas en comparant la trame reçue
        /// </summary>
        /// <param name="trame">Datas en format octets</param>
        public override void UpdateTrame(byte[] trame)
        {
        }

        /// <summary>
        /// Ajoute la string reçue à la trame en cours et récolte les datas
        /// </summary>
        /// <param name="trame">Datas en format string</param>
        public void UpdateTrame(string trame)
        {
            // A chunk may hold part of a line or several lines, and CollectDatas extracts only the
            // complete ones.
            trameEnCours += trame;
            CollectDatas();
        }

        public async Task ProcessStickEtFlyastick(string trame)
        {
            await Task.Run(() =>
            {
                // For a CAL_DATE line, the first ten characters after the first '=' become
                // CalibrationDate. The literal NULL gives 0, which the report builders print as no
                // date.
                Regex testRegex = new Regex("CAL_DATE");
                if (testRegex.IsMatch(trame))
                {
                    if (trame.Split('=')[1] != "NULL")
                        CalibrationDate = Convert.ToInt32(trame.Split('=')[1].Substring(0, 10));
                    else
                        CalibrationDate = 0;
                }
                else
                {
                    // Segments usually start with a break character, so "C1" sits at index 1 and
                    // cutting there removes it. When "C1" is absent (-1), the text stays unchanged
                    // and then fails the "C1," check.
                    int index = trame.IndexOf("C1");

                    if (index > 0)
                    {
                        trame = trame.Substring(index);
                    }

                    if (trame.StartsWith("C1,", StringComparison.Ordinal))
                    {
                        string[] array = trame.Split(',');
                        // A line is used only if it has exactly ten comma-separated fields and
                        // field 9 starts with "1C"; other lines are ignored. Field 6 holds the
                        // identifier, field 7 the version, field 4 the battery level, and fields
                        // 1, 2, 3 and 5 the measures.
                        if (array.Length == 10)
                        {
                            if ((array[9][0].ToString() + array[9][1].ToString()) == "1C")
                            {
                                // The identity block runs once per model. Setting IsConnect to
                                // true makes later lines skip it.
                                if (!IsConnect)
                                {
                                    string addressmac, name = "";
                                    // Example: if field 6 is "XX12AB-0060100A", the part before
                                    // the first '-' is "XX12AB". Its last four characters "12AB"
                                    // become "12-AB". That part must have at least four
                                    // characters.
                                    addressmac = array[6].Split('-')[0].Substring(array[6].Split('-')[0].Length - 4);
                                    addressmac = addressmac.Substring(0, addressmac.Length - 2) + "-" + addressmac.Substring(addressmac.Length - 2);
                                    // SerialNumber is set before SensorName because the name
                                    // embeds it.
                                    SerialNumber = addressmac;

                                    name = "VallatraStick";
                                    SensorImage = "riumstick.png";

                                    string[] parts = array[6].Split('-');

                                    // The second '-' part of field 6 picks the type suffix. A code
                                    // in none of the lists leaves SensorType as it was, which is
                                    // null on a fresh model.
                                    if (parts[1].Equals("0060000A") || parts[1].Equals("0060000") || parts[1].Equals("0020300") || parts[1].Equals("0020300A"))
                                    {
                                        SensorType = "(10K)";
                                    }
                                    if (parts[1].Equals("0060100A") || parts[1].Equals("0060100") || parts[1].Equals("0020320"))
                                    {
                                        SensorType = "(1K)";
                                    }
                                    if (parts[1].Equals("0060200A") || parts[1].Equals("0060200") || parts[1].Equals("0020340"))
                                    {
                                        SensorType = "(X)";
                                    }
                                    // Example: code "0060100A" with serial "12-AB" gives
                                    // "VallatraStick (1K) 12-AB".
                                    SensorName = name + " " + SensorType + " " + SerialNumber;
                                    SensorVersion = array[7];
                                    BatteryLevel = Convert.ToInt32(array[4]);
                                    IsConnect = true;
                                    OldNetworkConfigurationViewModel.Instance.SetVisibilityBlock();
                                    SensorGlobalSticksViewModel.Instance.SetMajButtonVisible();
                                }
                                // The numeric fields parse with the invariant culture, so '.' is
                                // the expected decimal separator. Count and dose rates are rounded
                                // to two decimals, and each setter refreshes its view model.
                                Temperature = float.Parse(array[3], CultureInfo.InvariantCulture);
                                CountRate = Math.Round(Convert.ToDouble(array[1], CultureInfo.InvariantCulture) / 1, 2);
                                DoseRate = Math.Round(Convert.ToDouble(array[2], CultureInfo.InvariantCulture), 2);
                                FactorCalibration = Convert.ToDouble(array[5], CultureInfo.InvariantCulture);
                                // DoseRate was assigned on the line above, so the cast never sees
                                // null.
                                SensorDatasList.Instance.AddDatasList(CountRate, (double)DoseRate);
                            }
                        }
                    }
                }
            });
        }

    }
}
