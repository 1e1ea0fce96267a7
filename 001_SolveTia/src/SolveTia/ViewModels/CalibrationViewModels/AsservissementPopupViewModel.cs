using Syncfusion.Pdf.Graphics;
using System;
using System.Threading.Tasks;
using SolveTia.Views.PopUps;
using SolveTia.Sensors.Trames;
using SolveTia.Resources.Strings;
using SolveTia.Sensors;


namespace SolveTia.ViewModels.CalibrationViewModels;

/// <summary>
/// Représente le viewmodel associé au popup de la table d'asservissement
/// </summary>
public class AsservissementPopupViewModel: BaseViewModel
{
    public static AsservissementPopupViewModel Instance{ get; } = new();

    /// <summary>
    /// The import keeps a file only when it yields exactly this many values, and the send step
    /// checks the same count before transmitting.
    /// </summary>
    private const int NUMBER_LINE_CSV = 501; // Nombre de lignes dans le fichier csv selectionné
    private float[] AsservissementTable = new float[NUMBER_LINE_CSV]; // Tableau contenant les valeurs lues dans le fichier csv

    public bool VallatraOpHasAsservissementTable = true;
    // Constructeur du viewmodel du popup de la table d'asservissement
    public AsservissementPopupViewModel() 
    {
        // Creating the view model disables the send button, so nothing can be sent until a file
        // with the right count has been imported.
        DatasViewModel.Instance.isEnableButtonSend = false;
        DatasViewModel.Instance.UpdateSendButtonVisibility();
    }

    /// <summary>
    /// Ouvre l'explorateur de fichier et permet d'importer un fichier csv contenant l'asservissement
    /// - Si le fichier sélectionné a le bon nombre de lignes, conserve la table et active le bouton d'envoi;
    /// - sinon : affiche un message d'erreur
    /// </summary>
    public async Task SelectAsservissementTableFile()
    {
        (float[] FileDatas, string FileName) = await Services.FileManagerService.ReadCsvFileAsync().ConfigureAwait(true);

        // A null result leaves the current table, file name and message untouched.
        if (FileDatas != null)
        {
            DatasViewModel.Instance.ErrorMessage = "";
            DatasViewModel.Instance.SelectedFileName = AppRes.selected_file + FileName;
            // A file with the wrong count is named, but its values are not kept: the previous
            // table stays and sending is disabled.
            if (FileDatas.Length == NUMBER_LINE_CSV)
            {
                this.AsservissementTable = FileDatas;
                DatasViewModel.Instance.isEnableButtonSend = true;
                DatasViewModel.Instance.UpdateSendButtonVisibility();
            }
            else
            {
                DatasViewModel.Instance.isEnableButtonSend = false;
                DatasViewModel.Instance.UpdateSendButtonVisibility();
                DatasViewModel.Instance.ErrorMessage = AppRes.error_content_file;
            }
        }
    }

    /// <summary>
    /// Récupère la table
    /// </summary>
    public async void GetTable()
    {
        // The fixed pauses give the sensor time between frames. The flag is read only after the 3
        // s wait, so a reply that arrives later is not taken into account.
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(222));
        await Task.Delay(500);
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(164));
        await Task.Delay(3000);
        if (IsGetTableAsservissement)
        {
            await SolveTia.ExportReports.ControlPanelReport.Instance.CreateControlPanelReport();
            // Frame 210 is sent on both branches. Only the report depends on the flag.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(210));
        }
        else
        {
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(210));
        }
    }

    /// <summary>
    /// Récupération booléene de réception de table asservissement
    /// </summary>
    public bool IsGetTableAsservissement { get; set; }

    /// <summary>
    /// Ouvre le popup
    /// </summary>
    public void OpenPopup()
    {
        AsservissementTablePopup.Instance.Show(false);
    }

    /// <summary>
    /// Ferme le popup
    /// </summary>
    public void ClosePopup()
    {
        AsservissementTablePopup.Instance.Dismiss();
    }

    /// <summary>
    /// Envoi la table dans VallatraOp
    /// - Envoi la trame vers VallatraOp
    /// - Affiche le résultat de l'envoi
    /// - Mise à jour de l'état visuel du bouton d'envoi
    /// </summary>
    public async Task SendAsservissmentTableToSensor()
    {
        if(this.AsservissementTable.Length == NUMBER_LINE_CSV)
        {
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(222));
            await Task.Delay(TimeSpan.FromSeconds(1));
            // The table goes out one second after frame 222. The button stays disabled through the
            // wait and the result display, about 4.5 s, so it cannot start a second send in the
            // meantime.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(146, this.AsservissementTable));
            DatasViewModel.Instance.isEnableButtonSend = false;
            DatasViewModel.Instance.UpdateSendButtonVisibility();

            DatasViewModel.Instance.ErrorMessage = AppRes.sending_asservissment_table;
            // The result comes from the sensor's last response, read 2.5 s after the send. A reply
            // arriving after that is not considered.
            await Task.Delay(TimeSpan.FromSeconds(2.5));
            await ResultOfAsservissmentTableSender();
            await Task.Delay(2000);
            DatasViewModel.Instance.ErrorMessage = "";
            DatasViewModel.Instance.isEnableButtonSend = true;
            DatasViewModel.Instance.UpdateSendButtonVisibility();
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(210));
        }
    }

    /// <summary>
    /// Résultat de l'envoi de la table d'asservissement
    /// </summary>
    public async Task<bool> ResultOfAsservissmentTableSender()
    {
        // A missing response counts as a failure.
        if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
        {
            DatasViewModel.Instance.ErrorMessage = AppRes.asservissment_table_send;
            return await Task.FromResult(true);
        }
        else
        {
            DatasViewModel.Instance.ErrorMessage = AppRes.asservissment_table_send_error;
            return await Task.FromResult(false);
        }
    }
}
