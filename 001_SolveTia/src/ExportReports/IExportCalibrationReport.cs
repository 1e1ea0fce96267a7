/*
 * Calibration report exporter; the IsPDF flag is passed by the caller, and the result reports
 * success.
 */
namespace SolveTia.ExportReports;

public interface IExportCalibrationReport
{
    void DisplayAlert(string message);

    Task<bool> CreateCalibrationReportExcelAndPdf(bool IsPDF);
}
