/*
 * Builds a calibration report as an Excel worksheet and saves it as either an xlsx workbook or a
 * PDF made from that workbook. CreateCalibrationReportExcelAndPdf runs the steps in a fixed order:
 * styles, the header with logo and sensor labels, values for the current sensor, the measurement
 * table, the conclusion, the comment box, the operator line and the footer image. A running row
 * number returned by SetListMeasurements is passed by ref through the later steps, so each block
 * lands below the previous one. The sensor type and measurements are read from the shared
 * GlobalSession and DatasViewModel singletons, and Save then asks the user for a target file.
 */
using Microsoft.Maui.Graphics.Platform;
using Microsoft.UI.Xaml.Controls;
using Microsoft.Win32.SafeHandles;
using SolveTia.Appli;
using SolveTia.Components.Dialogs;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxOld;
using SolveTia.Sensors.Stick;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;
using System.Diagnostics;
using Windows.Storage;
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.XlsIO;
using Syncfusion.XlsIORenderer;
using Color = Syncfusion.Drawing.Color;
using PdfColor = Syncfusion.Pdf.Graphics.PdfColor;
using PointF = Microsoft.Maui.Graphics.PointF;

namespace SolveTia.Services;

public static class ExportCalibrationReportService
{

    /// <summary>
    /// Shows an error dialog on the first app window. The WinUI ContentDialog needs the native
    /// window's XamlRoot, and if it can't be shown the exception is only written to the debug
    /// output.
    /// </summary>
    public static async void DisplayAlert(string s)
    {
        try
        {
            var window = Microsoft.Maui.Controls.Application.Current?.Windows.FirstOrDefault()?.Handler?.PlatformView as Microsoft.UI.Xaml.Window;
            await new ContentDialog { Title = "Erreur", Content = s, CloseButtonText = "Terminer", XamlRoot = window?.Content?.XamlRoot }.ShowAsync();
        }
        catch (Exception e)
        {
            Debug.WriteLine(e);
        }
    }
    

