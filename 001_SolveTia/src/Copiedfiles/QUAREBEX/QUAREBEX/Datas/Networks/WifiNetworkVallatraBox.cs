/*
 * Stores Wi-Fi entries in SQLite through the shared DatabaseManager connection and packs a list of
 * them into one byte frame for the older device. PrepareToSend writes each entry as numbered S/L/P
 * keys inside one brace pair, turns that text into a binary string, puts a fixed header before it,
 * prefixes a second header carrying the length, and converts the whole bit string to bytes.
 */
using System.Text;
using SolveTia.Sensors.Old.VallatraBoxOld;
using SQLite;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using SolveTia.Database;
using Newtonsoft.Json;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;

namespace SolveTia.Datas.Networks
{
    public class WifiNetworkVallatraBox
    {
        private bool _isCheck;

        [PrimaryKey]
        [JsonProperty(PropertyName = "I")]
        public int Index { get; set; }

        [JsonProperty(PropertyName = "S")]
        public string SSID { get; set; }

        [JsonProperty(PropertyName = "L")]
        public string Login { get; set; }

        [JsonProperty(PropertyName = "P")]
        public string Password { get; set; }

        /// <summary>
        /// Ignore keeps this flag out of the table, so it lives only in memory and is false on rows
        /// read back by Select.
        /// </summary>
        [Ignore]
        public bool IsCheck
        {
            get { return _isCheck; }
            set
            {
                _isCheck = value;
                // Runs on every set, after the field is stored, even when the value does not
                // change.
                OldNetworkConfigurationViewModel.Instance.VerifyWifisSelected();
            }
        }

        public static byte[] PrepareToSend(List<WifiNetworkVallatraBox> WifiList)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("{");
            int i = 0;

            foreach (var wifi in WifiList)
            {
                stringBuilder.Append(CreateJson(wifi, i));
                // Skips the comma after the last entry; an empty list yields just "{}".
                if (i < WifiList.Count - 1)
                {
                    stringBuilder.Append(",");
                }
                i++;
            }
            stringBuilder.Append("}");

            string dataBinaire = VallatraBoxOldConverter.StringToBinary(stringBuilder.ToString());
            string dataRION = "111111111111111100110000" + dataBinaire;

            // The length field is the byte count of header plus payload, taken as hex digits
            // divided by two and written as 16 bits.
            string adrc = "111111111111001000000010" + VallatraBoxOldConverter.IntToBin16(VallatraBoxOldConverter.BinaryStringToHexString(dataRION).Length / 2);

            return VallatraBoxOldConverter.StringToByteArray(VallatraBoxOldConverter.BinaryStringToHexString((adrc + dataRION)));

        }

        private static string CreateJson(WifiNetworkVallatraBox wifiNetwork, int i)
        {
            // For i = 1 this gives "S1" : "ssid", "L1":"login", "P1":"password", with the values
            // inserted unchanged.
            return "\"S" + i + "\" : \"" + wifiNetwork.SSID + "\", \"L" + i + "\":\"" + wifiNetwork.Login + "\", \"P" + i + "\":\"" + wifiNetwork.Password + "\"";
        }

        public void Insert()
        {
            DatabaseManager.GetInstance().dbConnection.Insert(this);
        }

        public void Delete()
        {
            DatabaseManager.GetInstance().dbConnection.Delete(this);
        }

        public void Update()
        {
            DatabaseManager.GetInstance().dbConnection.Update(this);
        }

        internal static ObservableCollection<WifiNetworkVallatraBox> Select()
        {
            return new ObservableCollection<WifiNetworkVallatraBox>(DatabaseManager.GetInstance().dbConnection.Table<WifiNetworkVallatraBox>().ToList());
        }

    } 
}
