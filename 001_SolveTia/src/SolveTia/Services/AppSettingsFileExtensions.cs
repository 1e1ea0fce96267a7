using SolveTia.Appli;
using Windows.Storage;
using Windows.Storage.Pickers;

namespace SolveTia.Services;

/// <summary>
/// Sélection de fichiers pour AppSettings (AppSettings.OpenFile(), AppSettings.Select().FolderPath)
/// utilisée par FileManagerService et ExportCalibrationReportService.
/// Le dossier n'est pas une colonne de la table AppSettings.
/// </summary>
public static class AppSettingsFileExtensions
{
    extension(AppSettings appSettings)
    {
        // Dossier d'enregistrement des rapports de calibration (le Bureau, comme les autres exports)
        public string FolderPath => Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
    }

    extension(AppSettings)
    {
        /// <summary>
        /// Ouvre l'explorateur de fichiers ; le fichier choisi est conservé dans FileManagerService.File
        /// pour être réécrit par FileManagerService.SaveFile (fichier de licences QR).
        /// </summary>
        public static async Task<StorageFile> OpenFile()
        {
            FileOpenPicker openPicker = new FileOpenPicker
            {
                SuggestedStartLocation = PickerLocationId.Desktop
            };
            openPicker.FileTypeFilter.Add("*");

            StorageFile file = await openPicker.PickSingleFileAsync();
            if (file != null)
            {
                FileManagerService.File = file;
            }
            return file;
        }
    }
}