    /// <summary>
    /// Returns true once the document has been rendered into memory. Save runs as async void and is
    /// not awaited, so the file picker and the write finish later, and their errors are reported by
    /// Save, not by this return value. Any failure before that opens an error popup with the stack
    /// trace and returns false.
    /// </summary>
    public static async Task<bool> CreateCalibrationReportExcelAndPdf(bool isPdf)
    {
        try
        {
            //Instantiates the ExcelEngine
            using var excelEngine = new ExcelEngine();
            excelEngine.Excel.DefaultVersion = ExcelVersion.Excel2016;

            //A new workbook is created.[Equivalent to creating a new workbook in MS Excel]
            IWorkbook workbook = excelEngine.Excel.Workbooks.Create(new string[] { "Calibration" });

            //The first worksheet object in the worksheets collection is accessed.
            IWorksheet worksheet = workbook.Worksheets[0];

            // The styles are set first, so the later steps can override fonts, heights and
            // alignment for single cells.
            UpdateStyles(worksheet);
            await  CreateHeaderDocument(worksheet);
            // Only the two known sensor singletons fill in the values in column C. Any other
            // sensor leaves those cells empty.
            if (GlobalSession.Instance.GlobalOldSensor.Equals(VallatraBoxOldModel.Instance))
            {
                SetVallatraBox(worksheet);
            }else if (GlobalSession.Instance.GlobalOldSensor.Equals(StickModel.Instance))
            {
                SetStick(worksheet);
            }

            // The returned value is the first row after the measurement table, and the later
            // blocks are laid out from it.
            int  count = SetListMeasurements(worksheet);

            SetConclusion(worksheet, ref count);
            SetComments(worksheet, ref count);
            SetOperator(worksheet, ref count);

            await AddFooter(worksheet, count);
            
            var  stream = new MemoryStream();

            //Save the workbook to disk in xlsx format
            if (isPdf)
            {
                XlsIORenderer renderer = new XlsIORenderer();
                var pdfDocument = renderer.ConvertToPDF(workbook);
                pdfDocument.Save(stream);
            }
            else
            {
                workbook.SaveAs(stream);
            }
            
            // The stream is still open here, and Save reads it with ToArray after the picker
            // closes.
            Save(stream, isPdf);
            return true;
        }
        catch (Exception e)
        {
            AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.error , e.StackTrace);
            return false;
        }
        
    }

    /// <summary>
    /// Only rows 1 to 59 get the Arial 11 font and only columns A to E get a width, so a longer
    /// report goes past the styled area.
    /// </summary>
    public static void UpdateStyles(IWorksheet worksheet)
    {
        worksheet.Range["A1:H59"].CellStyle.Font.FontName = "Arial";
        worksheet.Range["A1:H59"].CellStyle.Font.Size = 11;
    
        worksheet.Range["A1:A59"].ColumnWidth = 3;
        worksheet.Range["B1:B59"].ColumnWidth = 18;
        worksheet.Range["C1:C59"].ColumnWidth = 18;
        worksheet.Range["D1:D59"].ColumnWidth = 18;
        worksheet.Range["E1:E59"].ColumnWidth = 18;
    }


    /// <summary>
    /// Draws the frame for the sensor info box (rows 13 to 16) and the one-row frame for the table
    /// title (row 18). SetTitleListMeasurements later merges and fills that title row.
    /// </summary>
    private static async Task CreateHeaderDocument(IWorksheet worksheet)
    {
        await AddLogo(worksheet);
        
        //  set adress info
        worksheet.Range["A7"].Text = "1 Rue de l'Exemple";
        worksheet.Range["A8"].Text = "00000 Exempleville";
        worksheet.Range["A10"].Text = AppRes.phone + "33 (0) 100 000 000";
        worksheet.Range["A11"].Text = AppRes.mail + "service@company.example";

        // Draw Borders
        worksheet.Range["A13:E13"].Borders[ExcelBordersIndex.EdgeTop].LineStyle = ExcelLineStyle.Thin;
        worksheet.Range["A13:A16"].Borders[ExcelBordersIndex.EdgeLeft].LineStyle = ExcelLineStyle.Thin;
        worksheet.Range["E13:E16"].Borders[ExcelBordersIndex.EdgeRight].LineStyle = ExcelLineStyle.Thin;
        worksheet.Range["A16:E16"].Borders[ExcelBordersIndex.EdgeBottom].LineStyle = ExcelLineStyle.Thin;

        worksheet.Range["A18:E18"].Borders[ExcelBordersIndex.EdgeTop].LineStyle = ExcelLineStyle.Thin;
        worksheet.Range["A18:E18"].Borders[ExcelBordersIndex.EdgeBottom].LineStyle = ExcelLineStyle.Thin;
        worksheet.Range["A18"].Borders[ExcelBordersIndex.EdgeLeft].LineStyle = ExcelLineStyle.Thin;
        worksheet.Range["E18"].Borders[ExcelBordersIndex.EdgeRight].LineStyle = ExcelLineStyle.Thin;

        //set info sensor
        AddInfoSensor(worksheet);
        AddBarCode(worksheet);
    }

    private static Task AddLogo(IWorksheet worksheet)
    {
        // The logo is an embedded resource. If the name doesn't match, the stream is null and
        // AddPicture gets null.
        Stream imageStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SolveTia.Resources.Images.Images_report.melsarix_logo.png");
        var shape = worksheet.Pictures.AddPicture(1, 1, imageStream);
        shape.Width = 200;
        shape.Height = 80;
        return Task.CompletedTask;
    }

    private static void AddBarCode(IWorksheet worksheet)
    {
    }

    /// <summary>
    /// Writes only the labels in merged A:B cells. SetVallatraBox and SetStick write the matching
    /// values in column C, and the MAC address row appears only for the VallatraBox sensor.
    /// </summary>
    private static void AddInfoSensor(IWorksheet worksheet)
    {
        worksheet.Range["A13:B13"].Merge();
        worksheet.Range["A13"].Text = AppRes.sensor_type + " :";

        worksheet.Range["A14:B14"].Merge();
        worksheet.Range["A14"].Text = AppRes.serial_number + " :";

        if (GlobalSession.Instance.GlobalOldSensor.Equals(VallatraBoxOldModel.Instance))
        {
            worksheet.Range["A15:B15"].Merge();
            worksheet.Range["A15"].Text = AppRes.adress_mac + " :";
        }
        // Set Style for info section left side 
        worksheet.Range["A13:A15"].CellStyle.Font.Bold = true;
        worksheet.Range["A13:A15"].CellStyle.WrapText = true;
    }

    private static void SetVallatraBox(IWorksheet worksheet)
    {
        worksheet.Range["C13"].Text = "VallatraBox";
        worksheet.Range["C14"].Text = GlobalSession.Instance.GlobalOldSensor.SerialNumber;
        worksheet.Range["C15"].Text = GlobalSession.Instance.GlobalOldSensor.MacAdress;
    }
    
    private static void SetStick(IWorksheet worksheet)
    {
        worksheet.Range["C13"].Text = "VallatraStick";
        worksheet.Range["C14"].Text = GlobalSession.Instance.GlobalOldSensor.SerialNumber;
    }

    private static void SetTitleListMeasurements(IWorksheet worksheet)
    {
        // Set Style for "liste des mesures"

        worksheet.Range["A17:A59"].RowHeight = 30;
        worksheet.Range["A18:E18"].Merge();
        worksheet.Range["A18:E18"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
        worksheet.Range["A18:E18"].CellStyle.VerticalAlignment = ExcelVAlign.VAlignCenter;

        // Set area "mesures header"
        worksheet.Range["A19:E19"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
        worksheet.Range["A19:E19"].CellStyle.VerticalAlignment = ExcelVAlign.VAlignCenter;

        worksheet.Range["A19:E19"].Borders[ExcelBordersIndex.EdgeLeft].LineStyle = ExcelLineStyle.Thin;
        worksheet.Range["A19:E19"].Borders[ExcelBordersIndex.EdgeRight].LineStyle = ExcelLineStyle.Thin;
        worksheet.Range["A19:E19"].Borders[ExcelBordersIndex.EdgeBottom].LineStyle = ExcelLineStyle.Thin;

        worksheet.Range[$"A18"].Text = AppRes.list_of_measure + "";
        worksheet.Range["B19"].Text = AppRes.debit_dose_theorique + "";
        worksheet.Range["B19"].CellStyle.Font.Bold = true;
        worksheet.Range["B19"].WrapText = true;
        worksheet.Range["C19"].Text = AppRes.debit_de_dose_mesure + "";
        worksheet.Range["C19"].CellStyle.Font.Bold = true;
        worksheet.Range["C19"].WrapText = true;
        worksheet.Range["D19"].Text = AppRes.error + "";
        worksheet.Range["D19"].CellStyle.Font.Bold = true;
        worksheet.Range["D19"].WrapText = true;
        worksheet.Range["E19"].Text = AppRes.conformity + "";
        worksheet.Range["E19"].CellStyle.Font.Bold = true;
        worksheet.Range["E19"].WrapText = true;
    }

    /// <summary>
    /// Writes one numbered row per selected measure, starting at row 20 just below the header row
    /// 19. With 3 selected measures, rows 20 to 22 are filled and 23 is returned. If none are
    /// selected, 20 is returned.
    /// </summary>
    private static int SetListMeasurements(IWorksheet worksheet)
    {
        SetTitleListMeasurements(worksheet);

        int count = 20;
        int i = 1;
        foreach (Measure item in DatasViewModel.Instance.ListOfMeasures.Where((Measure w) => w.Selected))
        {
            worksheet.Range[$"A{count}:E{count}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
            worksheet.Range[$"A{count}:E{count}"].CellStyle.VerticalAlignment = ExcelVAlign.VAlignCenter;

            // Var border
            worksheet.Range[$"A{count}:E{count}"].Borders[ExcelBordersIndex.EdgeTop].LineStyle = ExcelLineStyle.Thin;
            worksheet.Range[$"A{count}:E{count}"].Borders[ExcelBordersIndex.EdgeRight].LineStyle = ExcelLineStyle.Thin;
            worksheet.Range[$"A{count}:E{count}"].Borders[ExcelBordersIndex.EdgeLeft].LineStyle = ExcelLineStyle.Thin;
            worksheet.Range[$"A{count}:E{count}"].Borders[ExcelBordersIndex.EdgeBottom].LineStyle = ExcelLineStyle.Thin;

            // Var text
            worksheet.Range[$"A{count}"].Text = i + "";
            worksheet.Range[$"B{count}"].Text = $"{item.TheoricalDoseRate} μSv/h";
            worksheet.Range[$"C{count}"].Text = $"{item.AverageDoseRate} µSv/h";
            worksheet.Range[$"D{count}"].Text = $"{item.Error}%";
            // Compliant rows show yes in teal on a light teal fill. Every other state shows no in
            // white on grey.
            worksheet.Range[$"E{count}"].Text = (item.CurrentState.Equals(MEASURE_STATE.COMPLIANT)) ? AppRes.yes : AppRes.no;
            // styles
            worksheet.Range[$"E{count}"].CellStyle.Font.RGBColor = (item.CurrentState.Equals(MEASURE_STATE.COMPLIANT)) ? Color.FromArgb(19, 183, 187) : Color.White;
            worksheet.Range[$"E{count}"].CellStyle.Font.Bold = true;
            worksheet.Range[$"E{count}"].CellStyle.Color = (item.CurrentState.Equals(MEASURE_STATE.COMPLIANT)) ? Color.FromArgb(177, 230, 232) : Color.FromArgb(112, 112, 112);

            count++;
            i++;
            // The check is against the last entry of the whole list, not of the selected ones. The
            // row below the table gets borders only when that entry is itself selected.
            if (item.Equals(DatasViewModel.Instance.ListOfMeasures.Last()))
            {
                worksheet.Range[$"A{count}:E{count}"].Borders[ExcelBordersIndex.EdgeTop].LineStyle = ExcelLineStyle.Thin;
                worksheet.Range[$"A{count}:E{count}"].Borders[ExcelBordersIndex.EdgeRight].LineStyle = ExcelLineStyle.Thin;
                worksheet.Range[$"A{count}:E{count}"].Borders[ExcelBordersIndex.EdgeLeft].LineStyle = ExcelLineStyle.Thin;
                worksheet.Range[$"A{count}:E{count}"].Borders[ExcelBordersIndex.EdgeBottom].LineStyle = ExcelLineStyle.Thin;
            }
        
        }

        return count;
    }

    /// <summary>
    /// The report counts as valid when no selected measure is not compliant or undefined. An empty
    /// selection is therefore valid. With count 23, the conclusion goes in merged B24:E24 and count
    /// ends at 25.
    /// </summary>
    private static void SetConclusion(IWorksheet worksheet , ref int count)
    {
        bool isValid =  DatasViewModel.Instance.ListOfMeasures.Where(x => (x.CurrentState == MEASURE_STATE.NOT_COMPLIANT || x.CurrentState == MEASURE_STATE.UNDEFINED) && x.Selected).Count() == 0;

        count++;
        worksheet.Range[$"B{count}:E{count}"].Merge();
        worksheet.Range[$"B{count}"].Text = (isValid ?  AppRes.conclusion_valid : AppRes.conclusion_no_valid) + "";
        worksheet.Range[$"B{count}:E{count}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
        worksheet.Range[$"B{count}:E{count}"].CellStyle.VerticalAlignment = ExcelVAlign.VAlignCenter;

        count++;
    }

    /// <summary>
    /// Leaves row count as a 10-high spacer and merges the two rows below it into the comment box.
    /// With count 25, that is A26:E27. The ref count isn't advanced here, so SetOperator makes up
    /// for it by adding 5.
    /// </summary>
    private static void SetComments(IWorksheet worksheet, ref int count)
    {
        worksheet.Range[$"A{count}:A{count}"].RowHeight = 10;
        int c1 = count + 1;
        int c2 = count + 2;

        worksheet.Range[$"A{c1}:E{c2}"].Merge();
        worksheet.Range[$"A{c1}:E{c2}"].CellStyle.VerticalAlignment = ExcelVAlign.VAlignTop;
        worksheet.Range[$"A{c1}:E{c2}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignLeft;

        worksheet.Range[$"A{c1}:E{c2}"].Borders[ExcelBordersIndex.EdgeTop].LineStyle = ExcelLineStyle.Thin;
        worksheet.Range[$"A{c1}:E{c2}"].Borders[ExcelBordersIndex.EdgeRight].LineStyle = ExcelLineStyle.Thin;
        worksheet.Range[$"A{c1}:E{c2}"].Borders[ExcelBordersIndex.EdgeLeft].LineStyle = ExcelLineStyle.Thin;
        worksheet.Range[$"A{c1}:E{c2}"].Borders[ExcelBordersIndex.EdgeBottom].LineStyle = ExcelLineStyle.Thin;


        var comment = DatasViewModel.Instance.Comments;
        var commentText = $"{AppRes.comments} : {DatasViewModel.Instance.Comments}";
        // Comments over 60 characters are split after 61 characters by a line break. A comment of
        // exactly 61 characters gives an empty second part.
        if (comment?.Length > 60)
        {
            commentText = $"{AppRes.comments} : {comment.Substring(0, 61)} \n {comment.Substring(61)}";
        }

        worksheet.Range[$"A{c1}"].Text = commentText;
    }

    /// <summary>
    /// With count 25, the operator line goes in row 30, leaving the comment box and a gap above it.
    /// </summary>
    private static void SetOperator(IWorksheet worksheet, ref int count)
    {
        count += 5;
        // Only the exact culture fr-FR uses the day as written. Other cultures get an
        // English-style ordinal, such as 03rd, before the month name and year.
        if (System.Globalization.CultureInfo.CurrentCulture.ToString() == "fr-FR")
        {
            worksheet.Range[$"B{count}"].Text = AppRes.tests_done_by + AppSettings.Select().OperatorName + AppRes.le + " " + DateTime.Now.ToString("dd MMMM yyyy");
        }
        else
        {
            var number = DateTime.Now.ToString("dd") + GetOrdinalSuffix(DateTime.Now.ToString("dd"));
            var month = DateTime.Now.ToString("MMMM yyyy");
            worksheet.Range[$"B{count}"].Text = AppRes.tests_done_by + AppSettings.Select().OperatorName + AppRes.le + " " + number + " " + month;
        }
        worksheet.Range[$"B{count}"].CellStyle.Font.Italic = true;
        worksheet.Range[$"B{count}:E{count}"].Merge();
        worksheet.Range[$"B{count}:E{count}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignRight;
        worksheet.Range[$"B{count}:E{count}"].CellStyle.VerticalAlignment = ExcelVAlign.VAlignCenter;

    }


    /// <summary>
    /// The column is 1 and the row is the operator row, but setting Top to 910 then places the
    /// image at a fixed vertical offset rather than below that row.
    /// </summary>
    private static async Task AddFooter(IWorksheet worksheet, int count)
    {
        Stream imageStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SolveTia.Resources.Images.Images_report.melsarix_footer.png");
        var shape = worksheet.Pictures.AddPicture(count, 1, imageStream);
        shape.Top = 910;
        shape.Width = 540;
        shape.Height = 60;
    }

    private static async void Save(MemoryStream stream, bool IsPDF)
    {
        try
        {
            var extension = IsPDF ? "pdf" : "xlsx";
            // The suggested name is CalibrationReport, and the second argument works out to ".pdf"
            // or ".xlsx". The user's saved folder is the starting location.
            StorageFile file = await ShowDialogFolderClass.SelectNewSCVFile($"CalibrationReport", Path.GetExtension($"CalibrationReport.{extension}"),AppSettings.Select().FolderPath);

            // A null file means the picker was cancelled, and nothing is written.
            if(file == null) return;
            
            await FileIO.WriteBytesAsync(file, stream.ToArray());
            
        }
        catch (Exception e)
        {
            DisplayAlert($"  {AppRes.error} {e.StackTrace}");
        }
    }
    
    
    
    /// <summary>
    /// Expects the two-digit day from the "dd" format. 11, 12 and 13 are checked before their last
    /// digit, so 11 gives th while 21 gives st and 02 gives nd.
    /// </summary>
    private static String GetOrdinalSuffix(String number) {
        if (number.EndsWith("11")) {
            return "th";
        }
        else if (number.EndsWith("12")) {
            return "th";
        }
        else if (number.EndsWith("13")) {
            return "th";
        }
        else if (number.EndsWith("1")) {
            return "st";
        }
        else if (number.EndsWith("2")) {
            return "nd";
        }
        else if (number.EndsWith("3")) {
            return "rd";
        }
        else {
            return "th";
        }
    }
    
}
