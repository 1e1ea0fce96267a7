/*
 * Exports the current spectrometry results to a spreadsheet. A template chosen by culture is
 * filled with sensor details, the emitter and energy values, each spectrum point, count and dose
 * rates, the integral sum and the Gaussian fit parameters. It is then saved to a rewound memory
 * stream for the save service, with values read from the SpectrometryViewModel and VallatraOpModel
 * singletons.
 */
using System.Globalization;
using System.Reflection;
using SolveTia.Extensions;
using SolveTia.Sensors.VallatraOp;
using SolveTia.ViewModels.CalibrationViewModels;
using Syncfusion.XlsIO;
using SolveTia.Services;

namespace SolveTia.ExportReports
{
	public class SpectrumReport
	{
		public static SpectrumReport Instance { get; } = new SpectrumReport();

		public async Task CreateSpectrumReport()
		{
			var stream = GetTemplate();
			var app = new ExcelEngine();
			var workbook = app.Excel.Workbooks.Open(stream);
			stream.Dispose();

			var sheet = workbook.Worksheets[0];
			CompleteSheet(sheet);

			var ms = new MemoryStream();
			workbook.SaveAs(ms);
			ms.Position = 0;

			await SaveStreamService.Instance.SaveSpectrumFile(ms);
		}

		private Stream GetTemplate()
		{
			// Only an exact match on fr-FR gives the French template; all other cultures use the
			// English one.
			if (System.Globalization.CultureInfo.CurrentCulture.ToString() == "fr-FR")
				return typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("SolveTia.ExportReports.SpectrumReportTemplates.TemplateFr.Spectrum_export_template_fr.xlsx");
			else
				return typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("SolveTia.ExportReports.SpectrumReportTemplates.TemplateEn.Spectrum_export_template_en.xlsx");
		}

		private void CompleteSheet(IWorksheet sheet)
		{
			SetInformationsSensor(sheet);
			SetSpectrumDatas(sheet);
			SetSpectrum(sheet);
			SetOtherInformations(sheet);
			SetIntegralsSum(sheet);
			SetGaussianInformations(sheet);
		}

		private static void SetInformationsSensor(IWorksheet sheet)
		{
			sheet["H2"].Text = "VallatraOp";
			// A serial number equal to the fixed value 0500-000000 is shown as a dash.
			sheet["H3"].Text = GlobalSession.Instance.Sensor.SerialNumber == "0500-000000" ? "-" : GlobalSession.Instance.Sensor.SerialNumber;
			sheet["H4"].Text = GlobalSession.Instance.Sensor.Firmware;
			// Date and time are taken in local time at the moment the report is built.
			sheet["H5"].Text = DateTime.UtcNow.ToLocalTime().ToString("dd/MM/yyyy");
			sheet["H6"].Text = DateTime.UtcNow.ToLocalTime().ToString("HH:mm:ss");
		}

		private void SetSpectrumDatas(IWorksheet sheet)
		{
			var emitter = SpectrometryViewModel.Instance.TheoricalValueEnergy;
			// Only the theoretical energies 662 and 1333 name an emitter, and any other value
			// writes a dash.
			switch (emitter)
			{
				case 662:
					sheet["L2"].Text = "137Cs"; break;
				case 1333:
					sheet["L2"].Text = "60Co"; break;
				default:
					sheet["L2"].Text = "-";
					break;
			}
			sheet["L3"].Text = SpectrometryViewModel.Instance.TheoricalValueEnergy.FormatToString();
			sheet["L4"].Text = SpectrometryViewModel.Instance.EnergyValue.FormatToString();
			sheet["L5"].Text = $"{SpectrometryViewModel.Instance.Error} %";
			// The calibration factor is rounded to four places and padded, e.g. 1.23456 gives
			// 1.2346, with the current culture's decimal separator.
			sheet["L6"].Text = Math.Round(VallatraOpModel.Instance.CalibrationFactorEnergy, 4).ToString("0.0000");
		}

		private void SetSpectrum(IWorksheet sheet)
		{
			// Spectrum points fill columns B and C from row 11, one row each, with energy shown to
			// two decimals.
			int i = 11;
			foreach (var e in SpectrometryViewModel.Instance.SpectrumDatas)
			{
				sheet[$"B{i}"].Text = e.Energie.ToString("0.00");
				sheet[$"C{i}"].Text = e.Coups.ToString();
				i++;
			}
		}

		private static void SetOtherInformations(IWorksheet sheet)
		{
			sheet["D3"].Text = SpectrometryViewModel.Instance.TotalOfCounts.ToString();
			// Rates are totals divided by the elapsed seconds, e.g. 6000 counts over 120 s writes
			// 50.
			sheet["D4"].Text = (SpectrometryViewModel.Instance.TotalOfCounts / SpectrometryViewModel.Instance.Timer.TotalSeconds).FormatToString();
			sheet["D5"].Text = (SpectrometryViewModel.Instance.TotalOfDoseRate / SpectrometryViewModel.Instance.Timer.TotalSeconds).FormatToString();
			sheet["D6"].Text = $"{SpectrometryViewModel.Instance.Timer.TotalSeconds}";
		}

		private static void SetIntegralsSum(IWorksheet sheet)
		{
			sheet["L9"].Text = $"{VallatraOpModel.Instance.TotalSumofIntegrals}";
		}

		private void SetGaussianInformations(IWorksheet sheet)
		{
			// Fit values are rounded to two places and written in invariant culture, so 12.3456
			// becomes 12.35 with a dot in every locale.
			sheet["O2"].Text = Math.Round(SpectrometryViewModel.Instance.σ, 2).ToString(CultureInfo.InvariantCulture);
			sheet["O3"].Text = Math.Round(SpectrometryViewModel.Instance.μ, 2).ToString(CultureInfo.InvariantCulture);
			sheet["O4"].Text = Math.Round(SpectrometryViewModel.Instance.A, 2).ToString(CultureInfo.InvariantCulture);
			sheet["O5"].Text = Math.Round(SpectrometryViewModel.Instance.Xmin, 2).ToString(CultureInfo.InvariantCulture);
			sheet["O6"].Text = Math.Round(SpectrometryViewModel.Instance.Xmax, 2).ToString(CultureInfo.InvariantCulture);
		}
	}
}
