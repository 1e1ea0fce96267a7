// Stand-in for MAUI's runtime XAML inflater: builds an x:Class XAML tree onto its root object by reflection.
using System.Collections;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls.Xaml
{
    /// <summary>
    /// Problems that MAUI's loader raises as a XamlParseException, such as an unknown element,
    /// type, property or resource, are instead written once to standard error in this stub; the
    /// element or value is then skipped and loading goes on.
    /// </summary>
    internal sealed class XamlBuilder
    {
        const string X = XamlTypes.X;
        const string Mc = "http://schemas.openxmlformats.org/markup-compatibility/2006";
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        const BindingFlags Stat = BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy;
        static readonly object Skip = new();
        static readonly HashSet<string> reported = new();

        readonly object root;        // the x:Class instance: events and x:Name fields
        readonly string file;
        readonly INameScope scope;
        readonly bool inTemplate;
        readonly List<object> stack; // objects being built, outermost first (resource lookup)
        Type setterTarget;           // the type Setter.Property names are resolved on

        XamlBuilder(object root, string file, INameScope scope, bool inTemplate, List<object> stack, Type setterTarget)
        { this.root = root; this.file = file; this.scope = scope; this.inTemplate = inTemplate; this.stack = stack; this.setterTarget = setterTarget; }

        /// <summary>Reports a problem once on stderr (the XAML keeps loading).</summary>
        public static void Report(string where, string message)
        {
            var line = $"[xaml] {where}: {message}";
            lock (reported) if (!reported.Add(line)) return;
            Console.Error.WriteLine(line);
        }

        void Report(XObject at, string message)
        {
            var li = (IXmlLineInfo)at;
            Report(li.HasLineInfo() ? $"{file}({li.LineNumber})" : file, message);
        }

        public static void LoadRoot(object view, XDocument doc, string file)
        {
            XamlTypes.LoadReferences(view.GetType().Assembly);
            INameScope ns = null;
            if (view is BindableObject bo)
            {
                ns = NameScope.GetNameScope(bo);
                if (ns == null) { ns = new NameScope(); NameScope.SetNameScope(bo, ns); }
            }
            new XamlBuilder(view, file, ns ?? new NameScope(), false, new List<object>(), null).Init(view, doc.Root);
        }

        // ---------- elements ----------

        bool Ignorable(XName n)
        {
            var ns = n.NamespaceName;
            if (ns.Length == 0) return false;
            return ns == Mc || ns.StartsWith("http://schemas.microsoft.com/dotnet/2021/maui/design") || ns == "http://xamarin.com/schemas/2014/forms/design" || ns.StartsWith("http://schemas.microsoft.com/expression/blend");
        }

        static bool IsPropertyElement(XElement e) => e.Name.LocalName.Contains('.');

        object Build(XElement e)
        {
            if (Ignorable(e.Name)) return Skip;
            var ns = e.Name.NamespaceName;
            if ((ns == X || ns == XamlTypes.X2006) && e.Name.LocalName == "Null") return null;
            var type = XamlTypes.Resolve(ns, e.Name.LocalName);
            if (type == null) { Report(e, $"unknown element {e.Name.LocalName} ({ns}): skipped"); return Skip; }
            if (typeof(DataTemplate).IsAssignableFrom(type)) return Template(e, type);
            // A bare value element: <x:String>text</x:String>, <Color>#fff</Color>, <x:Double>3</x:Double>.
            if (!e.HasElements && !e.Attributes().Any(a => !a.IsNamespaceDeclaration && a.Name.Namespace != X) &&
                (type.IsPrimitive || type == typeof(string) || type.IsValueType || type == typeof(Color)) && ContentProperty(type) == null)
            {
                try { return XamlConvert.FromString(e.Value, type, e); }
                catch (Exception ex) { Report(e, $"{type.Name} \"{e.Value}\": {ex.Message}"); return Skip; }
            }
            object obj;
            try
            {
                var args = e.Elements(XName.Get("Arguments", X)).SelectMany(a => a.Elements()).Select(Build).Where(o => o != Skip).ToArray();
                if (type == typeof(Style))
                {   // Style(Type): the target type comes from the TargetType attribute.
                    var tt = (string)e.Attribute("TargetType");
                    obj = new Style(tt == null ? typeof(BindableObject) : (Type)XamlConvert.FromString(tt, typeof(Type), e));
                }
                else obj = args.Length == 0 ? Activator.CreateInstance(type, nonPublic: true) : Activator.CreateInstance(type, args);
            }
            catch (Exception ex)
            {
                Report(e, $"cannot create {type.FullName}: {(ex is TargetInvocationException t ? t.InnerException : ex)}");
                return Skip;
            }
            Init(obj, e);
            return obj;
        }

        DataTemplate Template(XElement e, Type type)
        {
            var content = e.Elements().FirstOrDefault(c => !IsPropertyElement(c) && !Ignorable(c.Name));
            var captured = stack.ToList();
            var rootObj = root; var f = file; var st = setterTarget;
            Func<object> load = () =>
            {
                if (content == null) return null;
                var ts = new NameScope();
                var b = new XamlBuilder(rootObj, f, ts, true, captured.ToList(), st);
                var o = b.Build(content);
                if (o == Skip) return null;
                if (o is BindableObject bo && NameScope.GetNameScope(bo) == null) NameScope.SetNameScope(bo, ts);
                return o;
            };
            try { return type == typeof(DataTemplate) ? new DataTemplate(load) : (DataTemplate)Activator.CreateInstance(type, load); }
            catch (Exception ex) { Report(e, $"cannot create {type.Name}: {ex.Message}"); return new DataTemplate(load); }
        }

        void Init(object obj, XElement e)
        {
            stack.Add(obj);
            try
            {
                var saved = setterTarget;
                var type = obj.GetType();
                RegisterName(obj, e);
                // Resources first: the attributes and children may refer to them.
                foreach (var pe in e.Elements().Where(c => IsPropertyElement(c) && c.Name.LocalName.EndsWith(".Resources")))
                    PropertyElement(obj, pe);
                if (obj is Style style) setterTarget = style.TargetType;
                if (obj is ResourceDictionary rd && e.Attribute("Source") is XAttribute src) MergeSource(rd, src);
                foreach (var a in e.Attributes())
                {
                    // Every attribute in the x: namespace is dropped here, so x:FactoryMethod and
                    // x:TypeArguments, which MAUI honours, have no effect in this stub; of the x:
                    // attributes, only x:Name and x:Key are read elsewhere.
                    if (a.IsNamespaceDeclaration || a.Name.Namespace == X || Ignorable(a.Name)) continue;
                    if (obj is Style && a.Name.LocalName == "TargetType" || obj is ResourceDictionary && a.Name.LocalName == "Source") continue;
                    Attribute(obj, e, a);
                }
                var content = new List<(object, XElement)>();
                foreach (var node in e.Nodes())
                {
                    if (node is XElement c)
                    {
                        if (Ignorable(c.Name) || c.Name == XName.Get("Arguments", X)) continue;
                        if (IsPropertyElement(c)) { if (!c.Name.LocalName.EndsWith(".Resources")) PropertyElement(obj, c); continue; }
                        var v = Build(c);
                        if (v != Skip) content.Add((v, c));
                    }
                    else if (node is XText t && !string.IsNullOrWhiteSpace(t.Value)) content.Add((t.Value.Trim(), e));
                }
                if (content.Count > 0)
                {
                    var cp = ContentProperty(type);
                    if (cp != null) Assign(obj, e, cp, content);
                    else AddItems(obj, e, obj, content);
                }
                setterTarget = saved;
            }
            finally { stack.RemoveAt(stack.Count - 1); }
        }

        void RegisterName(object obj, XElement e)
        {
            var name = (string)e.Attribute(XName.Get("Name", X));
            if (name == null) return;
            if (obj is VisualState || obj is VisualStateGroup)
            {   // x:Name on a state or group is its Name, never a field.
                obj.GetType().GetProperty("Name")?.SetValue(obj, name);
                return;
            }
            try { scope.RegisterName(name, obj); } catch (Exception ex) { Report(e, $"x:Name {name}: {ex.Message}"); }
            if (obj is Element el && el.StyleId == null) el.StyleId = name;
            if (inTemplate) return;
            for (var t = root.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Inst | BindingFlags.DeclaredOnly);
                if (f == null) continue;
                if (f.FieldType.IsInstanceOfType(obj)) f.SetValue(root, obj);
                else Report(e, $"x:Name {name}: field of type {f.FieldType.Name} cannot hold {obj.GetType().Name}");
                return;
            }
        }

        void MergeSource(ResourceDictionary rd, XAttribute src)
        {
            var doc = XamlResources.ForPath(root.GetType().Assembly, src.Value);
            if (doc == null) { Report(src, $"ResourceDictionary Source {src.Value} not found"); return; }
            var b = new XamlBuilder(root, src.Value, scope, inTemplate, stack.ToList(), setterTarget);
            b.stack.Add(rd);
            foreach (var c in doc.Root.Elements())
            {
                if (IsPropertyElement(c) || b.Ignorable(c.Name)) continue;
                var v = b.Build(c);
                if (v != Skip) b.AddItems(rd, c, rd, new List<(object, XElement)> { (v, c) });
            }
        }

        // MAUI's content properties of the non-visual elements, in case the class lacks the attribute.
        static readonly Dictionary<string, string> KnownContent = new() {
            ["Style"] = "Setters", ["VisualState"] = "Setters", ["VisualStateGroup"] = "States", ["FormattedString"] = "Spans",
            ["GradientBrush"] = "GradientStops", ["Span"] = "Text" };

        static string ContentProperty(Type t)
        {
            for (var b = t; b != null; b = b.BaseType)
                if (b.GetCustomAttribute<ContentPropertyAttribute>(false) is ContentPropertyAttribute a) return a.Name;
            for (var b = t; b != null; b = b.BaseType)
                if (b.Namespace == "Microsoft.Maui.Controls" && KnownContent.TryGetValue(b.Name, out var n)) return n;
            return null;
        }

        // ---------- members ----------

        /// <summary>What an attribute or property element names: a bindable property, CLR property, event or attached property.</summary>
        sealed class Member
        {
            public string Name; public BindableProperty Bp; public PropertyInfo Clr; public EventInfo Event; public MethodInfo AttachedSetter, AttachedGetter;
            public Type Type => Bp?.ReturnType ?? Clr?.PropertyType ?? AttachedSetter?.GetParameters()[1].ParameterType;
        }

        static BindableProperty FindBp(Type owner, string name)
        {
            for (var t = owner; t != null; t = t.BaseType)
                if (t.GetField(name + "Property", BindingFlags.Static | BindingFlags.Public | BindingFlags.DeclaredOnly)?.GetValue(null) is BindableProperty bp) return bp;
            return null;
        }

        static MethodInfo StaticMethod(Type owner, string name, int args) =>
            owner.GetMethods(Stat).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);

        Member Find(Type type, string name, Type attachedOwner)
        {
            if (attachedOwner != null && !attachedOwner.IsAssignableFrom(type))
            {
                var m = new Member { Name = name, Bp = FindBp(attachedOwner, name) };
                m.AttachedSetter = StaticMethod(attachedOwner, "Set" + name, 2);
                m.AttachedGetter = StaticMethod(attachedOwner, "Get" + name, 1);
                return m.Bp != null || m.AttachedSetter != null || m.AttachedGetter != null ? m : null;
            }
            var ev = type.GetEvent(name, Inst);
            if (ev != null) return new Member { Name = name, Event = ev };
            var bp = FindBp(type, name);
            var clr = type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.Name == name && p.GetIndexParameters().Length == 0)
                          .OrderBy(p => p.DeclaringType == type ? 0 : 1).FirstOrDefault();
            if (bp != null || clr != null) return new Member { Name = name, Bp = bp, Clr = clr };
            // Lenient: the bare AlignSelf=/Basis=/Order=/Grow= the app writes on FlexLayout children.
            if (attachedOwner == null && FindBp(typeof(FlexLayout), name) is BindableProperty fbp && type != typeof(FlexLayout))
                return new Member { Name = name, Bp = fbp };
            return null;
        }

        void Attribute(object obj, XElement e, XAttribute a)
        {
            var local = a.Name.LocalName;
            var dot = local.LastIndexOf('.');
            if (dot > 0)
            {
                var ownerName = local[..dot];
                var owner = a.Name.Namespace == XNamespace.None ? XamlTypes.Resolve(e.GetDefaultNamespace().NamespaceName, ownerName) : XamlTypes.Resolve(a.Name.NamespaceName, ownerName);
                if (owner == null) { Report(a, $"unknown attached owner {ownerName}: {local} skipped"); return; }
                var m = Find(obj.GetType(), local[(dot + 1)..], owner);
                if (m == null) { Report(a, $"unknown attached property {local}: skipped"); return; }
                SetValue(obj, e, m, Value(a.Value, m.Type, e, a), a);
                return;
            }
            SetMember(obj, e, local, a.Value, a);
        }

        void SetMember(object obj, XElement e, string name, string text, XObject at)
        {
            if (obj is Setter setter && (name == "Property" || name == "Value"))
            {
                if (name == "Property") setter.Property = SetterProperty(text, e, at);
                else { var v = Value(text, setter.Property?.ReturnType, e, at); if (v != Skip) setter.Value = v; }
                return;
            }
            var m = Find(obj.GetType(), name, null);
            if (m == null) { Report(at, $"{obj.GetType().Name} has no property or event {name}: skipped"); return; }
            if (m.Event != null) { WireEvent(obj, m.Event, text, at); return; }
            SetValue(obj, e, m, Value(text, m.Type, e, at), at);
        }

        BindableProperty SetterProperty(string name, XElement e, XObject at)
        {
            name = name.Trim();
            BindableProperty bp = null;
            var dot = name.LastIndexOf('.');
            if (dot > 0) { var owner = XamlTypes.ResolveQualified(name[..dot], e); if (owner != null) bp = FindBp(owner, name[(dot + 1)..]); }
            else if (setterTarget != null) bp = FindBp(setterTarget, name);
            if (bp == null) Report(at, $"Setter.Property {name} not found on {setterTarget?.Name ?? "(no target type)"}");
            return bp;
        }

        void WireEvent(object obj, EventInfo ev, string handler, XObject at)
        {
            handler = handler.Trim();
            MethodInfo method = null;
            for (var t = root.GetType(); t != null && method == null; t = t.BaseType)
                method = t.GetMethods(Inst | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == handler);
            if (method == null) { Report(at, $"event {ev.Name}: no method {handler} on {root.GetType().Name}"); return; }
            try
            {
                var invoke = ev.EventHandlerType.GetMethod("Invoke");
                var ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
                var mps = method.GetParameters();
                if (mps.Length > ps.Length) throw new ArgumentException("handler has too many parameters");
                var args = mps.Select((p, i) => (Expression)Expression.Convert(ps[i], p.ParameterType));
                Expression call = Expression.Call(Expression.Constant(root), method, args);
                if (invoke.ReturnType == typeof(void) && method.ReturnType != typeof(void)) call = Expression.Block(typeof(void), call);
                var del = Expression.Lambda(ev.EventHandlerType, call, ps).Compile();
                ev.GetAddMethod(true).Invoke(obj, new object[] { del });
            }
            catch (Exception ex) { Report(at, $"event {ev.Name} → {handler}: {ex.Message}"); }
        }

        /// <summary>Evaluates an attribute text: markup extension or literal converted to <paramref name="target"/>.</summary>
        object Value(string text, Type target, XElement e, XObject at)
        {
            try
            {
                if (text.StartsWith("{}")) return XamlConvert.FromString(text[2..], target, e);
                if (!Markup.IsMarkup(text)) return XamlConvert.FromString(text, target, e);
                var v = Extension(Markup.Parse(text), target, e, at);
                if (v == Skip || v is BindingBase) return v;
                return XamlConvert.FromObject(v, target, e);
            }
            catch (Exception ex)
            {
                Report(at, $"value \"{text}\" for {target?.Name}: {(ex is TargetInvocationException t ? t.InnerException?.Message : ex.Message)}");
                return Skip;
            }
        }

        object Extension(Markup m, Type target, XElement e, XObject at)
        {
            object Nested(string s, Type t) => s == null ? null : Markup.IsMarkup(s) ? Extension(Markup.Parse(s), t, e, at) : s;
            switch (m.Name)
            {
                case "Binding":
                    {
                        // Only Path, Mode, Converter, ConverterParameter, StringFormat and Source
                        // are read from the Binding extension. Other named settings, such as
                        // FallbackValue or TargetNullValue, are dropped without a report, unlike
                        // in MAUI's Binding extension, which applies them.
                        var b = new Binding { Path = m.Get("Path", 0) ?? "." };
                        if (m.Get("Mode") is string mode) b.Mode = Enum.Parse<BindingMode>(mode, true);
                        if (m.Get("Converter") is string conv) b.Converter = Nested(conv, typeof(IValueConverter)) as IValueConverter;
                        if (m.Get("ConverterParameter") is string cp) b.ConverterParameter = Nested(cp, null);
                        if (m.Get("StringFormat") is string sf) b.StringFormat = sf.StartsWith("{}") ? sf[2..] : sf;
                        if (m.Get("Source") is string source) b.Source = Nested(source, null);
                        return b;
                    }
                // DynamicResource is resolved once, just like StaticResource, so the value does
                // not follow later changes to that resource, and a missing key is reported and
                // skipped. In MAUI a DynamicResource keeps a live reference and tolerates a key
                // that is not yet defined.
                case "StaticResource": case "DynamicResource":
                    {
                        var key = m.Get("Key", 0);
                        if (TryResource(key, out var r)) return r;
                        Report(at, $"resource {key} not found");
                        return Skip;
                    }
                case "x:Null": case "Null": return null;
                case "x:Type": case "Type":
                    return XamlTypes.ResolveQualified(m.Get("TypeName", 0), e) ?? throw new FormatException("type not found: " + m.Get("TypeName", 0));
                case "x:Static": case "Static": return Static(m.Get("Member", 0), e);
                case "x:Reference": case "Reference": return scope.FindByName(m.Get("Name", 0));
                case "OnPlatform":
                    {
                        // The platform is fixed here: only the WinUI entry, else Default, is used
                        // and every other platform entry is ignored. MAUI's OnPlatform instead
                        // picks the entry for the platform it runs on.
                        var v = m.Get("WinUI") ?? m.Get("Default");
                        return v == null ? Skip : Nested(v, target);
                    }
                default:
                    // Lenient {prefix:Type key} / {prefix:Type key;} = {x:Static prefix:Type.key}.
                    if (m.Positional.Count == 1 && m.Named.Count == 0)
                        return Static(m.Name + "." + m.Positional[0].TrimEnd(';').Trim(), e);
                    // Custom markup extension classes are never instantiated in this stub, unlike
                    // in MAUI, so any other extension ends in this error, which Value reports
                    // before skipping the value.
                    throw new FormatException("unsupported markup extension " + m.Name);
            }
        }

        static object Static(string member, XElement e)
        {
            member = member.Trim();
            var dot = member.LastIndexOf('.');
            if (dot < 0) throw new FormatException("x:Static needs Type.Member: " + member);
            var type = XamlTypes.ResolveQualified(member[..dot], e) ?? throw new FormatException("type not found: " + member[..dot]);
            var name = member[(dot + 1)..];
            const BindingFlags f = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            if (type.GetProperty(name, f) is PropertyInfo p) return p.GetValue(null);
            if (type.GetField(name, f) is FieldInfo fi) return fi.GetValue(null);
            throw new MissingMemberException(type.FullName, name);
        }

        bool TryResource(string key, out object value)
        {
            for (int i = stack.Count - 1; i >= 0; i--)
                if (Resources(stack[i]) is ResourceDictionary rd && rd.TryGetValue(key, out value)) return true;
            if (Resources(root) is ResourceDictionary rr && rr.TryGetValue(key, out value)) return true;
            if (Application.Current?.Resources is ResourceDictionary ar && ar.TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }

        static object Resources(object o)
        {
            if (o is ResourceDictionary d) return d;
            var p = o?.GetType().GetProperty("Resources", BindingFlags.Instance | BindingFlags.Public);
            try { return p?.GetValue(o); } catch { return null; }
        }

        void SetValue(object obj, XElement e, Member m, object value, XObject at)
        {
            if (value == Skip) return;
            try
            {
                if (value is BindingBase binding)
                {
                    if (m.Bp != null && obj is BindableObject bo) bo.SetBinding(m.Bp, binding);
                    else Report(at, $"{m.Name} is not bindable: binding skipped");
                    return;
                }
                if (m.Bp != null && obj is BindableObject b) b.SetValue(m.Bp, XamlConvert.FromObject(value, m.Bp.ReturnType, e));
                else if (m.AttachedSetter != null) m.AttachedSetter.Invoke(null, new[] { obj, XamlConvert.FromObject(value, m.Type, e) });
                else if (m.Clr != null && m.Clr.CanWrite) m.Clr.SetValue(m.Clr.GetMethod?.IsStatic == true ? null : obj, XamlConvert.FromObject(value, m.Clr.PropertyType, e));
                else Report(at, $"{m.Name} is read-only: skipped");
            }
            catch (Exception ex) { Report(at, $"{m.Name} = {value}: {(ex is TargetInvocationException t ? t.InnerException : ex).Message}"); }
        }

        object GetValue(object obj, Member m)
        {
            if (m.Bp != null && obj is BindableObject b) return b.GetValue(m.Bp);
            if (m.AttachedGetter != null) return m.AttachedGetter.Invoke(null, new[] { obj });
            return m.Clr != null && m.Clr.CanRead ? m.Clr.GetValue(m.Clr.GetMethod.IsStatic ? null : obj) : null;
        }

        // ---------- property elements, content, collections ----------

        void PropertyElement(object obj, XElement pe)
        {
            var local = pe.Name.LocalName;
            var dot = local.LastIndexOf('.');
            var ownerType = XamlTypes.Resolve(pe.Name.NamespaceName, local[..dot]);
            var name = local[(dot + 1)..];
            var saved = setterTarget;
            // <VisualStateManager.VisualStateGroups>, and leniently <AnyType.VisualStateGroups> (the app writes SfTextInputLayout.VisualStateGroups).
            if (name == "VisualStateGroups") { setterTarget = obj.GetType(); if (ownerType != null && FindBp(ownerType, name) == null) ownerType = typeof(VisualStateManager); }
            try
            {
                if (obj is Setter s && name == "Value")
                {
                    var child = pe.Elements().Select(Build).FirstOrDefault(v => v != Skip);
                    s.Value = XamlConvert.FromObject(child, s.Property?.ReturnType, pe);
                    return;
                }
                if (ownerType == null) { Report(pe, $"unknown type in property element {local}: skipped"); return; }
                var values = new List<(object, XElement)>();
                foreach (var node in pe.Nodes())
                {
                    if (node is XElement c) { var v = Build(c); if (v != Skip) values.Add((v, c)); }
                    else if (node is XText t && !string.IsNullOrWhiteSpace(t.Value)) values.Add((t.Value.Trim(), pe));
                    // Each resource is in the dictionary before the next is read (a style may refer to a converter above it).
                    if (name == "Resources" && values.Count > 0) { Assign(obj, pe, name, values, ownerType); values.Clear(); }
                }
                if (name != "Resources" || values.Count > 0) Assign(obj, pe, name, values, ownerType);
            }
            finally { setterTarget = saved; }
        }

        /// <summary>Sets a single value on the property, or adds the values to the collection it holds.</summary>
        void Assign(object obj, XElement e, string name, List<(object Value, XElement Src)> values, Type ownerType = null)
        {
            var m = Find(obj.GetType(), name, ownerType != null && !ownerType.IsInstanceOfType(obj) ? ownerType : null);
            if (m == null || m.Event != null) { Report(e, $"{obj.GetType().Name} has no property {name}: skipped"); return; }
            var pt = m.Type ?? typeof(object);
            if (values.Count == 1 && (values[0].Value == null || pt.IsInstanceOfType(values[0].Value) || !IsCollection(pt)))
            {
                var v = values[0].Value is string str && values[0].Src == e ? Value(str, pt, e, e) : values[0].Value;
                SetValue(obj, e, m, v, values[0].Src);
                return;
            }
            var coll = GetValue(obj, m);
            if (coll == null)
            {
                try
                {
                    coll = Activator.CreateInstance(pt.IsInterface || pt.IsAbstract ? typeof(List<>).MakeGenericType(ElementType(pt) ?? typeof(object)) : pt);
                    SetValue(obj, e, m, coll, e);
                }
                catch (Exception ex) { Report(e, $"{name}: no collection to add to ({ex.Message})"); return; }
            }
            AddItems(obj, e, coll, values);
        }

        static bool IsCollection(Type t) => t != typeof(string) && (typeof(IEnumerable).IsAssignableFrom(t)) && t != typeof(object);

        static Type ElementType(Type t) =>
            (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>) ? t : t.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)))
            ?.GetGenericArguments()[0];

        void AddItems(object owner, XElement e, object coll, List<(object Value, XElement Src)> values)
        {
            foreach (var (value, src) in values)
            {
                try
                {
                    if (coll is IDictionary<string, object> dict)
                    {
                        var key = (string)src.Attribute(XName.Get("Key", X)) ?? (value is Style st ? st.TargetType?.FullName : null);
                        if (key == null) { Report(src, "resource without x:Key: skipped"); continue; }
                        dict[key] = value;
                        continue;
                    }
                    var add = coll.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                        .Where(x => x.Name == "Add" && x.GetParameters().Length == 1)
                        .OrderBy(x => value != null && x.GetParameters()[0].ParameterType.IsInstanceOfType(value) ? 0 : 1).FirstOrDefault();
                    if (add == null)
                    {
                        if (coll is IList list) { list.Add(value); continue; }
                        Report(src, $"{owner.GetType().Name} takes no content: {value?.GetType().Name} skipped");
                        continue;
                    }
                    var pt = add.GetParameters()[0].ParameterType;
                    add.Invoke(coll, new[] { value is string s && src == e ? XamlConvert.FromString(s, pt, e) : XamlConvert.FromObject(value, pt, e) });
                }
                catch (Exception ex) { Report(src, $"cannot add {value?.GetType().Name}: {(ex is TargetInvocationException t ? t.InnerException : ex).Message}"); }
            }
        }
    }
}
