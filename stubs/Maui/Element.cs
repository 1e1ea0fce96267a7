// Stand-in for Microsoft.Maui.Controls.Element / VisualElement / View (+ IView, NameScope, Behavior, gestures, ContentProperty), headless.
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui
{
    /// <summary>Marker for what a MAUI layout holds.</summary>
    public interface IView { }

    /// <summary>A view that shows a text (Label).</summary>
    public interface IText { string Text { get; } }
}

namespace Microsoft.Maui.Controls.Internals
{
    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
        void UnregisterName(string name);
    }

    public class NameScope : INameScope
    {
        public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope), null);
        readonly Dictionary<string, object> names = new();
        public object FindByName(string name) => names.TryGetValue(name, out var o) ? o : null;
        public void RegisterName(string name, object scopedElement) => names[name] = scopedElement;
        public void UnregisterName(string name) => names.Remove(name);
        public static INameScope GetNameScope(BindableObject bindable) => (INameScope)bindable.GetValue(NameScopeProperty);
        public static void SetNameScope(BindableObject bindable, INameScope value) => bindable.SetValue(NameScopeProperty, value);
    }
}

namespace Microsoft.Maui.Controls
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute(string name) : Attribute
    {
        public string Name { get; } = name;
    }

    public partial class Element : BindableObject
    {
        public static readonly BindableProperty AutomationIdProperty = BindableProperty.Create(nameof(AutomationId), typeof(string), typeof(Element), null);
        public static readonly BindableProperty ClassIdProperty = BindableProperty.Create(nameof(ClassId), typeof(string), typeof(Element), null);
        Element parent;

        public string AutomationId { get => (string)GetValue(AutomationIdProperty); set => SetValue(AutomationIdProperty, value); }
        public string ClassId { get => (string)GetValue(ClassIdProperty); set => SetValue(ClassIdProperty, value); }
        public string StyleId { get; set; }
        public Guid Id { get; } = Guid.NewGuid();

        public event EventHandler ParentChanged;

        public Element Parent
        {
            get => parent;
            set
            {
                if (parent == value) return;
                OnPropertyChanging(nameof(Parent));
                parent = value;
                if (parent != null) SetInheritedBindingContext(this, parent.BindingContext);
                ApplyDynamicResources();
                OnParentSet();
                OnPropertyChanged(nameof(Parent));
                ParentChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected virtual void OnParentSet() { }

        /// <summary>The direct children (content, children, realised items, cell views…); containers override it.</summary>
        public virtual IEnumerable<Element> GetVisualChildren() => Array.Empty<Element>();

        protected override void OnBindingContextChanged()
        {
            var ctx = BindingContext;
            foreach (var child in GetVisualChildren().ToArray())
                if (child != null) SetInheritedBindingContext(child, ctx);
            base.OnBindingContextChanged();
        }

        /// <summary>Makes <paramref name="child"/> a child of this element (sets its Parent, hence its inherited BindingContext).</summary>
        protected internal void AdoptChild(Element child) { if (child != null) child.Parent = this; }
        protected internal void OrphanChild(Element child) { if (child != null && child.Parent == this) child.Parent = null; }

        Dictionary<BindableProperty, string> dynamicResources;

        /// <summary>Sets the property from the resource <paramref name="key"/> (own and parents' Resources, then the application's), again when the parent changes.</summary>
        public void SetDynamicResource(BindableProperty property, string key)
        {
            (dynamicResources ??= new())[property] = key;
            ApplyDynamicResources();
        }

        void ApplyDynamicResources()
        {
            if (dynamicResources == null) return;
            foreach (var kv in dynamicResources.ToArray())
                if (TryFindResource(kv.Value, out var v)) SetValueCore(kv.Key, v, fromBinding: false);
        }

        internal bool TryFindResource(string key, out object value)
        {
            for (Element e = this; e != null; e = e.Parent)
                if (e is VisualElement ve && ve.HasResources && ve.Resources.TryGetValue(key, out value)) return true;
            value = null;
            return Application.Current?.Resources.TryGetValue(key, out value) == true;
        }

        /// <summary>Finds an x:Name in the nearest name scope up the parent chain.</summary>
        public object FindByName(string name)
        {
            for (Element e = this; e != null; e = e.Parent)
                if (NameScope.GetNameScope(e) is INameScope ns) return ns.FindByName(name);
            return null;
        }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => element.FindByName(name) is T t ? t : default;
    }

    public class FocusEventArgs(VisualElement visualElement, bool isFocused) : EventArgs
    {
        public VisualElement VisualElement { get; } = visualElement;
        public bool IsFocused { get; } = isFocused;
    }

    public partial class VisualElement : Element
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1.0);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1.0, propertyChanged: SizeRequestChanged);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1.0, propertyChanged: SizeRequestChanged);
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1.0);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1.0);
        public static readonly BindableProperty MaximumWidthRequestProperty = BindableProperty.Create(nameof(MaximumWidthRequest), typeof(double), typeof(VisualElement), double.PositiveInfinity);
        public static readonly BindableProperty MaximumHeightRequestProperty = BindableProperty.Create(nameof(MaximumHeightRequest), typeof(double), typeof(VisualElement), double.PositiveInfinity);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), null);
        public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(Brush), typeof(VisualElement), null);
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty IsFocusedProperty = BindableProperty.CreateReadOnlyCore(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(VisualElement), null,
            propertyChanged: (b, o, n) => ((Style)n)?.ApplyTo(b));
        public static readonly BindableProperty FlowDirectionProperty = BindableProperty.Create(nameof(FlowDirection), typeof(FlowDirection), typeof(VisualElement), FlowDirection.MatchParent);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1.0);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0.0);
        public static readonly BindableProperty TranslationXProperty = BindableProperty.Create(nameof(TranslationX), typeof(double), typeof(VisualElement), 0.0);
        public static readonly BindableProperty TranslationYProperty = BindableProperty.Create(nameof(TranslationY), typeof(double), typeof(VisualElement), 0.0);
        public static readonly BindableProperty ZIndexProperty = BindableProperty.Create(nameof(ZIndex), typeof(int), typeof(VisualElement), 0);
        public static readonly BindableProperty ShadowProperty = BindableProperty.Create(nameof(Shadow), typeof(Shadow), typeof(VisualElement), null);

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        /// <summary>False when this element or its nearest VisualElement ancestor is disabled (as in MAUI 8+).</summary>
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty) && ParentEnabled; set => SetValue(IsEnabledProperty, value); }
        bool ParentEnabled { get { for (var p = Parent; p != null; p = p.Parent) if (p is VisualElement v) return v.IsEnabled; return true; } }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public double MaximumWidthRequest { get => (double)GetValue(MaximumWidthRequestProperty); set => SetValue(MaximumWidthRequestProperty, value); }
        public double MaximumHeightRequest { get => (double)GetValue(MaximumHeightRequestProperty); set => SetValue(MaximumHeightRequestProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public bool IsFocused => (bool)GetValue(IsFocusedProperty);
        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
        public FlowDirection FlowDirection { get => (FlowDirection)GetValue(FlowDirectionProperty); set => SetValue(FlowDirectionProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
        public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
        public int ZIndex { get => (int)GetValue(ZIndexProperty); set => SetValue(ZIndexProperty, value); }
        public Shadow Shadow { get => (Shadow)GetValue(ShadowProperty); set => SetValue(ShadowProperty, value); }

        /// <summary>Headless size: the request, else the parent's size (a page has a fixed window size).</summary>
        public virtual double Width => WidthRequest >= 0 ? WidthRequest : (Parent as VisualElement)?.Width ?? -1;
        public virtual double Height => HeightRequest >= 0 ? HeightRequest : (Parent as VisualElement)?.Height ?? -1;
        /// <summary>
        /// Unlike MAUI, where X and Y come from the last layout pass, this stub has no layout, so
        /// X, Y and the origin of Bounds are always 0.
        /// </summary>
        public double X => 0;
        public double Y => 0;
        public Rect Bounds => new(0, 0, Width, Height);
        public event EventHandler SizeChanged;
        /// <summary>
        /// MAUI calls OnSizeAllocated and raises SizeChanged only after a layout pass gives the
        /// element a new size. This stub does both at once whenever WidthRequest or HeightRequest
        /// changes, passing the request-derived Width and Height, even if those values did not
        /// change.
        /// </summary>
        static void SizeRequestChanged(BindableObject b, object o, object n) { var v = (VisualElement)b; v.OnSizeAllocated(v.Width, v.Height); v.SizeChanged?.Invoke(b, EventArgs.Empty); }
        protected virtual void OnSizeAllocated(double width, double height) { }
        /// <summary>
        /// AnchorX and AnchorY are plain properties in this stub. In MAUI they are bindable
        /// properties, so here they cannot be bound, styled or set from a resource.
        /// </summary>
        public double AnchorX { get; set; } = 0.5;
        public double AnchorY { get; set; } = 0.5;

        ResourceDictionary resources;
        public ResourceDictionary Resources { get => resources ??= new ResourceDictionary(); set => resources = value; }
        internal bool HasResources => resources != null;

        IList<Behavior> behaviors;
        public IList<Behavior> Behaviors => behaviors ??= new AttachedCollection<Behavior>(this);

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;
        static WeakReference<VisualElement> focused;

        /// <summary>
        /// MAUI asks the platform view to take focus. This stub tracks focus only in memory through
        /// the static weak reference: it allows one focused element at a time, unfocuses the
        /// previous one first, and sets IsFocused and raises Focused itself.
        /// </summary>
        public bool Focus()
        {
            if (!IsEnabled || !IsVisible) return false;
            if (IsFocused) return true;
            if (focused != null && focused.TryGetTarget(out var prev) && prev != this) prev.Unfocus();
            focused = new WeakReference<VisualElement>(this);
            SetValueCore(IsFocusedProperty, true, fromBinding: false);
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        public void Unfocus()
        {
            if (!IsFocused) return;
            if (focused != null && focused.TryGetTarget(out var cur) && cur == this) focused = null;
            SetValueCore(IsFocusedProperty, false, fromBinding: false);
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        /// <summary>
        /// Unlike MAUI, which measures content against the given constraints, this stub ignores
        /// both constraints and the flags. It returns the headless Width and Height clamped at 0,
        /// and uses the same size as the minimum.
        /// </summary>
        public virtual SizeRequest Measure(double widthConstraint, double heightConstraint, MeasureFlags flags = MeasureFlags.None)
            => new(new Size(Math.Max(0, Width), Math.Max(0, Height)));
    }

    [Flags] public enum MeasureFlags { None = 0, IncludeMargins = 1 }

    public struct SizeRequest(Size request, Size minimum)
    {
        public SizeRequest(Size request) : this(request, request) { }
        public Size Request { get; set; } = request;
        public Size Minimum { get; set; } = minimum;
    }

    public partial class View : VisualElement, IView
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }

        IList<IGestureRecognizer> gestures;
        public IList<IGestureRecognizer> GestureRecognizers => gestures ??= new AttachedCollection<IGestureRecognizer>(this);
    }

    /// <summary>A list whose items get attached to (Behaviors) or parented by (gestures, elements) an owner.</summary>
    internal sealed class AttachedCollection<T>(BindableObject owner) : Collection<T>
    {
        void Attach(T item)
        {
            if (item is Behavior b) b.AttachTo(owner);
            else if (item is Element e && owner is Element o) e.Parent = o;
        }
        void Detach(T item)
        {
            if (item is Behavior b) b.DetachFrom(owner);
            else if (item is Element e && e.Parent == owner) e.Parent = null;
        }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); Attach(item); }
        protected override void SetItem(int index, T item) { Detach(this[index]); base.SetItem(index, item); Attach(item); }
        protected override void RemoveItem(int index) { var old = this[index]; base.RemoveItem(index); Detach(old); }
        protected override void ClearItems() { var old = this.ToList(); base.ClearItems(); old.ForEach(Detach); }
    }

    public interface IAttachedObject
    {
        void AttachTo(BindableObject bindable);
        void DetachFrom(BindableObject bindable);
    }

    public abstract class Behavior : BindableObject, IAttachedObject
    {
        protected Behavior() : this(typeof(BindableObject)) { }
        internal Behavior(Type associatedType) { AssociatedType = associatedType; }
        protected Type AssociatedType { get; }
        /// <summary>
        /// MAUI throws InvalidOperationException when the object is not an AssociatedType. This
        /// stub skips that check, so Behavior&lt;T&gt; instead fails with an InvalidCastException
        /// when it casts the object.
        /// </summary>
        public void AttachTo(BindableObject bindable) => OnAttachedTo(bindable);
        public void DetachFrom(BindableObject bindable) => OnDetachingFrom(bindable);
        protected virtual void OnAttachedTo(BindableObject bindable) { }
        protected virtual void OnDetachingFrom(BindableObject bindable) { }
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected Behavior() : base(typeof(T)) { }
        protected override void OnAttachedTo(BindableObject bindable) { base.OnAttachedTo(bindable); OnAttachedTo((T)bindable); }
        protected override void OnDetachingFrom(BindableObject bindable) { OnDetachingFrom((T)bindable); base.OnDetachingFrom(bindable); }
        protected virtual void OnAttachedTo(T bindable) { }
        protected virtual void OnDetachingFrom(T bindable) { }
    }

    public interface IGestureRecognizer { }

    public class GestureRecognizer : Element, IGestureRecognizer { }

    public class TappedEventArgs(object parameter) : EventArgs
    {
        public object Parameter { get; } = parameter;
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer), null);
        public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create(nameof(NumberOfTapsRequired), typeof(int), typeof(TapGestureRecognizer), 1);
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }
        public event EventHandler<TappedEventArgs> Tapped;

        /// <summary>Host tap: runs the Command and raises Tapped with <paramref name="sender"/>.</summary>
        public void SendTapped(View sender)
        {
            var p = CommandParameter;
            if (Command?.CanExecute(p) == true) Command.Execute(p);
            Tapped?.Invoke(sender, new TappedEventArgs(p));
        }
    }
}

