// Stand-in for MAUI's XAML type converters and markup-extension syntax (the literal formats the app's XAML uses).
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace Microsoft.Maui.Controls.Xaml
{
    /// <summary>A parsed markup extension: {Name positional, Key=Value, …}.</summary>
    internal sealed class Markup
    {
        public string Name;
        public readonly List<string> Positional = new();
        public readonly Dictionary<string, string> Named = new(StringComparer.Ordinal);

        public string Get(string key, int position = -1) =>
            Named.TryGetValue(key, out var v) ? v : position >= 0 && position < Positional.Count ? Positional[position] : null;

        public static bool IsMarkup(string s) => s != null && s.StartsWith('{') && !s.StartsWith("{}");

        public static Markup Parse(string s)
        {
            s = s.Trim();
            if (!s.StartsWith('{') || !s.EndsWith('}')) throw new FormatException("not a markup extension: " + s);
            var body = s[1..^1].Trim();
            int i = 0;
            while (i < body.Length && !char.IsWhiteSpace(body[i]) && body[i] != ',' && body[i] != ';') i++;
            var m = new Markup { Name = body[..i] };
            while (i < body.Length)
            {
                while (i < body.Length && (char.IsWhiteSpace(body[i]) || body[i] == ',' || body[i] == ';')) i++;
                if (i >= body.Length) break;
                var item = ReadItem(body, ref i, out var key);
                if (key == null) m.Positional.Add(item); else m.Named[key] = item;
            }
            return m;
        }

        // Reads "Key=Value" or "Value" up to the next top-level ',' (or ';'); values may be quoted or nested {…}.
        static string ReadItem(string s, ref int i, out string key)
        {
            key = null;
            var sb = new System.Text.StringBuilder();
            bool quotedValue = false;
            while (i < s.Length)
            {
                char c = s[i];
                if (c == ',' || c == ';') break;
                if (c == '=' && key == null) { key = sb.ToString().Trim(); sb.Clear(); i++; while (i < s.Length && char.IsWhiteSpace(s[i])) i++; continue; }
                if (c == '\\' && i + 1 < s.Length) { sb.Append(s[i + 1]); i += 2; continue; }
                if ((c == '\'' || c == '"') && sb.ToString().Trim().Length == 0)
                {
                    sb.Clear(); i++;
                    while (i < s.Length && s[i] != c) { if (s[i] == '\\' && i + 1 < s.Length) i++; sb.Append(s[i]); i++; }
                    i++; quotedValue = true; continue;
                }
                if (c == '{')
                {
                    int depth = 0, start = i;
                    do { if (s[i] == '{') depth++; else if (s[i] == '}') depth--; i++; } while (i < s.Length && depth > 0);
                    sb.Append(s, start, i - start); continue;
                }
                sb.Append(c); i++;
            }
            var v = sb.ToString();
            return quotedValue ? v : v.Trim();
        }
    }

    /// <summary>String → typed value, as MAUI's type converters do for the formats used.</summary>
    internal static class XamlConvert
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// Named font sizes map to fixed numbers here, whereas MAUI resolves them per platform, so
        /// the same name can give a different size there.
        /// </summary>
        public static double NamedSize(string s) => s.Trim().ToLowerInvariant() switch
        {
            "micro" => 10, "small" => 12, "medium" => 17, "large" => 22, "body" => 14, "header" => 46, "title" => 24,
            "subtitle" => 20, "caption" => 12, "default" => 14,
            _ => throw new FormatException("not a number: " + s),
        };

        public static double[] Numbers(string s) =>
            s.Split(',', StringSplitOptions.TrimEntries).Select(p => double.Parse(p, NumberStyles.Float, Inv)).ToArray();

        public static Color ParseColor(string s)
        {
            s = s.Trim();
            if (s.StartsWith('#'))
            {
                var h = s[1..];
                if (h.Length == 3 || h.Length == 4) h = string.Concat(h.Select(c => new string(c, 2)));
                uint v = uint.Parse(h, NumberStyles.HexNumber, Inv);
                if (h.Length == 6) v |= 0xFF000000;
                return Color.FromRgba((int)(v >> 16 & 0xFF), (int)(v >> 8 & 0xFF), (int)(v & 0xFF), (int)(v >> 24 & 0xFF));
            }
            // Comma lists are read only as plain byte channels; MAUI's colour parsing also accepts
            // function forms such as rgb(…) and hsl(…), which this stub rejects with an exception.
            if (s.Contains(','))
            {   // "216, 237, 255" (r, g, b[, a]) as bytes
                var n = Numbers(s);
                return Color.FromRgba((int)n[0], (int)n[1], (int)n[2], n.Length > 3 ? (int)n[3] : 255);
            }
            var f = typeof(Colors).GetField(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (f != null) return (Color)f.GetValue(null);
            throw new FormatException("not a colour: " + s);
        }

        static GridLength ParseGridLength(string s)
        {
            s = s.Trim();
            if (s.Equals("auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
            if (s.EndsWith('*')) return new GridLength(s.Length == 1 ? 1 : double.Parse(s[..^1], NumberStyles.Float, Inv), GridUnitType.Star);
            return new GridLength(double.Parse(s, NumberStyles.Float, Inv), GridUnitType.Absolute);
        }

        /// <summary>Converts the XAML text <paramref name="s"/> to <paramref name="t"/>; <paramref name="scope"/> resolves prefixes (Type).</summary>
        public static object FromString(string s, Type t, XElement scope)
        {
            if (t == null || t == typeof(object) || t == typeof(string)) return s;
            var u = Nullable.GetUnderlyingType(t);
            if (u != null) { if (string.IsNullOrWhiteSpace(s) || s.Trim() == "null") return null; t = u; }
            if (t.IsEnum)
            {
                var parts = s.Split(new[] { ',', '|' }, StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
                long acc = 0;
                foreach (var p in parts) acc |= Convert.ToInt64(Enum.Parse(t, p, true));
                return Enum.ToObject(t, acc);
            }
            if (t == typeof(bool)) return bool.Parse(s.Trim());
            if (t == typeof(double) || t == typeof(float) || t == typeof(decimal))
            {
                var d = double.TryParse(s.Trim(), NumberStyles.Float, Inv, out var x) ? x : NamedSize(s);
                return Convert.ChangeType(d, t, Inv);
            }
            if (t.IsPrimitive) return Convert.ChangeType(s.Trim(), t, Inv);
            if (t == typeof(Color)) return ParseColor(s);
            if (typeof(Brush).IsAssignableFrom(t) && t.IsAssignableFrom(typeof(SolidColorBrush))) return new SolidColorBrush(ParseColor(s));
            if (t == typeof(Thickness))
            {
                var n = Numbers(s);
                return n.Length switch { 1 => new Thickness(n[0]), 2 => new Thickness(n[0], n[1]), 4 => new Thickness(n[0], n[1], n[2], n[3]), _ => throw new FormatException("thickness: " + s) };
            }
            if (t == typeof(CornerRadius))
            {
                var n = Numbers(s);
                return n.Length == 1 ? new CornerRadius(n[0]) : n.Length == 4 ? new CornerRadius(n[0], n[1], n[2], n[3]) : throw new FormatException("corner radius: " + s);
            }
            if (t == typeof(GridLength)) return ParseGridLength(s);
            if (t == typeof(RowDefinitionCollection))
            {
                var c = new RowDefinitionCollection();
                foreach (var p in s.Split(',')) c.Add(new RowDefinition { Height = ParseGridLength(p) });
                return c;
            }
            if (t == typeof(ColumnDefinitionCollection))
            {
                var c = new ColumnDefinitionCollection();
                foreach (var p in s.Split(',')) c.Add(new ColumnDefinition { Width = ParseGridLength(p) });
                return c;
            }
            if (t == typeof(FlexBasis))
            {
                s = s.Trim();
                if (s.Equals("auto", StringComparison.OrdinalIgnoreCase)) return FlexBasis.Auto;
                if (s.EndsWith('%')) return new FlexBasis(float.Parse(s[..^1], NumberStyles.Float, Inv) / 100f, true);
                return new FlexBasis(float.Parse(s, NumberStyles.Float, Inv));
            }
            if (t == typeof(Point)) { var n = Numbers(s); return new Point(n[0], n[1]); }
            if (t == typeof(Type)) return XamlTypes.ResolveQualified(s, scope) ?? throw new FormatException("type not found: " + s);
            if (t == typeof(TimeSpan)) return TimeSpan.Parse(s, Inv);
            if (t == typeof(Uri)) return new Uri(s, UriKind.RelativeOrAbsolute);
            // Named static members of the type itself (LayoutOptions.CenterAndExpand, Keyboard.Numeric, GridLength.Auto…).
            const BindingFlags st = BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase | BindingFlags.FlattenHierarchy;
            var name = s.Trim();
            if (t.GetProperty(name, st) is PropertyInfo sp && t.IsAssignableFrom(sp.PropertyType) && sp.GetIndexParameters().Length == 0) return sp.GetValue(null);
            if (t.GetField(name, st) is FieldInfo sf && t.IsAssignableFrom(sf.FieldType)) return sf.GetValue(null);
            // Implicit operator from string (ImageSource "file.png"), FromFile, Parse, TypeConverter.
            var op = Operator(t, typeof(string), t);
            if (op != null) return op.Invoke(null, new object[] { s });
            var ff = t.GetMethod("FromFile", st, new[] { typeof(string) });
            if (ff != null && t.IsAssignableFrom(ff.ReturnType)) return ff.Invoke(null, new object[] { s });
            var parse = t.GetMethod("Parse", st, new[] { typeof(string) });
            if (parse != null && t.IsAssignableFrom(parse.ReturnType)) return parse.Invoke(null, new object[] { s });
            var conv = TypeDescriptor.GetConverter(t);
            if (conv != null && conv.CanConvertFrom(typeof(string))) return conv.ConvertFromInvariantString(s);
            throw new FormatException($"cannot convert \"{s}\" to {t.Name}");
        }

        static MethodInfo Operator(Type owner, Type from, Type to) =>
            owner.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m =>
                (m.Name == "op_Implicit" || m.Name == "op_Explicit") && to.IsAssignableFrom(m.ReturnType) &&
                m.GetParameters() is var p && p.Length == 1 && p[0].ParameterType.IsAssignableFrom(from));

        /// <summary>Converts an already built value (resource, x:Static, template…) to the target type.</summary>
        public static object FromObject(object v, Type t, XElement scope)
        {
            if (v == null || t == null || t.IsInstanceOfType(v)) return v;
            if (v is string s) return FromString(s, t, scope);
            var u = Nullable.GetUnderlyingType(t) ?? t;
            if (u.IsInstanceOfType(v)) return v;
            if (v is Color c && typeof(Brush).IsAssignableFrom(u) && u.IsAssignableFrom(typeof(SolidColorBrush))) return new SolidColorBrush(c);
            var op = Operator(u, v.GetType(), u) ?? Operator(v.GetType(), v.GetType(), u);
            if (op != null) return op.Invoke(null, new[] { v });
            if (u == typeof(string)) return Convert.ToString(v, CultureInfo.CurrentCulture);
            if (v is IConvertible && (u.IsPrimitive || u == typeof(decimal))) return Convert.ChangeType(v, u, Inv);
            return v;
        }
    }
}
