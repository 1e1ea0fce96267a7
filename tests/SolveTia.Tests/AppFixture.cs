using System.Globalization;
using Microsoft.Maui.Controls.Headless;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolveTia.Tests;

/// <summary>
/// Starts the app once, as the headless platform head does, with its data in a temporary folder,
/// and runs host commands (show, tap, type, pick, answer, wait) against it.
/// </summary>
public static class AppFixture
{
    /// <summary>
    /// The process id keeps concurrent test runs in separate folders.
    /// </summary>
    private static readonly string _dataDir = Path.Combine(Path.GetTempPath(), "solvetia-tests-" + Environment.ProcessId);

    /// <summary>The app's data folder (XDG_DATA_HOME) and the save picker's folder.</summary>
    public static string DataDir => Directory.CreateDirectory(_dataDir).FullName;

    /// <summary>
    /// Lazy runs this once per process, on the first Run, so the environment and culture are in
    /// place before HeadlessHost.Start.
    /// </summary>
    private static readonly Lazy<bool> _started = new(() =>
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataDir);
        Environment.SetEnvironmentVariable("SOLVETIA_FILES_DIR", DataDir);
        // fr-FR gives the decimal comma the tests compare against, such as "0,3".
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("fr-FR");
        HeadlessHost.Start(MauiProgram.CreateMauiApp);
        return true;
    });

    /// <summary>Lets the app run until `show` prints the text (at most the given seconds); returns the last screen.</summary>
    public static string WaitFor(string text, double seconds = 15)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        string shown;
        while (!(shown = Run("show")).Contains(text) && DateTime.UtcNow < end) Run("wait 0.5");
        return shown;
    }

    /// <summary>Runs one host command and returns what it printed.</summary>
    public static string Run(string command)
    {
        _ = _started.Value;
        return HeadlessHost.Execute(command);
    }
}

public static class Tree
{
    /// <summary>The texts of the labels under an element, in tree order.</summary>
    public static List<string> Texts(Element root)
    {
        var texts = new List<string>();
        void Walk(Element e)
        {
            // Labels with null text are skipped.
            if (e is Label { Text: { } text }) texts.Add(text);
            foreach (var child in e.GetVisualChildren()) Walk(child);
        }
        Walk(root);
        return texts;
    }
}
