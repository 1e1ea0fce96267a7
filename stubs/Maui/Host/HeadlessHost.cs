// Stand-in for the MAUI platform head (renderer and input): runs the app on the headless main loop, driven by commands on stdin.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui.Controls.Headless;

public static class HeadlessHost
{
    static readonly object gate = new();
    static MainLoop loop;
    static TextWriter output = Console.Out;
    static readonly List<Element> popups = new();
    static readonly List<Prompt> prompts = new();
    static Dictionary<object, string> names = new(ReferenceEqualityComparer.Instance);

    sealed class Prompt
    {
        public string Text;
        public string[] Answers;          // null: any text
        public Func<string, bool> Resolve; // false: not an answer to this prompt
        public Action Dismiss;             // at the end of input
    }

    /// <summary>Writes a line of host output (stdout, or the text returned by <see cref="Execute"/>).</summary>
    public static void Print(string line) { lock (gate) output.WriteLine(line); }

    /// <summary>The platform head's Main: starts the app, runs the commands read from stdin, exits 0 at `quit` or end of input.</summary>
    public static int Run(Func<MauiApp> createApp)
    {
        Start(createApp, Console.Out);
        string line;
        while ((line = Console.In.ReadLine()) != null && Step(line)) { }
        Finish();
        Console.Out.Flush();
        Environment.Exit(0); // as closing the window does: threads the app left running (ports, timers) end too
        return 0;
    }

    /// <summary>For tests: starts the app on the main loop; then <see cref="Execute"/> runs commands and returns what they printed.</summary>
    public static void Start(Func<MauiApp> createApp) => Start(createApp, new StringWriter());

    public static string Execute(string commandLine)
    {
        if (!Step(commandLine)) Finish();
        lock (gate)
        {
            if (output is not StringWriter sw) return "";
            var text = sw.ToString();
            sw.GetStringBuilder().Clear();
            return text;
        }
    }

    static void Start(Func<MauiApp> createApp, TextWriter writer)
    {
        lock (gate) { output = writer; popups.Clear(); prompts.Clear(); }
        loop = MainLoop.Get();
        loop.OnError = e => Print(ErrorText(e));
        OnLoop(() => Launch(createApp()));
        loop.Settle(TimeSpan.FromMilliseconds(30), TimeSpan.FromMilliseconds(500));
    }

    static void Launch(MauiApp mauiApp)
    {
        // Unlike MAUI, which resolves the Application through dependency injection, the app type
        // is built with Activator.CreateInstance, so it needs a parameterless constructor.
        // CreateWindow also gets null for every parameter, where MAUI passes an activation state.
        var app = (Application)Activator.CreateInstance(mauiApp.AppType);
        if (Application.Current != app) Application.Current = app;
        if (app.MainPage == null)
        {
            var create = app.GetType().GetMethod("CreateWindow", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var window = create?.Invoke(app, new object[create.GetParameters().Length]);
            if (window?.GetType().GetProperty("Page")?.GetValue(window) is Page p) app.MainPage = p;
        }
        // OnStart is called here through reflection, once, after the main page is set. Appearing
        // and Disappearing are sent by this host only when MainPage is replaced.
        app.GetType().GetMethod("OnStart", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(app, null);
        Page shown = null;
        void Appear() { if (shown == app.MainPage) return; shown?.SendDisappearing(); shown = app.MainPage; shown?.SendAppearing(); }
        app.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(Application.MainPage)) Appear(); };
        Appear();
    }

    static void Finish()
    {
        for (int round = 0; round < 10; round++) // answers left open: cancel / null, as closing the dialogs would
        {
            loop.Settle(TimeSpan.FromMilliseconds(50), TimeSpan.FromSeconds(1));
            Prompt[] pending;
            lock (gate) { pending = prompts.ToArray(); prompts.Clear(); }
            if (pending.Length == 0) break;
            OnLoop(() => { foreach (var p in pending) p.Dismiss(); });
        }
    }

