/*
 * Wraps diagnostic text in an in-memory stream and passes it to the save service as a network
 * diagnostic file.
 */
using SolveTia.Sensors.VallatraOp;
using Syncfusion.XlsIO;
using SolveTia.Services;

namespace SolveTia.ExportReports
{
	public class DiagnosticReport
	{
		public static DiagnosticReport Instance { get; } = new DiagnosticReport();

		public void ExportTxt(string txt)
		{
			var stream = new MemoryStream();
			var writer = new StreamWriter(stream);
			writer.Write(txt);
			writer.Flush();
			stream.Position = 0;
			SaveStreamService.Instance.SaveNetworkDiagnosticFile(stream);
		}

	}
}
