/*
 * Holds the application's settings as one row of an SQLite table, mapped through the sqlite-net
 * attributes on its properties: operator and company details, licence flags and web account
 * values. Insert and Update write the current instance through the connection of the
 * DatabaseManager singleton. Update also asks the flyout view model to recompute the licence
 * state, so saved licence changes show without a restart. Select reads back only the first row.
 * OpenFile lets the user pick any file and keeps it in FileManagerService.File for later
 * rewriting.
 */
using SolveTia.Database;
using SolveTia.Resources.Strings;
using SolveTia.Services;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels;
using System.Security.Cryptography;
using Syncfusion.Licensing;
using SQLite;
using Windows.Storage;
using Windows.Storage.Pickers;

namespace SolveTia.Appli;

public class AppSettings
{
    /// <summary>
    /// OperatorName, SignaturePath and IsInternalLicense get no default here, so their strings stay
    /// null until set.
    /// </summary>
    public AppSettings()
    {
        DriverInstalled = false;
        IsAdvancedLicense = false;
        VallatraWebUsername = string.Empty;
        VallatraWebServerValue = string.Empty;
        VallatraWebCookie = string.Empty;
        DateLicenceVallatraWeb = null;
        CompanyName = string.Empty;
        CompanyAddress = string.Empty;
        CompanyPhone = string.Empty;
        CompanyMail = string.Empty;
        CompanyLogoPath = string.Empty;
        CompanyFooterPath = string.Empty;
    }

    /// <summary>
    /// Filled in by SQLite when Insert runs; Update finds the row to change by this value.
    /// </summary>
    [PrimaryKey] [AutoIncrement] public int Id { get; set; }

    public bool DriverInstalled { get; set; }
    public string OperatorName { get; set; }
    public string CompanyName { get; set; }
    public string CompanyAddress { get; set; }
    public string CompanyMail { get; set; }
    public string CompanyPhone { get; set; }
    public string CompanyLogoPath { get; set; }
    public string CompanyFooterPath { get; set; }
    public string SignaturePath { get; set; }

    public bool IsAdvancedLicense { get; set; }
    public bool IsInternalLicense { get; set; }
    public string VallatraWebUsername { get; set; }
    public string VallatraWebServerValue { get; set; }
    public string VallatraWebCookie { get; set; }
    public DateTime? DateLicenceVallatraWeb { get; set; }

    // Dossier d'enregistrement des rapports de calibration (le Bureau, comme les autres exports) ; pas une colonne de la table
    [Ignore] public string FolderPath => Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

    public void Insert()
    {
        DatabaseManager.GetInstance().dbConnection.Insert(this);
    }

    /// <summary>
    /// The instance must already carry the Id of an existing row, from Select or an earlier Insert,
    /// or no row is changed.
    /// </summary>
    public void Update()
    {
        DatabaseManager.GetInstance().dbConnection.Update(this);
        FlyoutViewModel.Instance.SetLicenceSolveTia();
    }

    public static AppSettings Select()
    {
        // LIMIT 1 with no ORDER BY, so only one row is ever read, whatever the table holds.
        return DatabaseManager.GetInstance().dbConnection.FindWithQuery<AppSettings>("SELECT * FROM AppSettings LIMIT 1");
    }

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
        // WinUI pickers need an owner window; the process's main window handle is passed before
        // the picker is shown.
        nint hwnd = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
        WinRT.Interop.InitializeWithWindow.Initialize(openPicker, hwnd);

        StorageFile file = await openPicker.PickSingleFileAsync();
        // Cancelling gives null, and the file kept from a previous pick stays in place.
        if (file != null)
        {
            FileManagerService.File = file;
        }
        return file;
    }
}
