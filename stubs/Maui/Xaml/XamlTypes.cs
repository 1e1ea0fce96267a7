// Stand-in for MAUI's XAML type resolution (xmlns → CLR namespace, assembly= ignored) over the loaded assemblies.
using System.Reflection;
using System.Xml.Linq;

namespace Microsoft.Maui.Controls.Xaml
{
    internal static class XamlTypes
    {
        public const string X = "http://schemas.microsoft.com/winfx/2009/xaml";
        public const string X2006 = "http://schemas.microsoft.com/winfx/2006/xaml";
        public const string Maui = "http://schemas.microsoft.com/dotnet/2021/maui";
        const string Syncfusion = "http://schemas.syncfusion.com/maui";
        const string Toolkit = "http://schemas.microsoft.com/dotnet/2022/maui/toolkit";

        static readonly string[] MauiNamespaces = {
            "Microsoft.Maui.Controls", "Microsoft.Maui.Controls.Shapes", "Microsoft.Maui.Graphics", "Microsoft.Maui",
            "Microsoft.Maui.Layouts", "Microsoft.Maui.Controls.Compatibility" };
        /// <summary>
        /// Only these x: type names resolve in this stub. Other names that MAUI accepts, such as
        /// x:DateTime, give null here, and the element is reported as unknown.
        /// </summary>
        static readonly Dictionary<string, string> XTypes = new() {
            ["String"] = "System.String", ["Double"] = "System.Double", ["Int32"] = "System.Int32", ["Boolean"] = "System.Boolean",
            ["Object"] = "System.Object", ["Single"] = "System.Single", ["Int64"] = "System.Int64", ["Char"] = "System.Char",
            ["Byte"] = "System.Byte", ["Decimal"] = "System.Decimal", ["TimeSpan"] = "System.TimeSpan", ["Uri"] = "System.Uri" };

        static readonly object gate = new();
        static Dictionary<string, Type> byFullName;
        static Dictionary<string, List<Type>> bySimpleName;
        static int indexedAssemblies = -1;
        static readonly HashSet<string> loadedRefs = new();

        /// <summary>Makes sure the references of <paramref name="asm"/> (recursively) are loaded so their types can be found.</summary>
        public static void LoadReferences(Assembly asm)
        {
            lock (gate)
            {
                var todo = new Stack<Assembly>(); todo.Push(asm);
                while (todo.Count > 0)
                {
                    var a = todo.Pop();
                    if (!loadedRefs.Add(a.FullName)) continue;
                    foreach (var r in a.GetReferencedAssemblies())
                    {
                        if (loadedRefs.Contains(r.FullName)) continue;
                        try { todo.Push(Assembly.Load(r)); } catch { loadedRefs.Add(r.FullName); }
                    }
                }
            }
        }

        static void EnsureIndex(bool refresh)
        {
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            if (byFullName != null && (!refresh || asms.Length == indexedAssemblies)) return;
            var full = new Dictionary<string, Type>();
            var simple = new Dictionary<string, List<Type>>();
            foreach (var a in asms)
            {
                if (a.IsDynamic) continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                    XamlBuilder.Report(a.GetName().Name, "some types cannot load: " + e.LoaderExceptions.FirstOrDefault()?.Message);
                }
                catch { continue; }
                foreach (var t in types)
                {
                    if (t.FullName == null || t.IsNested) continue;
                    full.TryAdd(t.FullName, t);
                    if (!simple.TryGetValue(t.Name, out var l)) simple[t.Name] = l = new List<Type>();
                    l.Add(t);
                }
            }
            byFullName = full; bySimpleName = simple; indexedAssemblies = asms.Length;
        }

        public static Type FindFullName(string fullName)
        {
            lock (gate)
            {
                EnsureIndex(false);
                if (byFullName.TryGetValue(fullName, out var t)) return t;
                EnsureIndex(true);
                return byFullName.TryGetValue(fullName, out t) ? t : null;
            }
        }

        static Type FindInNamespacePrefix(string prefix, string name)
        {
            lock (gate)
            {
                for (int pass = 0; pass < 2; pass++)
                {
                    EnsureIndex(pass == 1);
                    if (bySimpleName.TryGetValue(name, out var l))
                    {
                        var t = l.FirstOrDefault(x => x.IsPublic && x.Namespace != null && (x.Namespace == prefix || x.Namespace.StartsWith(prefix + ".")));
                        if (t != null) return t;
                    }
                }
                return null;
            }
        }

        /// <summary>The CLR namespace of a clr-namespace:/using: xmlns (assembly= ignored), else null.</summary>
        public static string ClrNamespace(string xmlns)
        {
            if (xmlns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                var s = xmlns.Substring("clr-namespace:".Length);
                var semi = s.IndexOf(';');
                return (semi >= 0 ? s[..semi] : s).Trim();
            }
            return xmlns.StartsWith("using:", StringComparison.Ordinal) ? xmlns.Substring(6).Trim() : null;
        }

        static bool probed;

        /// <summary>Resolves an element type; on a miss, loads once the assemblies beside the app (ones no code references yet) and retries.</summary>
        public static Type Resolve(string xmlns, string name)
        {
            var t = ResolveLoaded(xmlns, name);
            if (t != null || probed) return t;
            probed = true;
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name), StringComparer.OrdinalIgnoreCase);
            try
            {
                foreach (var f in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                    if (!loaded.Contains(Path.GetFileNameWithoutExtension(f)))
                        try { Assembly.LoadFrom(f); } catch { }
            }
            catch { }
            return ResolveLoaded(xmlns, name);
        }

        static Type ResolveLoaded(string xmlns, string name)
        {
            if (xmlns == X || xmlns == X2006)
            {
                if (XTypes.TryGetValue(name, out var x)) return Type.GetType(x);
                return null;
            }
            // MAUI maps an xmlns URI to CLR namespaces through XmlnsDefinition attributes. This
            // stub instead tries the MAUI URI against the fixed namespace list, and the two
            // library URIs by namespace prefix, taking the first public type with that name.
            if (xmlns == Maui || string.IsNullOrEmpty(xmlns))
            {
                foreach (var ns in MauiNamespaces)
                    if (FindFullName(ns + "." + name) is Type t) return t;
                return null;
            }
            if (xmlns == Syncfusion) return FindInNamespacePrefix("Syncfusion.Maui", name);
            if (xmlns.StartsWith(Toolkit, StringComparison.Ordinal)) return FindInNamespacePrefix("CommunityToolkit.Maui", name);
            var clr = ClrNamespace(xmlns);
            return clr == null ? null : FindFullName(clr + "." + name);
        }

        /// <summary>Resolves "prefix:Name" (or "Name" in the default namespace) in the scope of an element.</summary>
        public static Type ResolveQualified(string qname, XElement scope)
        {
            qname = qname.Trim();
            var colon = qname.IndexOf(':');
            var ns = colon < 0 ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(qname[..colon]);
            if (ns == null) return null;
            return Resolve(ns.NamespaceName, colon < 0 ? qname : qname[(colon + 1)..]);
        }
    }
}
