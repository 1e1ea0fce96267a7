/*
 * Lets the user save an in-memory report, export or log to disk through a Windows save dialog.
 * Each Save… method builds a FileSavePicker that starts at the Desktop. It fills a suggested name
 * from a prefix, the current sensor's serial number and a local timestamp, and registers one file
 * type. It then hands the picker and the stream to SaveFile, which shows the dialog, overwrites
 * the chosen file with the stream's bytes and reports success as a bool. SavePath writes straight
 * to a given path without any dialog, synchronously.
 */
using SolveTia.Sensors.RadNextGen;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.Stick;
using SolveTia.Utils;
using SolveTia.Utils.Helpers;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Provider;
using Windows.Storage.Streams;

namespace SolveTia.Services;

public class SaveStreamService
{
    /// <summary>
    /// Single shared instance, created once with the type. The class keeps no fields, so every
    /// caller uses the same stateless object.
    /// </summary>
    public static SaveStreamService Instance { get; } = new SaveStreamService();

    /// <summary>
    /// The name prefix comes from the connected sensor type, and the extension comes from isPdf
    /// (.pdf, otherwise .xlsx). The if/else chain stops at the first matching sensor. When none
    /// matches, SuggestedFileName stays unset and the dialog opens without a proposed name.
    /// </summary>
    public async Task<bool> SaveConformityReport(MemoryStream stream, bool isPdf)
    {
        FileSavePicker savePicker = new FileSavePicker
        {
            SuggestedStartLocation = PickerLocationId.Desktop
        };

        //Add specifics sensors types

        if (SensorsChecker.IsRDetect())
        {
            

            // Variant 0 gets the plain Rdetect_ prefix; any other Variant value gets Rdetect_ARU_.
            if (RDetectModel.Instance.Variant is 0)
            {
                // With no current sensor, Sensor?.SerialNumber yields null and the serial segment
                // is empty, giving for example Rdetect__export_ followed by the timestamp.
                savePicker.SuggestedFileName =
                    $"Rdetect_{GlobalSession.Instance.Sensor?.SerialNumber}_export_{DateTime.Now:yyyyMMdd-HHmmss}";
                
            }else
            {
                savePicker.SuggestedFileName =
                $"Rdetect_ARU_{GlobalSession.Instance.Sensor?.SerialNumber}_export_{DateTime.Now:yyyyMMdd-HHmmss}";
            }   
        }
        else if (SensorsChecker.IsRLight())
        {
            savePicker.SuggestedFileName =
                $"Rlight_{GlobalSession.Instance.Sensor?.SerialNumber}_export_{DateTime.Now:yyyyMMdd-HHmmss}";
        }
        else if (SensorsChecker.IsRUsb())
        {
            savePicker.SuggestedFileName =
                $"Rusb_{GlobalSession.Instance.Sensor?.SerialNumber}_export_{DateTime.Now:yyyyMMdd-HHmmss}";
        }
        else if (SensorsChecker.IsRSocket())
        {
            savePicker.SuggestedFileName =
                $"Rsocket_{GlobalSession.Instance.Sensor?.SerialNumber}_export_{DateTime.Now:yyyyMMdd-HHmmss}";
        }
        else if (SensorsChecker.IsVallatraOp())
        {
            savePicker.SuggestedFileName =
                $"VallatraOp_{GlobalSession.Instance.Sensor?.SerialNumber}_export_{DateTime.Now:yyyyMMdd-HHmmss}";
        }
        else if (SensorsChecker.IsVallatraBox())
        {
            savePicker.SuggestedFileName =
                $"VallatraBox_{GlobalSession.Instance.Sensor?.SerialNumber}_export_{DateTime.Now:yyyyMMdd-HHmmss}";
        }
        else if (SensorsChecker.IsVallatraCrn())
        {
            savePicker.SuggestedFileName =
                $"VallatraCrn_{GlobalSession.Instance.Sensor?.SerialNumber}_export_{DateTime.Now:yyyyMMdd-HHmmss}";
        }
        else if (GlobalSession.Instance.GlobalOldSensor == Sensors.Old.VallatraBoxOld.VallatraBoxOld.VallatraBoxOldModel.Instance)
        {
            // Older devices are not tested through SensorsChecker. GlobalOldSensor is compared by
            // reference with each old model's singleton instance, and the serial number is read
            // from GlobalOldSensor rather than Sensor.
            savePicker.SuggestedFileName =
                $"VallatraBox_{GlobalSession.Instance.GlobalOldSensor.SerialNumber}_export_{DateTime.Now:yyyyMMdd-HHmmss}";
        }
        else if (GlobalSession.Instance.GlobalOldSensor == StickModel.Instance)
        {
            savePicker.SuggestedFileName =
                $"VallatraStick_{GlobalSession.Instance.GlobalOldSensor.SerialNumber}_export_{DateTime.Now:yyyyMMdd-HHmmss}";
        }
        
        // This is a separate if, not part of the chain above. For a RadNextGen sensor of variant
        // 20 or 30, it replaces whatever name the chain set. Any other variant keeps the earlier
        // name, or none.
        if (SensorsChecker.IsRadNextGen())
        {
            if (RadNextGenModel.Instance.Variant is 20)
            {
                savePicker.SuggestedFileName =
                    $"RadNextGen_Pro_{GlobalSession.Instance.Sensor?.SerialNumber}_export_{DateTime.Now:yyyyMMdd-HHmmss}";
            }
            else if (RadNextGenModel.Instance.Variant is 30)
            {
                savePicker.SuggestedFileName =
                    $"RadNextGen_APD_{GlobalSession.Instance.Sensor?.SerialNumber}_export_{DateTime.Now:yyyyMMdd-HHmmss}";
            }
        }
        if (isPdf)
        {
            // Exactly one file type is registered, so the dialog offers only that extension; a
            // FileSavePicker needs at least one choice before it is shown.
            savePicker.FileTypeChoices.Add("Pdf Files", [".pdf"]);
            
        }
        else
        {
            savePicker.FileTypeChoices.Add("Excel Files", [".xlsx"]);
        }

        return await SaveFile(stream, savePicker);
    }
    
    
    public async Task<bool> SaveInformationsReportFile(MemoryStream stream, bool isPdf)
    {
        FileSavePicker savePicker = new()
        {
            SuggestedStartLocation = PickerLocationId.Desktop
        };

        // The name is InformationsReport_, the serial and the timestamp, with no sensor-type
        // prefix.
        savePicker.SuggestedFileName = $"InformationsReport_{GlobalSession.Instance.Sensor?.SerialNumber}_{DateTime.Now:yyyyMMdd-HHmmss}";
        if (isPdf)
        {
            savePicker.FileTypeChoices.Add("Pdf Files", new List<string> { ".pdf" });
            
        }
        else
        {
            // The non-PDF form of this report is saved as .txt, not .xlsx as in the conformity
            // report.
            savePicker.FileTypeChoices.Add("txt", new List<string> { ".txt" });
        }

        return await SaveFile(stream, savePicker);

    }

