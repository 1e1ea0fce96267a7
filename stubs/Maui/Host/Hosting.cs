// Stand-in for Microsoft.Maui.Hosting (MauiApp, MauiAppBuilder, fonts) as a MauiProgram.CreateMauiApp() uses it, headless.
using Microsoft.Maui.Controls;

namespace Microsoft.Maui.Hosting
{
    public interface IFontCollection
    {
        IFontCollection AddFont(string filename, string alias = null);
    }

    public sealed class MauiApp
    {
        internal MauiApp(Type appType, IReadOnlyDictionary<string, string> fonts) { AppType = appType; Fonts = fonts; }
        /// <summary>The Application type given to UseMauiApp; the host creates it on the main loop.</summary>
        public Type AppType { get; }
        /// <summary>Registered fonts: alias → file (fonts are not rendered headless).</summary>
        public IReadOnlyDictionary<string, string> Fonts { get; }
        public static MauiAppBuilder CreateBuilder(bool useDefaults = true) => new();
    }

    public sealed class MauiAppBuilder
    {
        Type appType;
        readonly Dictionary<string, string> fonts = new();
        internal MauiAppBuilder() { }

        public MauiAppBuilder UseMauiApp<TApp>() where TApp : Application { appType = typeof(TApp); return this; }

        public MauiAppBuilder ConfigureFonts(Action<IFontCollection> configureDelegate)
        {
            configureDelegate?.Invoke(new FontCollection(fonts));
            return this;
        }

        public MauiApp Build() => new(appType ?? throw new InvalidOperationException("UseMauiApp<TApp>() was not called."), fonts);

        sealed class FontCollection(Dictionary<string, string> fonts) : IFontCollection
        {
            public IFontCollection AddFont(string filename, string alias = null) { fonts[alias ?? Path.GetFileNameWithoutExtension(filename)] = filename; return this; }
        }
    }
}
