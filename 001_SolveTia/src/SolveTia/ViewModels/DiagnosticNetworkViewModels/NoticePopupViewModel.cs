/*
 * Gives access to a PDF notice embedded in the app assembly and lets the user save a copy through
 * a save picker set to the Downloads folder and the .pdf type.
 */
using System.Reflection;
using SolveTia.Services;
using Windows.Storage.Pickers;

namespace SolveTia.ViewModels.DiagnosticNetworkViewModels
{
    internal class NoticePopupViewModel : BaseViewModel
    {
        public static readonly NoticePopupViewModel Instance = new();

        public Stream PdfStream => typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("SolveTia.Resources.Assets.notice_diagnostic_network.pdf");

        public async void SaveFile()
        {
            FileSavePicker savePicker = new FileSavePicker();
            savePicker.SuggestedStartLocation = PickerLocationId.Downloads;
            savePicker.FileTypeChoices.Add("Pdf Files", new List<string>() { ".pdf" });

            using var stream = new MemoryStream();
            await PdfStream.CopyToAsync(stream);
            // CopyToAsync leaves the position at the end of the copy, so it is rewound before
            // being handed to the save service.
            stream.Position = 0;
            await SaveStreamService.Instance.SaveFile(stream, savePicker);
        }
    }
}
