using SolveTia.Datas.Networks;
using SolveTia.Datas.Ssids;
using SolveTia.VallatraWeb.VallatraWebOld;
using SQLite;
using System;
using System.IO;
using SolveTia.Appli;

namespace SolveTia.Database {

    /// <summary>
    /// classe DatabaseManager, gére les connection entre l'application et la base de données
    /// </summary>
    public class DatabaseManager {

        public SQLiteConnection dbConnection{ get; set; }
        private static DatabaseManager Instance;

        /// <summary>
        /// Constructeur privé
        /// </summary>
        private DatabaseManager() {
            try {
                // Assigned before anything can fail, so GetInstance returns this object even if a
                // later step throws and the exception is swallowed.
                Instance = this;
                string dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                Microsoft.Maui.ApplicationModel.AppInfo.Current.Name + "Database.db3");
                // The third argument is sqlite-net's storeDateTimeAsTicks. FullMutex serialises
                // use of the one shared connection across threads.
                dbConnection = new SQLiteConnection(dbPath, (SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite  | SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.FullMutex), true);

                // CreateTable is run on every start; in sqlite-net it creates missing tables and
                // leaves existing ones in place.
                dbConnection.CreateTable<WifiNetwork>();
                dbConnection.CreateTable<WifiNetworkVallatraBox>();
                dbConnection.CreateTable<Ssid>();
                dbConnection.CreateTable<OldLicence>();
                dbConnection.CreateTable<AppSettings>();
                dbConnection.CreateTable<DosimetryInformations>();

                // Must run after the tables exist.
                InsertIfFirstAppSettings();

            } catch (Exception) {
            }

        }

        /// <summary>
        /// Getter d'une instance de la classe gérant la connection au base de données
        /// </summary>
        /// <returns></returns>
        public static DatabaseManager GetInstance() {
            if (Instance == null) {
                Instance = new DatabaseManager();
            }
            return Instance;
        }

        /// <summary>
        /// Insère les paramètres et les informations de dosimétrie par défaut au premier lancement
        /// </summary>
        public void InsertIfFirstAppSettings() {
            // Defaults are written only when no AppSettings row exists. DosimetryInformations is
            // inserted at the same moment, so its default depends on AppSettings being absent.
            if (AppSettings.Select() == null) {
                new AppSettings().Insert();
                new DosimetryInformations().Insert();
            }
        }

    }


}
