// Stand-in for Syncfusion.Maui.Core (SfContentView, SfTextInputLayout, ConfigureSyncfusionCore), Syncfusion.Licensing,
// Syncfusion.Maui.DataSource.Extensions (ForEach) and Syncfusion.Maui.Cards (SfCardView), headless.
using Microsoft.Maui.Hosting;
using Syncfusion.Maui.StandIn;

namespace Syncfusion.Maui.Core
{
    /// <summary>Syncfusion's content host: a ContentView.</summary>
    public class SfContentView : ContentView { }

    public enum ContainerType { Filled, Outlined, None }

    /// <summary>A labelled frame around an input view (its Content): Hint, error text.</summary>
    public class SfTextInputLayout : SfContentView
    {
        /// <summary>
        /// Every property is only stored; nothing draws the hint, error text or password toggle,
        /// which Syncfusion's control shows on screen.
        /// </summary>
        public static readonly BindableProperty HintProperty = BP.Create<SfTextInputLayout, string>(nameof(Hint));
        public static readonly BindableProperty HasErrorProperty = BP.Create<SfTextInputLayout, bool>(nameof(HasError));
        public static readonly BindableProperty ErrorTextProperty = BP.Create<SfTextInputLayout, string>(nameof(ErrorText));
        public static readonly BindableProperty ContainerTypeProperty = BP.Create<SfTextInputLayout, ContainerType>(nameof(ContainerType));
        public static readonly BindableProperty ContainerBackgroundProperty = BP.Create<SfTextInputLayout, Brush>(nameof(ContainerBackground));
        public static readonly BindableProperty CurrentActiveColorProperty = BP.Create<SfTextInputLayout, Color>(nameof(CurrentActiveColor));
        public static readonly BindableProperty StrokeProperty = BP.Create<SfTextInputLayout, Color>(nameof(Stroke));
        public static readonly BindableProperty EnablePasswordVisibilityToggleProperty = BP.Create<SfTextInputLayout, bool>(nameof(EnablePasswordVisibilityToggle));

        public string Hint { get => (string)GetValue(HintProperty); set => SetValue(HintProperty, value); }
        public bool HasError { get => (bool)GetValue(HasErrorProperty); set => SetValue(HasErrorProperty, value); }
        public string ErrorText { get => (string)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }
        public ContainerType ContainerType { get => (ContainerType)GetValue(ContainerTypeProperty); set => SetValue(ContainerTypeProperty, value); }
        public Brush ContainerBackground { get => (Brush)GetValue(ContainerBackgroundProperty); set => SetValue(ContainerBackgroundProperty, value); }
        public Color CurrentActiveColor { get => (Color)GetValue(CurrentActiveColorProperty); set => SetValue(CurrentActiveColorProperty, value); }
        public Color Stroke { get => (Color)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        public bool EnablePasswordVisibilityToggle { get => (bool)GetValue(EnablePasswordVisibilityToggleProperty); set => SetValue(EnablePasswordVisibilityToggleProperty, value); }
    }
}

namespace Syncfusion.Maui.Core.Hosting
{
    public static class AppHostBuilderExtensions
    {
        /// <summary>Registers the Syncfusion handlers; the stand-in controls need none.</summary>
        public static MauiAppBuilder ConfigureSyncfusionCore(this MauiAppBuilder builder) => builder;
    }
}

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        /// <summary>Accepts any key; the stand-ins need no licence.</summary>
        public static void RegisterLicense(string licenseKey) { }
    }
}

namespace Syncfusion.Maui.DataSource.Extensions
{
    public static class FunctionalExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source.ToList()) action(item);
        }
    }
}

namespace Syncfusion.Maui.Cards
{
    /// <summary>A card: a content view with a border.</summary>
    public class SfCardView : Syncfusion.Maui.Core.SfContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = BP.Create<SfCardView, CornerRadius>(nameof(CornerRadius));
        public static readonly BindableProperty BorderWidthProperty = BP.Create<SfCardView, double>(nameof(BorderWidth), 1d);
        public static readonly BindableProperty BorderColorProperty = BP.Create<SfCardView, Color>(nameof(BorderColor));

        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    }
}

namespace Syncfusion.Maui.Core.Internals
{
    /// <summary>Stand-in for Syncfusion.Maui.Core.Internals.KeyEventArgs (a key event of Syncfusion's keyboard listeners); the PdfViewer's list-box field only passes it on.</summary>
    public class KeyEventArgs : EventArgs { }
}