    public async Task<bool> SaveNetworkDiagnosticFile(MemoryStream stream)
    {
        FileSavePicker savePicker = new()
        {
            SuggestedStartLocation = PickerLocationId.Desktop
        };

        // No serial number is used, so this name does not depend on a connected sensor.
        savePicker.SuggestedFileName = $"DiagnosticNetwork_export_{DateTime.Now:yyyyMMdd-HHmmss}";
        
        savePicker.FileTypeChoices.Add("txt", new List<string> { ".txt" });

        return await SaveFile(stream, savePicker);
    }
    

    public async Task<bool> SaveMeasuresFile(MemoryStream stream)
    {
        FileSavePicker savePicker = new()
        {
            SuggestedStartLocation = PickerLocationId.Desktop
        };

        savePicker.SuggestedFileName = $"Measures_{GlobalSession.Instance.Sensor?.SerialNumber}_{DateTime.Now:yyyyMMdd-HHmmss}";
        
       
        savePicker.FileTypeChoices.Add("Excel Files", new List<string> { ".xlsx" });
        

        return await SaveFile(stream, savePicker);
    }

    public async Task<bool> SaveSpectrumFile(MemoryStream stream)
    {
        
        FileSavePicker savePicker = new()
        {
            SuggestedStartLocation = PickerLocationId.Desktop
        };

        savePicker.SuggestedFileName = $"Spectrum_{GlobalSession.Instance.Sensor?.SerialNumber}_{DateTime.Now:yyyyMMdd-HHmmss}";
        
       
        savePicker.FileTypeChoices.Add("Excel Files", new List<string> { ".xlsx" });
        

        return await SaveFile(stream, savePicker);
    }
    
