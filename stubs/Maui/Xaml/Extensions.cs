// Stand-in for Microsoft.Maui.Controls.Xaml.Extensions (runtime XAML loading) and XamlCompilationAttribute.
using System.Collections.Concurrent;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Maui.Controls.Xaml
{
    [Flags]
    public enum XamlCompilationOptions { Skip = 1 << 0, Compile = 1 << 1 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) => XamlCompilationOptions = xamlCompilationOptions;
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    public static class Extensions
    {
        /// <summary>Builds the XAML whose x:Class is <paramref name="callingType"/> onto <paramref name="view"/>.</summary>
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var doc = XamlResources.ForClass(callingType);
            // When no embedded XAML has this x:Class, the stub reports it and returns the view
            // unbuilt. MAUI's XAML loader throws a XamlParseException instead.
            if (doc == null) { XamlBuilder.Report(callingType.FullName, "no embedded XAML with this x:Class"); return view; }
            XamlBuilder.LoadRoot(view, doc, callingType.FullName);
            return view;
        }
    }

    /// <summary>Index of the XAML embedded in an assembly: x:Class → document; resource path → document.</summary>
    internal static class XamlResources
    {
        static readonly ConcurrentDictionary<Assembly, Dictionary<string, (string Res, XDocument Doc)>> byClass = new();
        const string X = "http://schemas.microsoft.com/winfx/2009/xaml";

        public static XDocument ForClass(Type t)
        {
            var index = byClass.GetOrAdd(t.Assembly, Index);
            return index.TryGetValue(t.FullName, out var e) ? e.Doc : null;
        }

        /// <summary>A XAML resource of the assembly whose name ends with the given relative path (ResourceDictionary Source).</summary>
        public static XDocument ForPath(Assembly asm, string path)
        {
            var want = path.Replace('\\', '/').TrimStart('/');
            foreach (var name in asm.GetManifestResourceNames())
            {
                var n = name.Replace('\\', '/');
                if (n.EndsWith(want, StringComparison.OrdinalIgnoreCase) || n.Replace('/', '.').EndsWith(want.Replace('/', '.'), StringComparison.OrdinalIgnoreCase))
                    return Read(asm, name);
            }
            return null;
        }

        static Dictionary<string, (string, XDocument)> Index(Assembly asm)
        {
            var d = new Dictionary<string, (string, XDocument)>();
            string[] names;
            try { names = asm.GetManifestResourceNames(); } catch { return d; }
            foreach (var name in names.Where(n => n.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)).OrderBy(n => n, StringComparer.Ordinal))
            {
                var doc = Read(asm, name);
                var cls = (string)doc?.Root.Attribute(XName.Get("Class", X));
                if (cls != null && !d.ContainsKey(cls.Trim())) d[cls.Trim()] = (name, doc);
            }
            return d;
        }

        static XDocument Read(Assembly asm, string name)
        {
            try
            {
                using var s = asm.GetManifestResourceStream(name);
                return s == null ? null : XDocument.Load(s, LoadOptions.SetLineInfo);
            }
            catch (XmlException e) { XamlBuilder.Report(name, "XML error: " + e.Message); return null; }
        }
    }
}
