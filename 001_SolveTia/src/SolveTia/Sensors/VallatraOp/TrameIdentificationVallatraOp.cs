/*
 * Parses a VallatraOp identification frame into a new VallatraOpModel, which GetSensor returns.
 * IsCompletedTrame first checks that the variable-length tail has fully arrived. That tail holds
 * the URL, an NTP name for protocol 2, the network count and the network names, each string ending
 * in a zero byte. Only then does the constructor read the fixed-offset fields up to byte 110 and
 * walk the tail. On success Size is the whole buffer length. Otherwise Size is 0 and GetSensor
 * returns null, because the model field is never assigned.
 */
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Converters.TypesConverters;
using SolveTia.Views.ConnectionViews;

namespace SolveTia.Sensors.VallatraOp
{
    /// <summary>
    /// Trame Identification for VallatraOp Product
    /// </summary>
    public class TrameIdentificationVallatraOp : TrameIdentification
    {
        private readonly VallatraOpModel riumop;

        /// <summary>
        /// /// Trame Identification for VallatraOp Product constructor
        /// </summary>
        /// <param name="tab"></param>
        public TrameIdentificationVallatraOp(byte[] tab)
        {
            if (IsCompletedTrame(tab))
            {
                riumop = new VallatraOpModel();
                // The value 5 matches the product number that VallatraOpModel passes to its base
                // constructor.
                ConnectionView.Instance.ConnectingProductIdentifier = 5;
                riumop.ProtocolVersion = tab[1];
                riumop.Variant = Convert.ToInt32(tab[3]);
                byte[] incrementByte = [.. tab.Skip(4).Take(4)];
                // BitConverter reads these four bytes in the running machine's byte order, and the
                // conformity date below is read the same way.
                riumop.Increment = BitConverter.ToInt32(incrementByte, 0);
                riumop.Branch = Convert.ToInt32(tab[8]);
                riumop.Major = Convert.ToInt32(tab[9]);
                riumop.Minor = Convert.ToInt32(tab[10]);
                riumop.Internal = Convert.ToInt32(tab[11]);
                riumop.MacAddress = BytesConverters.ConvertBytesArraytoMacAddress(tab, 12, 6);
                // Byte 19 maps 16, 32 and 48 to the three restitution modes. Any other value
                // leaves RestitutionDatasMode at its default.
                switch(tab[19])
                {
                    case 16:
                        riumop.RestitutionDatasMode = RESTITUTION_DATAS_MODE.REAL_TIME;
                        break;
                    case 32:
                        riumop.RestitutionDatasMode = RESTITUTION_DATAS_MODE.END_INTERVENTION;
                        break;
                    case 48:
                        riumop.RestitutionDatasMode = RESTITUTION_DATAS_MODE.PERIODICAL;
                        break;

                }
                riumop.CalibrationFactorEnergy = BytesConverters.ConvertBytesArrayToDouble(tab, 20, 8);
                riumop.CalibrationFactorDoseRate = BytesConverters.ConvertBytesArrayToDouble(tab, 28, 8);
                byte[] conformityDateBytes = [.. tab.Skip(36).Take(4)];
                int conformityDateTimestamp = BitConverter.ToInt32(conformityDateBytes, 0);
                string conformityDateString = DateConverters.ConvertTimestampToString_DD_MM_YYYY(conformityDateTimestamp);
                riumop.ConformityDate = string.IsNullOrEmpty(conformityDateString) ? "-" : conformityDateString;
                riumop.ThresholdDoseRateLevel1 = BytesConverters.ConvertBytesArrayToDouble(tab, 40, 8);
                riumop.ThresholdDoseRateLevel2 = BytesConverters.ConvertBytesArrayToDouble(tab, 48, 8);
                riumop.ThresholdCumulativeDoseLevel1 = BytesConverters.ConvertBytesArrayToDouble(tab, 56, 8);
                riumop.ThresholdCumulativeDoseLevel2 = BytesConverters.ConvertBytesArrayToDouble(tab, 64, 8);
                riumop.AdcMeasure = BytesConverters.ConvertBytesArrayToInt16(tab, 72, 2);
                riumop.t1 = BytesConverters.ConvertBytesArrayToInt16(tab, 74, 2);
                riumop.t2 = BytesConverters.ConvertBytesArrayToInt16(tab, 76, 2);
                riumop.SiPMRegulation = Convert.ToInt16(tab[78]);
                // Bytes 79 to 94 and bytes 95 to 110 are stored as Base64 text. The URL string
                // then starts at byte 111, the offset IsCompletedTrame scans from.
                riumop.CryptoDevice = Convert.ToBase64String([.. tab.Skip(79).Take(16)]);
                riumop.IdLicence = Convert.ToBase64String([.. tab.Skip(95).Take(16)]);
                riumop.WebUrl = BytesConverters.ConvertBytesArrayToAscii(tab, 111);
                if (riumop.ProtocolVersion == 1)
                {
                    // The + 1 steps over the zero byte that ends the URL and lands on the network
                    // count. If that position is past the buffer, the count is 0 and no names are
                    // read.
                    int countIndex = 111 + riumop.WebUrl.Length + 1;
                    riumop.NumberOfWifis = countIndex < tab.Length ? Convert.ToInt32(tab[countIndex]) : 0;
                    riumop.ListOfWifis = new List<string>();
                    byte[] WifiDatas = [.. tab.Skip(countIndex + 1)];
                    int previousLength = 0;
                    // Each entry is read one byte past previousLength and takes its length plus
                    // two bytes. For WifiDatas = [x, 'a', 'b', 0, x, 'c', 0] the loop reads "ab"
                    // at 1, moves to 4, reads "c" at 5 and moves to 7. The break stops early if
                    // the count promises more names than the bytes hold.
                    for (int i = 0; i < riumop.NumberOfWifis; i++)
                    {
                        if (previousLength + 1 >= WifiDatas.Length)
                            break;
                        riumop.ListOfWifis.Add(BytesConverters.ConvertBytesArrayToAscii(WifiDatas, previousLength + 1));
                        previousLength += riumop.ListOfWifis.Last().Length + 2;
                    }
                }
                if (riumop.ProtocolVersion == 2)
                {
                    // Protocol 2 puts a zero-ended NTP name between the URL and the count, so the
                    // count index shifts by the name's length plus one. The name loop is the same
                    // as for protocol 1. For any other protocol version neither block runs, and
                    // the network fields and OptionalNTP are not assigned here.
                    int ntpIndex = 111 + riumop.WebUrl.Length + 1;
                    riumop.OptionalNTP = ntpIndex < tab.Length ? BytesConverters.ConvertBytesArrayToAscii(tab, ntpIndex) : string.Empty;
                    int countIndex = ntpIndex + riumop.OptionalNTP.Length + 1;
                    riumop.NumberOfWifis = countIndex < tab.Length ? Convert.ToInt32(tab[countIndex]) : 0;
                    riumop.ListOfWifis = new List<string>();
                    byte[] WifiDatas = [.. tab.Skip(countIndex + 1)];
                    int previousLength = 0;
                    for (int i = 0; i < riumop.NumberOfWifis; i++)
                    {
                        if (previousLength + 1 >= WifiDatas.Length)
                            break;
                        riumop.ListOfWifis.Add(BytesConverters.ConvertBytesArrayToAscii(WifiDatas, previousLength + 1));
                        previousLength += riumop.ListOfWifis.Last().Length + 2;
                    }
                }
             
                Size = tab.Length;
            }
            else
            {
                Size = 0;
            }
        }
       
