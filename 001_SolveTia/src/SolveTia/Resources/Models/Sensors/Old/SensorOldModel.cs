using SolveTia.Resources.Strings;
using SolveTia.Sensors.Stick;
using SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxOld;
using SolveTia.Services;
using SolveTia.Views.ConnectionViews;
using SolveTia.Utils;
using System;
using System.Threading.Tasks;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.ViewModels;
using Windows.System;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraStickViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;

namespace SolveTia.Sensors.Old
{
    /// <summary>
    /// Classe abstraite représantant un modèle de capteur ancienne génération
    /// </summary>
    public abstract class SensorOldModel
    {
        /// <summary>
        /// Liste des trames contenant des informations des différents capteurs / ModuleWifi
        /// </summary>
        protected string[] TabTramesID = new[]
        {
            SystemDatasID,
            SpectreID,
            VallatraOpSettingsID,
            DatasID,
            BoxDatasID,
            BoxSettingsID,
            BoxAckID
        };

        /// <summary>
        /// USB identifiers in the prefixed text form the subclass returns, for example "VID_" plus
        /// digits.
        /// </summary>
        public abstract string VID { get; }
        public abstract string PID { get; }

        public abstract void CollectDatas();
        public abstract void UpdateTrame(byte[] trame);

        /// <summary>
        /// Représente si le capteur est connecté ou non
        /// </summary>
        public bool IsConnect { get; set; }
        /// <summary>
        /// Plain auto-property: unlike most members here, setting it notifies no view model.
        /// </summary>
        public string WebApp { get; set; }
        /// <summary>
        /// SensorType and BatteryLevel are written only by subclasses and trigger no UI refresh.
        /// </summary>
        public string SensorType { get; protected set; }
        public int BatteryLevel { get; protected set; }
        /// <summary>
        /// Static so the IDs can be read without a sensor instance, as the TabTramesID initializer
        /// does.
        /// </summary>
        public static string SystemDatasID { get { return "00011"; } }
        public static string SpectreID { get { return "00001"; } }
        public static string VallatraOpSettingsID { get { return "00110"; } }
        public static string DatasID { get { return "00010"; } }
        public static string BoxDatasID { get { return "00000011"; } }
        public static string BoxSettingsID { get { return "00000001"; } }
        public static string BoxAckID { get { return "00000010"; } }

        private string serialnumber;

        /// <summary>
        /// Référence le numero de série du capteur
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return serialnumber;
            }
            set
            {
                serialnumber = value;

                // Reference comparison against the box singleton. Any other sensor, including a
                // null session sensor, routes the refresh to the sticks view model.
                if (GlobalSession.Instance.GlobalOldSensor == VallatraBoxOldModel.Instance)
                    SensorGlobalVallatraBoxOldViewModel.Instance.UpdateAll();
                else
                    SensorGlobalSticksViewModel.Instance.SetSerialNumber();
            }
        }

        private string sensorname;

        /// <summary>
        /// Référence le modèle du capteur
        /// </summary>
        public string SensorName
        {
            get { return sensorname; }
            // Refreshes the data view and the box view model whatever the connected sensor type
            // is.
            set
            {
                sensorname = value;
                DatasViewModel.Instance.SetSensorFullName();
                SensorGlobalVallatraBoxOldViewModel.Instance.UpdateAll();
            }
        }

        private string sensorimage;

        public string SensorImage
        {
            get { return sensorimage; }
            set
            {
                sensorimage = value;
                DatasViewModel.Instance.SetSensorImageSource();
            }
        }

        private string sensorversion;

        /// <summary>
        /// Référence la version du firmware du capteur
        /// </summary>
        public string SensorVersion
        {
            get
            {
                return sensorversion;
            }
            // Only subclasses set the version. Both the sticks view and the box view are refreshed
            // on every change.
            protected set
            {
                sensorversion = value;
                SensorGlobalSticksViewModel.Instance.SetVersion();
                SensorGlobalVallatraBoxOldViewModel.Instance.UpdateAll();
            }
        }

        private float temperature;

        /// <summary>
        /// Référence la temperature actuelle du capteur
        /// </summary>
        public float Temperature
        {
            get
            {
                return temperature;
            }
            protected set
            {
                temperature = value;
                DatasViewModel.Instance.UpdateTemperatue();
            }
        }

        private double factor;

        /// <summary>
        /// Référence le facteur de calibration du capteur
        /// </summary>
        public double FactorCalibration
        {
            get
            {
                return factor;
            }
            // The dosimetry view reads the new factor, so the field must be assigned before
            // SetFactorActual runs.
            protected set
            {
                factor = value;
                DosimetryViewModel.Instance.SetFactorActual();
            }
        }

        private double countrate;

        /// <summary>
        /// Référence la valeur brute du capteur
        /// </summary>
        public double CountRate
        {
            get
            {
                return countrate;
            }
            protected set
            {
                countrate = value;
                DatasViewModel.Instance.SetCountRate();
            }
        }

        /// <summary>
        /// Nullable: it stays null until the first reading arrives.
        /// </summary>
        private double? doserate;

        /// <summary>
        /// Référence la valeur dose du capteur
        /// </summary>
        public double? DoseRate
        {
            get
            {
                return doserate;
            }
            protected set
            {
                doserate = value;
                DatasViewModel.Instance.SetDoseRate();
            }
        }

        private string macadress;
        
        /// <summary>
        /// Référence l'adresse MAC du capteur
        /// </summary>
        public string MacAdress
        {
            get { return macadress; }
            set
            {
                macadress = value;
                SensorGlobalVallatraBoxOldViewModel.Instance.UpdateAll();
            }
        }

        /// <summary>
        /// Integer timestamp. Zero means no calibration date, and the report creators then print
        /// AppRes.nothing.
        /// </summary>
        private int calibrationdate;

        /// <summary>
        /// Référence la date de calibration du capteur
        /// </summary>
        public int CalibrationDate
        {
            get { return calibrationdate; }
            set
            {
                calibrationdate = value;
                SensorGlobalSticksViewModel.Instance.SetCalibrationDate();
            }
        }

        /// <summary>
        /// Ecrit les trames envoyées sur le COM en fonction du capteur
        /// </summary>
        /// <param name="array">Tableau d'octets en format hexadécimal</param>
        /// <returns>Vrai si la trame a bien été envoyée, faux si la trame à rencontrée une erreur</returns>
        public async Task<bool> WriteOnDevice(byte[] array, bool ack = false, bool writeOnActualReceiver = false)
        {
            // Requires a non-null session sensor, because Equals is called on it. Every sensor
            // other than the box singleton writes through the stick USB service.
            if (GlobalSession.Instance.GlobalOldSensor.Equals(VallatraBoxOldModel.Instance))
                return await VallatraBoxOldModel.Instance.UsbVallatraBoxOld.WriteVallatraBox(array, ack, writeOnActualReceiver);
            return await StickModel.Instance.UsbStick.WriteStick(array, ack, writeOnActualReceiver);
        }
    }
}