    /// <summary>Runs one command line; false at `quit`.</summary>
    static bool Step(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith('#')) return true;
        var sp = line.IndexOf(' ');
        var verb = sp < 0 ? line : line[..sp];
        var rest = sp < 0 ? "" : line[(sp + 1)..].Trim();
        switch (verb)
        {
            case "quit": return false;
            case "wait":
                if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var s)) { Print("usage: wait <seconds>"); return true; }
                Thread.Sleep(TimeSpan.FromSeconds(s));
                Settle();
                return true;
            case "show": OnLoop(Show); break;
            case "tap": OnLoop(() => Tap(Unquote(rest))); break;
            case "type": { var (t, v) = SplitTarget(rest); OnLoop(() => TypeText(t, v)); break; }
            case "pick":
                {
                    var k = rest.LastIndexOf(' ');
                    if (k < 0 || !int.TryParse(rest[(k + 1)..], out var index)) { Print("usage: pick <target> <index>"); return true; }
                    OnLoop(() => Pick(Unquote(rest[..k].Trim()), index));
                    break;
                }
            case "answer": OnLoop(() => Answer(Unquote(rest))); break;
            default: Print("unknown command: " + verb); return true;
        }
        Settle();
        return true;
    }

    /// <summary>After a command: until the loop has been idle for 100 ms, at most 300 ms (use `wait` for longer work).</summary>
    static void Settle() => loop.Settle(TimeSpan.FromMilliseconds(100), TimeSpan.FromMilliseconds(300));

    static void OnLoop(Action a)
    {
        // In MAUI, an exception thrown out of an event handler on the UI thread ends the app. Here
        // any exception from the action is printed as an error line instead, and the host goes on
        // to the next command.
        try { loop.Invoke(a).GetAwaiter().GetResult(); }
        catch (Exception e) { Print(ErrorText(e)); }
    }

    static string ErrorText(Exception e)
    {
        while (e is TargetInvocationException or AggregateException && e.InnerException != null) e = e.InnerException;
        return "error: " + e.GetType().Name + ": " + e.Message;
    }

    static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[^1] == '"' ? s[1..^1] : s;

    static (string target, string text) SplitTarget(string rest)
    {
        if (rest.StartsWith('"'))
        {
            var end = rest.IndexOf('"', 1);
            if (end > 0) return (rest[1..end], rest[(end + 1)..].TrimStart());
        }
        var sp = rest.IndexOf(' ');
        return sp < 0 ? (rest, "") : (rest[..sp], rest[(sp + 1)..]);
    }

    // ---- hooks for the controls ----

    public static void PopupOpened(Element popup)
    {
        lock (gate) { if (popups.Contains(popup)) return; popups.Add(popup); }
        CollectNames(popup);
        Print("[popup] " + Describe(popup));
        foreach (var c in Children(popup)) Dump(c, 1);
    }

    public static void PopupClosed(Element popup)
    {
        lock (gate) { if (!popups.Remove(popup)) return; }
        Print("[popup closed] " + popup.GetType().Name);
    }

    /// <summary>
    /// Unlike Page.DisplayAlert in MAUI, no dialog is shown; the prompt is only printed. The task
    /// completes when an `answer` matches accept (true) or cancel (false), compared trimmed and
    /// case-insensitive, or with false when input ends. With a null accept, any answer gives false.
    /// An answer matching neither is refused, and the alert stays open.
    /// </summary>
    public static Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
    {
        var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        var answers = accept == null ? new[] { cancel } : new[] { accept, cancel };
        Open(new Prompt
        {
            Text = $"[alert] {title}: {message} [{string.Join("/", answers)}]",
            Answers = answers,
            Resolve = a =>
            {
                if (accept != null && Same(a, accept)) return tcs.TrySetResult(true);
                if (Same(a, cancel) || accept == null) return tcs.TrySetResult(false);
                return false;
            },
            Dismiss = () => tcs.TrySetResult(false),
        });
        return tcs.Task;
    }

    /// <summary>
    /// MAUI's action sheet shows its buttons and gives the text of the one pressed. Here the
    /// choices are the buttons, then destruction, then cancel, with nulls left out. An `answer`
    /// must match one of them, trimmed and case-insensitive, and the task completes with that
    /// choice's own text. At the end of input it completes with cancel.
    /// </summary>
    public static Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
    {
        var tcs = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        var answers = (buttons ?? Array.Empty<string>()).Append(destruction).Append(cancel).Where(b => b != null).ToArray();
        Open(new Prompt
        {
            Text = $"[actions] {title}: {string.Join(" | ", answers)}",
            Answers = answers,
            Resolve = a => answers.FirstOrDefault(b => Same(a, b)) is { } b && tcs.TrySetResult(b),
            Dismiss = () => tcs.TrySetResult(cancel),
        });
        return tcs.Task;
    }

    /// <summary>A question (file picker, dialog): resolved with the text of the next `answer` (null for an empty answer).</summary>
    public static Task<string> Ask(string prompt, string suggestion)
    {
        var tcs = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        Open(new Prompt
        {
            Text = $"[ask] {prompt}" + (string.IsNullOrEmpty(suggestion) ? "" : $" ({suggestion})"),
            Resolve = a => tcs.TrySetResult(string.IsNullOrEmpty(a) ? null : a),
            Dismiss = () => tcs.TrySetResult(null),
        });
        return tcs.Task;
    }

    /// <summary>
    /// Opens nothing, unlike a launcher on a device: the URI is only printed.
    /// </summary>
    public static void OpenUri(string uri) => Print("[browser] " + uri);

    static void Open(Prompt p) { lock (gate) prompts.Add(p); Print(p.Text); }

    static bool Same(string a, string b) => b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

    static void Answer(string text)
    {
        Prompt p;
        lock (gate) p = prompts.LastOrDefault();
        if (p == null) { Print("nothing to answer"); return; }
        lock (gate) prompts.Remove(p);
        if (!p.Resolve(text))
        {
            lock (gate) prompts.Add(p);
            Print($"no such answer: {text} ({string.Join("/", p.Answers ?? Array.Empty<string>())})");
        }
    }

    // ---- the tree ----

    static Page CurrentPage => Application.Current?.MainPage;

    static IEnumerable<Element> Children(Element e) => e.GetVisualChildren() ?? Enumerable.Empty<Element>();

    static bool IsPopup(Element e) { lock (gate) return popups.Contains(e); }

    static bool Visible(Element e) =>
        !(e is VisualElement ve && !ve.IsVisible) && !(Get(e, "IsOpen") is false);

    static bool Enabled(Element e)
    {
        for (var x = e; x != null; x = x.Parent) if (x is VisualElement ve && !ve.IsEnabled) return false;
        return true;
    }

    /// <summary>Visible elements, open popups (latest first) before the page, in tree order.</summary>
    static List<Element> Visible()
    {
        var list = new List<Element>();
        void Walk(Element e, bool top)
        {
            if ((!top && !Visible(e)) || (!top && IsPopup(e))) return; // an open popup shows in its overlay whatever its IsVisible in the page
            list.Add(e);
            foreach (var c in Children(e)) Walk(c, false);
        }
        Element[] ps;
        lock (gate) ps = popups.AsEnumerable().Reverse().ToArray();
        foreach (var p in ps) Walk(p, true);
        if (CurrentPage is { } page) Walk(page, true);
        return list;
    }

    static void Show()
    {
        names = new(ReferenceEqualityComparer.Instance);
        var page = CurrentPage;
        if (page == null) Print("(no page)");
        else { CollectNames(page); Dump(page, 0); }
        Element[] ps; Prompt[] pr;
        lock (gate) { ps = popups.ToArray(); pr = prompts.ToArray(); }
        foreach (var p in ps)
        {
            CollectNames(p);
            Print("[popup] " + Describe(p));
            foreach (var c in Children(p)) Dump(c, 1);
        }
        foreach (var p in pr) Print(p.Text);
    }

    static void Dump(Element e, int depth)
    {
        if (!Visible(e) || IsPopup(e)) return;
        Print(new string(' ', depth * 2) + Describe(e));
        foreach (var c in Children(e)) Dump(c, depth + 1);
    }

    static string Describe(Element e)
    {
        var s = e.GetType().Name;
        if (NameOf(e) is { } n) s += " #" + n;
        if (TextOf(e) is { } t) s += " \"" + t.Replace("\n", "\\n").Replace("\r", "") + "\"";
        if (Hint(e) is { } h) s += " (" + h + ")";
        if (Get(e, "HasError") is true && Get(e, "ErrorText") is string { Length: > 0 } err) s += " !" + err; // the error line under an input
        if (Prop(e, "IsChecked") is { } pc && IsBool(pc.PropertyType)) s += Get(e, "IsChecked") is true ? " [x]" : " [ ]";
        foreach (var toggle in new[] { "IsToggled", "IsOn" })
            if (Prop(e, toggle) is { } pt && IsBool(pt.PropertyType)) s += Get(e, toggle) is true ? " [on]" : " [off]";
        if (Items(e) is { } items) s += " {" + string.Join("|", items.Cast<object>().Select(Format)) + "}";
        if (e is VisualElement ve && !ve.IsEnabled) s += " [disabled]";
        return s;
    }

    static IList Items(Element e) => e is Picker ? (Get(e, "ItemsSource") as IList ?? Get(e, "Items") as IList) : null;

    static readonly string[] TextProps = { "Text", "Value", "SelectedItem", "Title", "HeaderTitle", "Progress" };
    static string TextOf(Element e)
    {
        foreach (var p in TextProps)
            if (Get(e, p) is { } v && v is not Element && Format(v) is { Length: > 0 } s) return s;
        if (Get(e, "Source") is { } src && src is not IEnumerable) return src.ToString();
        return null;
    }

    static string Hint(Element e) =>
        new[] { "Hint", "Placeholder", "Title" }.Select(p => Get(e, p) as string).FirstOrDefault(h => !string.IsNullOrEmpty(h) && h != TextOf(e));

    static string Format(object v) => v switch
    {
        null => "",
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => v.ToString(),
    };

    static string NameOf(Element e)
    {
        if (names.TryGetValue(e, out var n)) return n;
        return Get(e, "AutomationId") as string is { Length: > 0 } a ? a : Get(e, "StyleId") as string is { Length: > 0 } sid ? sid : null;
    }

    static readonly Type NameScopeType = typeof(Element).Assembly.GetType("Microsoft.Maui.Controls.Internals.NameScope");

    /// <summary>x:Name of each element, from the name scopes the XAML loader fills (outer scopes win).</summary>
    static void CollectNames(Element root)
    {
        var get = NameScopeType?.GetMethod("GetNameScope", BindingFlags.Public | BindingFlags.Static);
        void Walk(Element e)
        {
            if (get?.Invoke(null, new object[] { e }) is { } scope)
                foreach (var f in scope.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.GetValue(scope) is IDictionary d)
                        foreach (DictionaryEntry kv in d)
                            if (kv.Value != null && kv.Key is string k) names.TryAdd(kv.Value, k);
            foreach (var c in Children(e)) Walk(c);
        }
        Walk(root);
    }

    static Element Find(string target, Func<Element, Element> resolve)
    {
        names = new(ReferenceEqualityComparer.Instance);
        Element[] ps; lock (gate) ps = popups.ToArray();
        foreach (var p in ps) CollectNames(p);
        if (CurrentPage is { } page) CollectNames(page);
        var all = Visible();
        var nth = System.Text.RegularExpressions.Regex.Match(target, @"^(.+)\[(\d+)\]$");
        if (nth.Success) target = nth.Groups[1].Value;
        var t = target.StartsWith('#') && target.Length > 1 ? target[1..] : target;
        var passes = new Func<Element, bool>[]
        {
            e => names.TryGetValue(e, out var n) && n == t,
            e => Get(e, "AutomationId") as string == t || Get(e, "StyleId") as string == t,
            e => TextOf(e) == target || Hint(e) == target,
            e => (TextOf(e) ?? "").Contains(target, StringComparison.OrdinalIgnoreCase) || (Hint(e) ?? "").Contains(target, StringComparison.OrdinalIgnoreCase),
            e => e.GetType().Name == target,
        };
        // target[N]: the N-th, in tree order (popups first), of the elements that match it whole (name, id, text or type)
        if (nth.Success) return all.Where(e => passes.Where(p => p != passes[3]).Any(p => p(e))).ElementAtOrDefault(int.Parse(nth.Groups[2].Value));
        foreach (var pass in passes)
        {
            var hits = all.Where(pass).ToList();
            foreach (var h in hits) if (resolve(h) != null) return h;
            if (hits.Count > 0) return hits[0];
        }
        return null;
    }

    // ---- input ----

    static void Tap(string target)
    {
        Element owner = null, item = null;
        Element Resolve(Element e)
        {
            for (Element cur = e, prev = null; cur != null; prev = cur, cur = cur.Parent)
            {
                if (Tappable(cur)) return cur;
                if (prev != null && Method(cur, "SendItemTapped") != null) { owner = cur; item = prev; return cur; }
            }
            return null;
        }
        var found = Find(target, Resolve);
        if (found == null) { Print("no such element: " + target); return; }
        owner = null; item = null;
        var el = Resolve(found);
        if (el == null) { Print("not tappable: " + target); return; }
        if (!Enabled(el)) { Print("disabled: " + target); return; }
        if (owner != null)
        {
            var data = item.BindingContext;
            if (Prop(owner, "SelectedItem") is { CanWrite: true } sel) sel.SetValue(owner, data);
            Method(owner, "SendItemTapped").Invoke(owner, new[] { data });
            return;
        }
        Activate(el);
    }

    static bool Tappable(Element e) =>
        Method(e, "SendClicked") != null || IsBool(Prop(e, "IsChecked")?.PropertyType) || IsBool(Prop(e, "IsToggled")?.PropertyType) || IsBool(Prop(e, "IsOn")?.PropertyType)
        || (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
        || EventField(e, "Clicked")?.GetValue(e) != null || EventField(e, "Tapped")?.GetValue(e) != null || Get(e, "Command") is ICommand;

    static void Activate(Element e)
    {
        if (Method(e, "SendClicked") is { } click) { click.Invoke(e, null); return; }
        if (Prop(e, "IsChecked") is { PropertyType: var ct } pc && IsBool(ct))
        {
            pc.SetValue(e, e.GetType().Name.Contains("Radio") || pc.GetValue(e) is not true);
            return;
        }
        foreach (var toggle in new[] { "IsToggled", "IsOn" })
            if (Prop(e, toggle) is { PropertyType: var tt } pt && IsBool(tt)) { pt.SetValue(e, pt.GetValue(e) is not true); return; }
        if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() is { Count: > 0 } taps)
        {
            foreach (var g in taps) g.SendTapped(v);
            return;
        }
        foreach (var name in new[] { "Clicked", "Tapped" })
            if (EventField(e, name)?.GetValue(e) is Delegate d)
            {
                var argType = d.Method.GetParameters().Last().ParameterType;
                var args = argType.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(argType) : argType.IsAssignableFrom(typeof(EventArgs)) ? EventArgs.Empty : null;
                d.DynamicInvoke(e, args);
                return;
            }
        if (Get(e, "Command") is ICommand cmd)
        {
            var param = Get(e, "CommandParameter");
            if (cmd.CanExecute(param)) cmd.Execute(param);
        }
    }

    static readonly string[] InputTypes = { "Entry", "Editor", "SfNumericEntry", "SfMaskedEntry", "SfAutocomplete", "SfComboBox", "SearchBar" };

    static bool StrongInput(Element e) =>
        Method(e, "SendCompleted") != null || Bases(e.GetType()).Any(t => InputTypes.Contains(t.Name));

    static PropertyInfo ValueProp(Element e) =>
        Prop(e, "Text") is { CanWrite: true } t && t.PropertyType == typeof(string) ? t
        : Prop(e, "Value") is { CanWrite: true } v && (IsNumeric(v.PropertyType) || v.PropertyType == typeof(object)) ? v : null;

    static bool IsBool(Type t) => t == typeof(bool) || t == typeof(bool?);

    static bool IsNumeric(Type t) => Type.GetTypeCode(Nullable.GetUnderlyingType(t) ?? t) is >= TypeCode.SByte and <= TypeCode.Decimal;

    static Element Descendant(Element e, Func<Element, bool> f)
    {
        foreach (var c in Children(e))
        {
            if (!Visible(c)) continue;
            if (f(c)) return c;
            if (Descendant(c, f) is { } d) return d;
        }
        return null;
    }

    static void TypeText(string target, string text)
    {
        static Element Resolve(Element e) =>
            StrongInput(e) && ValueProp(e) != null ? e
            : Descendant(e, x => StrongInput(x) && ValueProp(x) != null) ?? (ValueProp(e) != null && e is not Label ? e : null); // a label takes no typing
        var found = Find(target, Resolve);
        if (found == null) { Print("no such element: " + target); return; }
        var el = Resolve(found);
        if (el == null) { Print("not an input: " + target); return; }
        if (!Enabled(el)) { Print("disabled: " + target); return; }
        var p = ValueProp(el);
        object value = text;
        if (p.PropertyType != typeof(string) && p.PropertyType != typeof(object))
        {
            var type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
            if (text.Length == 0 && type != p.PropertyType) value = null;
            else if (double.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) value = Convert.ChangeType(d, type, CultureInfo.InvariantCulture);
            else { Print("not a number: " + text); return; }
        }
        Method(el, "Focus")?.Invoke(el, null);
        // The value is set in one step, after Focus and before Completed and Unfocus when the
        // control has them. Typing on a device changes text one character at a time, so unlike
        // there, a TextChanged handler sees a single change from the old text to the whole new
        // one.
        p.SetValue(el, value);
        Method(el, "SendCompleted")?.Invoke(el, null);
        Method(el, "Unfocus")?.Invoke(el, null);
    }

    static void Pick(string target, int index)
    {
        static bool Pickable(Element x) => Prop(x, "SelectedIndex")?.PropertyType == typeof(int) || (Prop(x, "SelectedItem") != null && Prop(x, "ItemsSource") != null);
        static List<Element> Radios(Element x)
        {
            var list = new List<Element>();
            void Walk(Element e) { foreach (var c in Children(e)) if (Visible(c)) { if (c.GetType().Name.Contains("Radio") && Prop(c, "IsChecked") != null) list.Add(c); else Walk(c); } }
            Walk(x);
            return list;
        }
        static Element Resolve(Element e) => Pickable(e) || Radios(e).Count > 0 ? e : Descendant(e, Pickable);
        var found = Find(target, Resolve);
        if (found == null) { Print("no such element: " + target); return; }
        var el = Resolve(found) ?? (found.GetType().Name.Contains("Radio") ? found.Parent : null);
        if (el == null) { Print("not a picker: " + target); return; }
        if (!Enabled(el)) { Print("disabled: " + target); return; }
        if (Prop(el, "SelectedIndex") is { } si && si.PropertyType == typeof(int))
        {
            var count = (Get(el, "ItemsSource") as IEnumerable ?? Get(el, "Items") as IEnumerable)?.Cast<object>().Count();
            if (index < 0 || index >= count) { Print($"no item {index} in {target}"); return; }
            si.SetValue(el, index);
        }
        else if (Prop(el, "SelectedItem") is { } sel && Get(el, "ItemsSource") is IEnumerable src)
        {
            var items = src.Cast<object>().ToList();
            if (index < 0 || index >= items.Count) { Print($"no item {index} in {target}"); return; }
            sel.SetValue(el, items[index]);
            Method(el, "SendItemTapped")?.Invoke(el, new[] { items[index] });
        }
        else
        {
            var radios = Radios(el);
            if (index < 0 || index >= radios.Count) { Print($"no item {index} in {target}"); return; }
            Prop(radios[index], "IsChecked").SetValue(radios[index], true);
        }
    }

    // ---- reflection helpers (the controls come from several assemblies) ----

    static IEnumerable<Type> Bases(Type t) { for (; t != null; t = t.BaseType) yield return t; }

    static PropertyInfo Prop(object o, string name) =>
        Bases(o.GetType()).Select(t => t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            .FirstOrDefault(p => p != null && p.GetIndexParameters().Length == 0);

    static object Get(object o, string name) => Prop(o, name) is { CanRead: true } p ? p.GetValue(o) : null;

    static MethodInfo Method(object o, string name) =>
        Bases(o.GetType()).Select(t => t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (name == "SendItemTapped" ? 1 : 0))).FirstOrDefault(m => m != null);

    static FieldInfo EventField(object o, string name) =>
        Bases(o.GetType()).Where(t => t.GetEvent(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) != null)
            .Select(t => t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)).FirstOrDefault(f => f != null);
}