        /// <summary>
        /// Determines whether [is completed trame] [the specified tab].
        /// </summary>
        /// <param name="tab">The tab.</param>
        /// <returns>
        ///   <c>true</c> if [is completed trame] [the specified tab]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsCompletedTrame(byte[] tab)
        {
            // Works on the bytes from offset 111. It finds the zero that ends the URL, or for
            // protocol 2 the next zero after it, and reads the count in the byte that follows. It
            // then requires at least count + 1 zeros in total (count + 2 for protocol 2). Example,
            // protocol 1: the tail 'a', 'b', 0, 2, 'x', 0, 'y', 0 has three zeros and a count of
            // 2, so 3 ≥ 2 + 1 and the frame is complete.
            if (tab.Length > 111)
            {
                var tabrem = tab.Skip(111).ToArray();
                if (tabrem.Count(t => t == '\0') >= 1)
                {
                    int index = tabrem.ToList().FindIndex(t => t == '\0');
                    if (tab[1] == 2) index = tabrem.ToList().FindIndex(index + 1, t => t == '\0'); // protocole 2 : le nombre de réseaux suit le NTP
                    // FindIndex gives -1 when protocol 2 has no second zero, and the length test
                    // needs a byte after the terminator to hold the count. Failing either test
                    // returns false, as does a zero total that falls short.
                    if (index >= 0 && tabrem.Skip(index).ToArray().Length > 1)
                    {
                        int iter = Convert.ToInt32(tabrem[index + 1]);
                        if (tabrem.Count(t => t == '\0') >= iter + (tab[1] == 2 ? 2 : 1))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the riumop.
        /// </summary>
        /// <returns></returns>
        public override SensorModel GetSensor()
        {
            return riumop;
        }
    }
}
