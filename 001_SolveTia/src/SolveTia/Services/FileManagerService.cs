/*
 * Reads and writes text files that the user picks, for calibration data. Both readers open the
 * picker through AppSettings.OpenFile and return null when it is cancelled. ReadCsvFileAsync picks
 * a parser from the file's opening header. SaveFile writes to the shared File property, which must
 * be set before it is called, and it reports failures through a popup and an error flag.
 */
using Microsoft.Maui.Storage;
using SolveTia.Appli;
using SolveTia.Components.Dialogs;
using SolveTia.Resources.Strings;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Streams;

namespace SolveTia.Services;

public static class FileManagerService
{
    public static StorageFile File { get; set; } = null;

    public static async Task<string[]> GetFileData()
    {
        StorageFile file = await AppSettings.OpenFile();

        if (file == null)
            return null;

        IBuffer buffer = await FileIO.ReadBufferAsync(file);

        DataReader dataReader = DataReader.FromBuffer(buffer);

        string text = dataReader.ReadString(buffer.Length);

        // The lines are split on Environment.NewLine, so a file that uses a different line ending
        // comes back as fewer, longer lines.
        return text.Split(Environment.NewLine);
    }
    
    public static async Task<Tuple<float[], string>> ReadCsvFileAsync()
    {
        var file = await AppSettings.OpenFile();

        if (file == null)
        {
            return null;
        }

        var buffer = await FileIO.ReadBufferAsync(file);
        var dataReader = DataReader.FromBuffer(buffer);
        var text = dataReader.ReadString(buffer.Length);
        var fileName = file.Name;
        // Text starting with the column name and separator is treated as a calibration result
        // file. Anything else goes through the general converter.
        if (text.StartsWith(CalibrationWithCSVColVM.Col + CalibrationWithCSVColVM.Sep))
        {
            return new Tuple<float[], string>(FileReader.CalibrationResult(text), fileName);
        }
        else
        {
            return new Tuple<float[], string>(FileReader.Convert(text), fileName);
        }
    }

    public static async void SaveFile(string[] data)
    {
        try
        {
            var finalString = string.Join("\r\n", data);

            await FileIO.WriteTextAsync(File, finalString);
            
        }
        catch (Exception)
        {
            AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.error_during_save , AppRes.error_file_already_open);
            // The save runs as async void, so callers find out about a failure only through this
            // flag and the popup.
            SensorGlobalVallatraBoxOldViewModel.Instance.ErrorDuringSave = true;
        }
    }
}
