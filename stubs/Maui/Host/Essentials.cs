// Stand-in for the Microsoft.Maui.Essentials calls the app makes (AppInfo, FileSystem, Clipboard, Email, Browser), headless.
using Microsoft.Maui.Controls.Headless;

namespace Microsoft.Maui.ApplicationModel
{
    public interface IAppInfo { string Name { get; } string PackageName { get; } string VersionString { get; } }

    public static class AppInfo
    {
        public static IAppInfo Current { get; } = new Info();
        sealed class Info : IAppInfo
        {
            static System.Reflection.Assembly app => Microsoft.Maui.Controls.Application.Current?.GetType().Assembly ?? System.Reflection.Assembly.GetEntryAssembly();
            public string Name => app?.GetName().Name ?? "App";
            public string PackageName => Name;
            public string VersionString => app?.GetName().Version?.ToString(3) ?? "1.0.0";
        }
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public interface IBrowser { Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode); }

    public static class Browser
    {
        public static IBrowser Default { get; } = new HeadlessBrowser();
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode = BrowserLaunchMode.SystemPreferred) => Default.OpenAsync(new Uri(uri), launchMode);
        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode = BrowserLaunchMode.SystemPreferred) => Default.OpenAsync(uri, launchMode);
        sealed class HeadlessBrowser : IBrowser
        {
            /// <summary>
            /// Unlike MAUI, this stub launches no browser and ignores the launch mode: it hands the
            /// address to the headless host and always reports success.
            /// </summary>
            public Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode) { HeadlessHost.OpenUri(uri.ToString()); return Task.FromResult(true); }
        }
    }

    public static class BrowserExtensions
    {
        public static Task<bool> OpenAsync(this IBrowser browser, string uri, BrowserLaunchMode launchMode) => browser.OpenAsync(new Uri(uri), launchMode);
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException() { }
        public FeatureNotSupportedException(string message) : base(message) { }
    }
}

namespace Microsoft.Maui.ApplicationModel.DataTransfer
{
    public static class Clipboard
    {
        static string text;
        public static bool HasText => !string.IsNullOrEmpty(text);
        /// <summary>
        /// MAUI writes to the system clipboard. This stub keeps the text only in a static field for
        /// this process, prints it, and raises no clipboard-changed event.
        /// </summary>
        public static Task SetTextAsync(string value) { text = value; HeadlessHost.Print("[clipboard] " + value); return Task.CompletedTask; }
        public static Task<string> GetTextAsync() => Task.FromResult(text);
    }
}

namespace Microsoft.Maui.ApplicationModel.Communication
{
    public class EmailAttachment
    {
        public EmailAttachment(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new();
        public List<EmailAttachment> Attachments { get; set; } = new();
    }

    public static class Email
    {
        /// <summary>
        /// MAUI opens the platform's mail composer. This stub only prints the recipients, subject,
        /// attachment paths and body, and always completes successfully.
        /// </summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            HeadlessHost.Print($"[email] to: {string.Join(", ", message.To)} subject: {message.Subject}" +
                string.Concat(message.Attachments.Select(a => " attachment: " + a.FullPath)) + (message.Body is null ? "" : " body: " + message.Body));
            return Task.CompletedTask;
        }
    }
}

namespace Microsoft.Maui.Storage
{
    public static class FileSystem
    {
        static string Dir(Environment.SpecialFolder root, string sub)
        {
            var d = Path.Combine(Environment.GetFolderPath(root, Environment.SpecialFolderOption.Create), Microsoft.Maui.ApplicationModel.AppInfo.Current.Name, sub);
            Directory.CreateDirectory(d);
            return d;
        }
        public static string AppDataDirectory => Dir(Environment.SpecialFolder.LocalApplicationData, "");
        public static string CacheDirectory => Dir(Environment.SpecialFolder.LocalApplicationData, "cache");
        /// <summary>Files shipped with the app: read from the app's output folder (Resources/Raw as MAUI packs them, or the folder itself).</summary>
        public static Task<Stream> OpenAppPackageFileAsync(string filename)
        {
            var baseDir = AppContext.BaseDirectory;
            foreach (var p in new[] { Path.Combine(baseDir, "Resources", "Raw", filename), Path.Combine(baseDir, filename) })
                if (File.Exists(p)) return Task.FromResult<Stream>(File.OpenRead(p));
            return Task.FromException<Stream>(new FileNotFoundException("App package file not found: " + filename, filename));
        }
    }
}
