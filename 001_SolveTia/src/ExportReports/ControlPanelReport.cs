/*
 * Builds a spreadsheet from an embedded template, writes the sensor model's AsservissmentTable
 * values into it and hands the saved workbook to the save service.
 */
using System.Reflection;
using SolveTia.Sensors.VallatraOp;
using Syncfusion.XlsIO;
using SolveTia.Services;

namespace SolveTia.ExportReports
{
	public class ControlPanelReport
	{
		public static ControlPanelReport Instance { get; } = new ControlPanelReport();

		public async Task CreateControlPanelReport()
		{
			var stream = GetTemplate();
			var app = new ExcelEngine();
			var workbook = app.Excel.Workbooks.Open(stream);
			stream.Dispose();

			var sheet = workbook.Worksheets[0];
			CompleteSheet(sheet);

			var ms = new MemoryStream();
			workbook.SaveAs(ms);
			// Rewinds so the save service reads the workbook from its first byte.
			ms.Position = 0;

			await SaveStreamService.Instance.SaveControlPanelFile(ms);
		}
		private Stream GetTemplate()
		{
			return typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("SolveTia.ExportReports.ControlPanelReportTemplates.control_panel.xlsx");
		}

		private void CompleteSheet(IWorksheet sheet)
		{
			int j = 1;
			// Values go down column A from row 1 in the current culture, so 1.5 reads 1,5 under
			// fr-FR.
			foreach (float e in VallatraOpModel.Instance.AsservissmentTable)
			{
				sheet[$"A{j}"].Text = e.ToString(System.Globalization.CultureInfo.CurrentCulture); j++;
			}
		}
	}
}
