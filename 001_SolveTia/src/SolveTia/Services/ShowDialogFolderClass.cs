using Windows.Storage;
using Windows.Storage.Pickers;

namespace SolveTia.Services;

public static class ShowDialogFolderClass
{
    /// <summary>
    /// Ouvre la fenêtre d'enregistrement et renvoie le nouveau fichier choisi (null si annulé).
    /// Le sélecteur Windows ne s'ouvre que sur un emplacement connu : le Bureau pour le dossier des rapports.
    /// </summary>
    public static async Task<StorageFile> SelectNewSCVFile(string name, string extension, string folder)
    {
        FileSavePicker savePicker = new FileSavePicker
        {
            SuggestedStartLocation = PickerLocationId.Desktop,
            SuggestedFileName = name
        };
        // The choice label is the extension without its dot, and the list keeps the extension as
        // passed. For example, ".csv" gives the label "csv" with the list [".csv"].
        savePicker.FileTypeChoices.Add(extension.TrimStart('.'), new List<string> { extension });
        nint hwnd = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
        // A desktop app must tie the picker to a window handle before PickSaveFileAsync can open
        // it.
        WinRT.Interop.InitializeWithWindow.Initialize(savePicker, hwnd);

        return await savePicker.PickSaveFileAsync();
    }
}
