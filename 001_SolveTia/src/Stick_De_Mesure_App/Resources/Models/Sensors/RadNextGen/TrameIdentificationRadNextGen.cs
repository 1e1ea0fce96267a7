/*
 * Parses an identification frame longer than 35 bytes into a new RadNextGenModel, separate from
 * the shared Instance, and GetSensor returns it. It also marks the connecting product as the
 * RadNextGen family. Byte 3 is the variant and 4–7 the increment. Bytes 8–11 give branch, major,
 * minor and internal. Bytes 12–17 are the MAC address, 18–21 the calibration factor, 22–29 two
 * timestamps, 30 a memory percentage, 31–34 the user id, and byte 35 onward the user name.
 */
using SolveTia.Sensors.Trames.TrameReceived;
using SolveTia.Utils.Converters.TypesConverters;
using SolveTia.Views.ConnectionViews;
using System;
using System.Linq;
using SolveTia.Sensors.Old.VallatraBoxOld;
using System.IO.Ports;

namespace SolveTia.Sensors.RadNextGen
{
    /// <summary>
    /// Classe décrivant l'objet d'une trame d'identification reçue
    /// </summary>
    public class TrameIdentificationRadNextGen : TrameIdentification
    {
        private readonly RadNextGenModel _radNextGen;

        /// <summary>
        /// Constructeur de la classe TrameIdentificationRadNextGen
        /// </summary>
        /// <param name="tab">Tableau d'octets de la trame reçue par le port Bluetooth</param>
        public TrameIdentificationRadNextGen(byte[] tab) : base()
        {
            if (tab.Length > 35)
            {
                // Each valid frame builds its own model. With a shorter frame the field stays null
                // and Size is not set.
                _radNextGen = new RadNextGenModel();
                ConnectionView.Instance.ConnectingProductIdentifier = RadNextGenIdentifiers.RadNextGenFamily;
                _radNextGen.Variant = Convert.ToInt32(tab[3]);

                // The four-byte values are read in machine byte order.
                _radNextGen.Increment = BitConverter.ToInt32((tab.Skip(4).Take(4)).ToArray(), 0);
                _radNextGen.Branch = Convert.ToInt32(tab[8]);
                _radNextGen.Major = Convert.ToInt32(tab[9]);
                _radNextGen.Minor = Convert.ToInt32(tab[10]);
                _radNextGen.Internal = Convert.ToInt32(tab[11]);

                _radNextGen.MacAddress = BytesConverters.ConvertBytesArraytoMacAddress(tab, 12, 6);
                _radNextGen.CalibrationFactor = BytesConverters.ConvertBytesArrayToFloat(tab, 18, 4);
                string conformityDate = DateConverters.ConvertTimestampToString_DD_MM_YYYY((BitConverter.ToInt32((tab.Skip(22).Take(4)).ToArray(), 0)));
                // When the timestamp converter returns an empty string, the date is shown as "-".
                _radNextGen.ConformityDate = String.IsNullOrEmpty(conformityDate) ? "-" : conformityDate;
                string productionDate = DateConverters.ConvertTimestampToString_DD_MM_YYYY((BitConverter.ToInt32((tab.Skip(26).Take(4)).ToArray(), 0)));
                _radNextGen.ProductDate = String.IsNullOrEmpty(productionDate) ? "-" : productionDate;
                // A raw byte of 42 becomes "42 %".
                _radNextGen.RemainingMemory = Convert.ToInt32(tab[30]) + " %";
                _radNextGen.UserId = BitConverter.ToInt32((tab.Skip(31).Take(4)).ToArray(), 0);
                _radNextGen.UserName = BytesConverters.ConvertBytesArrayToAscii(tab, 35);

                Size = tab.Length;
            }
        }

        /// <summary>
        /// Renvoi le capteur
        /// </summary>
        /// <returns>Le RadNextGen</returns>
        public override SensorModel GetSensor()
        {
            // Returns null when the frame was 35 bytes or shorter.
            return _radNextGen;
        }
    }
}
