// Stand-in for Windows.Storage.Pickers (FileSavePicker, FileOpenPicker, PickerLocationId): the headless host asks for the path
// (`answer <path>`; an empty answer cancels). The save picker offers $SOLVETIA_FILES_DIR (default: the user's Documents) + the
// suggested name + the first extension of FileTypeChoices. WinRT.Interop.InitializeWithWindow: no window to tie a picker to here.
using Microsoft.Maui.Controls.Headless;

namespace Windows.Storage.Pickers
{
    public enum PickerLocationId { DocumentsLibrary = 0, ComputerFolder = 1, Desktop = 2, Downloads = 3 }

    internal static class PickerFolder
    {
        internal static string Path
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("SOLVETIA_FILES_DIR");
                return string.IsNullOrEmpty(dir) ? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify) : dir;
            }
        }
    }

    public sealed class FileSavePicker
    {
        public PickerLocationId SuggestedStartLocation { get; set; }
        public string SuggestedFileName { get; set; } = "";
        public IDictionary<string, IList<string>> FileTypeChoices { get; } = new Dictionary<string, IList<string>>();

        public async Task<StorageFile> PickSaveFileAsync()
        {
            string ext = FileTypeChoices.Values.SelectMany(v => v).FirstOrDefault() ?? "";
            string types = string.Join(", ", FileTypeChoices.Select(c => $"{c.Key} ({string.Join(" ", c.Value)})"));
            // SuggestedStartLocation is ignored; the offered path always starts in
            // PickerFolder.Path.
            string answer = await HeadlessHost.Ask($"Save file as [{types}]", global::System.IO.Path.Combine(PickerFolder.Path, SuggestedFileName + ext));
            if (string.IsNullOrWhiteSpace(answer)) return null;
            string path = global::System.IO.Path.GetFullPath(answer.Trim(), PickerFolder.Path);
            if (global::System.IO.Path.GetExtension(path) == "") path += ext;
            Directory.CreateDirectory(global::System.IO.Path.GetDirectoryName(path));
            File.WriteAllBytes(path, []); // the picked file exists and is empty, as after the Windows dialog's "replace"
            return new StorageFile(path);
        }
    }

    public sealed class FileOpenPicker
    {
        public PickerLocationId SuggestedStartLocation { get; set; }
        public IList<string> FileTypeFilter { get; } = new List<string>();

        // null when the answer is empty or names no existing file.
        public async Task<StorageFile> PickSingleFileAsync()
        {
            string answer = await HeadlessHost.Ask($"Open file [{string.Join(" ", FileTypeFilter)}]", PickerFolder.Path);
            if (string.IsNullOrWhiteSpace(answer)) return null;
            string path = global::System.IO.Path.GetFullPath(answer.Trim(), PickerFolder.Path);
            // Any existing file is accepted whatever its extension, where the Windows picker
            // offers only FileTypeFilter types.
            return File.Exists(path) ? new StorageFile(path) : null;
        }
    }
}

namespace WinRT.Interop
{
    public static class InitializeWithWindow
    {
        public static void Initialize(object target, nint hwnd) { }
    }
}