namespace Microsoft.Maui.Controls
{
    public enum SemanticHeadingLevel { None, Level1, Level2, Level3, Level4, Level5, Level6, Level7, Level8, Level9 }

    public static class SemanticProperties
    {
        public static readonly BindableProperty DescriptionProperty = BindableProperty.CreateAttached("Description", typeof(string), typeof(SemanticProperties), null);
        public static readonly BindableProperty HintProperty = BindableProperty.CreateAttached("Hint", typeof(string), typeof(SemanticProperties), null);
        public static readonly BindableProperty HeadingLevelProperty = BindableProperty.CreateAttached("HeadingLevel", typeof(SemanticHeadingLevel), typeof(SemanticProperties), SemanticHeadingLevel.None);
        public static string GetDescription(BindableObject bindable) => (string)bindable.GetValue(DescriptionProperty);
        public static void SetDescription(BindableObject bindable, string value) => bindable.SetValue(DescriptionProperty, value);
        public static string GetHint(BindableObject bindable) => (string)bindable.GetValue(HintProperty);
        public static void SetHint(BindableObject bindable, string value) => bindable.SetValue(HintProperty, value);
        public static SemanticHeadingLevel GetHeadingLevel(BindableObject bindable) => (SemanticHeadingLevel)bindable.GetValue(HeadingLevelProperty);
        public static void SetHeadingLevel(BindableObject bindable, SemanticHeadingLevel value) => bindable.SetValue(HeadingLevelProperty, value);
    }
}
