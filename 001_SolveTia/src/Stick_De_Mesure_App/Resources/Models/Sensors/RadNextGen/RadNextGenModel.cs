using System;

namespace SolveTia.Sensors.RadNextGen
{
    /// <summary>
    /// Represente le facteur de calibration RadNextGen
    /// </summary>
    public class RadNextGenModel : SensorModel
    {
        /// <summary>
        /// Constructeur de la classe RadNextGenModel
        /// </summary>
        public RadNextGenModel() : base(6)
        {
        }

        /// <summary>
        /// Renvoi l'instance unique de RadNextGenModel
        /// </summary>
        public static RadNextGenModel Instance { get; set; }

        /// <summary>
        /// Renvoi le nom du capteur
        /// </summary>
        public override string Name
        {
            // The name depends on Increment, not on SerialNumber. A zero Increment gives the bare
            // "RadConnect" even when SerialNumber is set.
            get
            {
                // Name is read-only. Setting Increment or SerialNumber is enough to change it.
                return Increment != 0 ? "RadConnect n° " + SerialNumber : "RadConnect";
            }
        }
        /// <summary>
        /// Renvoi l'adresse MAC du capteur
        /// </summary>
        public override string MacAddress { get; set; }
        /// <summary>
        /// Variante du capteur
        /// </summary>
        public override int Variant { get; set; }
        /// <summary>
        /// Numéro de série du capteur
        /// </summary>
        public override int Increment { get; set; }
        /// <summary>
        /// Branche du firmware du capteur
        /// </summary>
        public override int Branch { get; set; }
        /// <summary>
        /// Version Majeure du firmware
        /// </summary>
        public override int Major { get; set; }
        /// <summary>
        /// Version Mineure et révision du firmware
        /// </summary>
        public override int Minor { get; set; }
        /// <summary>
        /// Build interne du firmware
        /// </summary>
        public override int Internal { get; set; }
        /// <summary>
        /// Version du protocole
        /// </summary>
        public override ushort ProtocolVersion { get; set; }
        /// <summary>
        /// Facteur de calibration
        /// </summary>
        public float CalibrationFactor { get; set; }
        /// <summary>
        /// Date de conformité
        /// </summary>
        public string ConformityDate { get; set; }
        /// <summary>
        /// Date de production
        /// </summary>
        public string ProductDate { get; set; }
        /// <summary>
        /// Mémoire restante
        /// </summary>
        public string RemainingMemory { get; set; }
        /// <summary>
        /// Identifiant de l'utilisateur
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// Nom de l'utilisateur
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// Status d'enregistrement
        /// </summary>
        public bool RegisteringStatus { get; set; }
        /// <summary>
        /// Status de mesure en mémoire
        /// </summary>
        public bool MeasureInMemoryStatus { get; set; }
        /// <summary>
        /// Status de la connexion BLE
        /// </summary>
        public int BLEStatus { get; set; }
        /// <summary>
        /// Status d'erreur
        /// </summary>
        public bool ErrorStatus { get; set; }
        /// <summary>
        /// Count per second
        /// </summary>
        public int Cps { get; set; }
        /// <summary>
        /// Taux de dose
        /// </summary>
        public double DoseRate { get; set; }
        /// <summary>
        /// Compteur collectif
        /// </summary>
        public int CumulativeCounts { get; set; }
        /// <summary>
        /// Dose collective
        /// </summary>
        public double CumulativeDose { get; set; }
        /// <summary>
        /// Température
        /// </summary>
        public float Temperature { get; set; }
        /// <summary>
        /// Pourcentage de batterie restante
        /// </summary>
        public int Battery { get; set; }
    }
}
