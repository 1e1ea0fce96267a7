/*
 * Wraps log text in an in-memory stream, rewound to its start, and passes it to the save service
 * as a text file.
 */
using SolveTia.Services;

namespace SolveTia.ExportReports
{
	public class LogsReport
	{
		public static LogsReport Instance { get; } = new LogsReport();

		public void ExportTxt(string txt)
		{
			var stream = new MemoryStream();
			var writer = new StreamWriter(stream);
			writer.Write(txt);
			writer.Flush();
			stream.Position = 0;
			SaveStreamService.Instance.SaveLogsTxtFile(stream);
		}

	}
}
