namespace SolveTia.Constants.Images {
    /// <summary>
    /// Classe statique contenant les données reliées aux images dans le menu principal
    /// </summary>
    public static class ImageUrlsMenu {
        /// <summary>
        /// Nom du fichier de l'image de l'icone Paramètres de base
        /// </summary>
        public static readonly string IconParameterEnable = "menu_icon_parametres.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone Paramètres actif
        /// </summary>
        public static readonly string IconParameterActivate = "menu_icon_parametres_on.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone Paramètres désactivé
        /// </summary>
        public static readonly string IconParameterDisable = "menu_icon_parametres_off.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone Connectivité de base
        /// </summary>
        public static readonly string IconConnectivityEnable = "menu_icon_connectivity.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone Connectivité actif
        /// </summary>
        public static readonly string IconConnectivityActivate = "menu_icon_connectivity_on.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone Connectivité désactivé
        /// </summary>
        public static readonly string IconConnectivityDisable = "menu_icon_connectivity_off.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone Calibration de base
        /// </summary>
        public static readonly string IconCalibrationEnable = "menu_icon_calibration.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone Calibration actif
        /// </summary>
        public static readonly string IconCalibrationActivate = "menu_icon_calibration_on.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone Calibration désactivé
        /// </summary>
        public static readonly string IconCalibrationDisable = "menu_icon_calibration_off.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone Conformité de base
        /// </summary>
        public static readonly string IconConformityEnable = "menu_icon_conformite.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone Conformité actif
        /// </summary>
        public static readonly string IconConformityActivate = "menu_icon_conformite_on.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone Conformité désactivé
        /// </summary>
        public static readonly string IconConformityDisable = "menu_icon_conformite_off.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone DiagnosticSensor de base
        /// </summary>
        public static readonly string IconDiagnosticSensorEnable = "menu_icon_stethoscope.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone DiagnosticSensor actif
        /// </summary>
        public static readonly string IconDiagnosticSensorActivate = "menu_icon_stethoscope_on.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone DiagnosticSensor désactivé
        /// </summary>
        public static readonly string IconDiagnosticSensorDisable = "menu_icon_stethoscope_off.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone DiagnosticNetwork de base
        /// </summary>
        public static readonly string IconDiagnosticNetworkEnable = "menu_icon_diagnostic.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone DiagnosticNetwork actif
        /// </summary>
        public static readonly string IconDiagnosticNetworkActivate = "menu_icon_diagnostic_on.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone DiagnosticNetwork désactivé
        /// </summary>
        public static readonly string IconDiagnosticNetworkDisable = "menu_icon_diagnostic_off.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone Connexion de base
        /// </summary>
        public static readonly string IconConnexionEnable = "menu_icon_connexion.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone Connexion actif
        /// </summary>
        public static readonly string IconConnexionActivate = "menu_icon_connexion_on.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone Connexion désactivé
        /// </summary>
        public static readonly string IconConnexionDisable = "menu_icon_connexion_off.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone Profil de base
        /// </summary>
        public static readonly string IconProfilEnable = "menu_icon_solvetia.png";

        /// <summary>
        /// Nom du fichier de l'image de l'icone Profil actif
        /// </summary>
        public static readonly string IconProfilActivate = "menu_icon_solvetia_on.png";
    }
}
