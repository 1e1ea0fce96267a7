/*
 * Exports the selected measures to a spreadsheet. A template chosen by culture is opened, header
 * cells are filled from the session's sensor, and one formatted row is written per measure. The
 * workbook is then saved into a rewound memory stream for the save service, and CompleteSheet
 * fixes the order of the header and row steps.
 */
using System.Reflection;
using Syncfusion.XlsIO;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Extensions;
using SolveTia.Utils.Extensions;
using SolveTia.Services;

namespace SolveTia.ExportReports
{
	internal class MeasuresReport
	{
		public static MeasuresReport Instance { get; } = new MeasuresReport();

		public async Task CreateMeasureExport(System.Collections.ObjectModel.ObservableCollection<Measure> SelectedMeasure)
		{
			var stream = GetTemplate();
			var app = new ExcelEngine();
			var workbook = app.Excel.Workbooks.Open(stream);
			stream.Dispose();

			var sheet = workbook.Worksheets[0];
			CompleteSheet(sheet, SelectedMeasure);

			var ms = new MemoryStream();
			workbook.SaveAs(ms);
			ms.Position = 0;

			await SaveStreamService.Instance.SaveMeasuresFile(ms);
		}
		public Stream GetTemplate()
		{
			// Only the exact culture name fr-FR selects the French template; fr-CA, fr-BE and
			// every other culture get the English one.
			if (System.Globalization.CultureInfo.CurrentCulture.ToString() == "fr-FR")
				return typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("SolveTia.ExportReports.MeasuresReportTemplates.TemplateFr.Export_measure_template_fr.xlsx");
			else
				return typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("SolveTia.ExportReports.MeasuresReportTemplates.TemplateEn.Export_measure_template_en.xlsx");
		}
		private void CompleteSheet(IWorksheet sheet, System.Collections.ObjectModel.ObservableCollection<Measure> SelectedMeasure)
		{
			SetSensorType(sheet);
			SetSerialNumber(sheet);
			SetVersion(sheet);
			SetMacAdress(sheet);
			SetMeasures(sheet, SelectedMeasure);
		}

		private void SetSensorType(IWorksheet sheet)
		{
			// C3 is written only for a recognised sensor kind; otherwise the cell keeps whatever
			// the template holds.
			if (Utils.Helpers.SensorsChecker.IsVallatraOp())
				sheet["C3"].Text = "VallatraOp";
			else if (Utils.Helpers.SensorsChecker.IsVallatraBoxOld() || Utils.Helpers.SensorsChecker.IsVallatraBox())
				sheet["C3"].Text = "VallatraBox";
			else if (Utils.Helpers.SensorsChecker.IsVallatraStick())
				sheet["C3"].Text = "VallatraStick";

		}
		private void SetSerialNumber(IWorksheet sheet)
		{
			// When GlobalOldSensor is set, it supplies this cell and the next two; otherwise the
			// current Sensor does, with Firmware and MacAddress taking the place of SensorVersion
			// and MacAdress.
			sheet["C4"].Text = GlobalSession.Instance.GlobalOldSensor != null ? GlobalSession.Instance.GlobalOldSensor.SerialNumber : GlobalSession.Instance.Sensor.SerialNumber;
		}
		private void SetVersion(IWorksheet sheet)
		{
			sheet["C5"].Text = GlobalSession.Instance.GlobalOldSensor != null ? GlobalSession.Instance.GlobalOldSensor.SensorVersion : GlobalSession.Instance.Sensor.Firmware;
		}
		private void SetMacAdress(IWorksheet sheet)
		{
			sheet["C6"].Text = GlobalSession.Instance.GlobalOldSensor != null ? GlobalSession.Instance.GlobalOldSensor.MacAdress : GlobalSession.Instance.Sensor.MacAddress;
		}
		private void SetMeasures(IWorksheet sheet, System.Collections.ObjectModel.ObservableCollection<Measure> SelectedMeasure)
		{
			// Runs once per measure and writes nothing for an empty collection.
			for (int i = 0; i <= SelectedMeasure.Count() - 1; i++)
			{
				// Data rows start under the template header at row 13, so the third measure (i =
				// 2) lands on row 15.
				var index = 13 + i;
				sheet[$"A{index}"].Text = SelectedMeasure[i].Date;
				sheet[$"B{index}"].Text = SelectedMeasure[i].StartTime;
				sheet[$"C{index}"].Text = SelectedMeasure[i].AverageCountRate.FormatToString();
				sheet[$"D{index}"].Text = SelectedMeasure[i].ConfidenceIntervalAverageCountRate.FormatToString();
				// The theoretical dose rate is interpolated as is, while the measured rates go
				// through FormatToString.
				sheet[$"E{index}"].Text = $"{SelectedMeasure[i].TheoricalDoseRate}";
				sheet[$"F{index}"].Text = SelectedMeasure[i].AverageDoseRate.FormatToString();
				sheet[$"G{index}"].Text = SelectedMeasure[i].ConfidenceIntervalAverageDoseRate.FormatToString();
				// Error gets a percent sign and Duration an s suffix, while the cumulative dose is
				// formatted by SetCumulativeDoseUnity.
				sheet[$"H{index}"].Text = $"{SelectedMeasure[i].Error} %";
				sheet[$"I{index}"].Text = $"{SelectedMeasure[i].Duration} s";
				sheet[$"J{index}"].Text = SelectedMeasure[i].CumulativeDose.SetCumulativeDoseUnity();
				sheet[$"K{index}"].Text = SelectedMeasure[i].IntervalCumulativeDose.FormatToString();

				// Column L is set by comparing the state's name, and any other state leaves the
				// cell untouched.
				if (SelectedMeasure[i].CurrentState.ToString() == "COMPLIANT")
					sheet[$"L{index}"].Text = SolveTia.Resources.Strings.AppRes.yes;
				else if (SelectedMeasure[i].CurrentState.ToString() == "NOT_COMPLIANT")
					sheet[$"L{index}"].Text = SolveTia.Resources.Strings.AppRes.no;
				else if (SelectedMeasure[i].CurrentState.ToString() == "UNDEFINED")
					sheet[$"L{index}"].Text = SolveTia.Resources.Strings.AppRes.not_define;

				// Each written row gets height 25, centred text and a thin outline across A to L.
				sheet[$"A{index}:L{index}"].RowHeight = 25;
				sheet[$"A{index}:L{index}"].CellStyle.HorizontalAlignment = ExcelHAlign.HAlignCenter;
				sheet[$"A{index}:L{index}"].CellStyle.VerticalAlignment = ExcelVAlign.VAlignCenter;
				sheet[$"A{index}:L{index}"].Borders[ExcelBordersIndex.EdgeTop].LineStyle = ExcelLineStyle.Thin;
				sheet[$"A{index}:L{index}"].Borders[ExcelBordersIndex.EdgeBottom].LineStyle = ExcelLineStyle.Thin;
				sheet[$"A{index}:L{index}"].Borders[ExcelBordersIndex.EdgeLeft].LineStyle = ExcelLineStyle.Thin;
				sheet[$"A{index}:L{index}"].Borders[ExcelBordersIndex.EdgeRight].LineStyle = ExcelLineStyle.Thin;
			}
		}
	}
}