    public async Task<bool> SaveControlPanelFile(MemoryStream stream)
    {
        FileSavePicker savePicker = new()
        {
            SuggestedStartLocation = PickerLocationId.Desktop
        };

        savePicker.SuggestedFileName = $"Asservissement_{GlobalSession.Instance.Sensor?.SerialNumber}_{DateTime.Now:yyyyMMdd-HHmmss}";
        
        savePicker.FileTypeChoices.Add("Csv", new List<string> { ".csv" });

        return await SaveFile(stream, savePicker);
    }
    
     public async Task<bool> SaveLogsTxtFile( MemoryStream stream)
    {
            
        FileSavePicker savePicker = new()
        {
            SuggestedStartLocation = PickerLocationId.Desktop
        };

        // Date and time are joined by an underscore here instead of the hyphen used in the other
        // names, for example Logs_<serial>_yyyyMMdd_HHmmss.
        savePicker.SuggestedFileName = $"Logs_{GlobalSession.Instance.Sensor?.SerialNumber}_{DateTime.Now:yyyyMMdd_HHmmss}";
        

        savePicker.FileTypeChoices.Add("txt", new List<string> { ".txt" });

        return await SaveFile(stream, savePicker);
    }

    /// <summary>
    /// Returns false when the user cancels (PickSaveFileAsync then gives null). It also returns
    /// false when CachedFileManager reports any status other than Complete. It returns true only
    /// after the bytes are written and the update completes.
    /// </summary>
    public async Task<bool> SaveFile(MemoryStream stream,FileSavePicker savePicker)
    {
        // Show the save file picker
        nint hwnd = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
        // In a desktop app the picker has no window of its own. It must be bound to the process's
        // main window handle before PickSaveFileAsync is called.
        WinRT.Interop.InitializeWithWindow.Initialize(savePicker, hwnd);
        StorageFile? file = await savePicker.PickSaveFileAsync();

        // If a file is selected, save the stream to the selected location
        if (file is not null)
        {
            using (IRandomAccessStream randomAccessStream = await file.OpenAsync(FileAccessMode.ReadWrite))
            {
                // Truncates an existing file first. Otherwise, overwriting a longer older file
                // would leave its trailing bytes after the new content.
                randomAccessStream.Size = 0;
                using (Stream fileStream = randomAccessStream.AsStream())
                {
                    // Copies from the MemoryStream's current Position, not from 0. A caller that
                    // has just written the stream must rewind it, or only the remaining bytes
                    // (possibly none) are saved.
                    await stream.CopyToAsync(fileStream);
                    fileStream.Flush();
                }
            }
            // Called after both streams are disposed, so the write is finished before the update
            // is committed.
            var filestatus = await CachedFileManager.CompleteUpdatesAsync(file);

            if (filestatus is FileUpdateStatus.Complete)
            {
                return true; // Indicate success
            }
        }

        return false; // Indicate failure
    }

    /// <summary>
    /// Saves without a dialog and synchronously. It rewinds pdfStream, copies it into a second
    /// buffer and writes that buffer to filePath, replacing any existing file, then returns
    /// filePath unchanged. Unlike SaveFile, it does not need the caller to reset Position, and it
    /// leaves the source stream at its end.
    /// </summary>
    public string SavePath(MemoryStream pdfStream, string filePath)
    {
        string path = filePath;
        // Buffer the stream before writing to the file
        using (var bufferedStream = new MemoryStream())
        {
            pdfStream.Position = 0; // Reset the stream to the beginning
            pdfStream.CopyTo(bufferedStream); // Copy the stream content to the buffered stream
            File.WriteAllBytes(path, bufferedStream.ToArray()); // Write the buffered stream content to the file
            return path;
        }
    }
}
