// Stand-in for CommunityToolkit.Maui: UseMauiCommunityToolkit, NumericValidationBehavior (+ ValidationFlags), and the namespaces the app imports.
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        /// <summary>
        /// Returns the builder unchanged and registers nothing, unlike the toolkit, which registers
        /// its handlers and services on the builder.
        /// </summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Behaviors
{
    [Flags]
    public enum ValidationFlags
    {
        None = 0, ValidateOnAttaching = 1, ValidateOnFocusing = 2, ValidateOnUnfocusing = 4, ValidateOnValueChanged = 8, ForceMakeValidWhenFocused = 16,
    }

    // Validates the Entry's text as a number of the current culture within [MinimumValue, MaximumValue] with at most MaximumDecimalPlaces decimals.
    public class NumericValidationBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty FlagsProperty = BindableProperty.Create(nameof(Flags), typeof(ValidationFlags), typeof(NumericValidationBehavior), ValidationFlags.ValidateOnUnfocusing | ValidationFlags.ForceMakeValidWhenFocused);
        public static readonly BindableProperty MinimumValueProperty = BindableProperty.Create(nameof(MinimumValue), typeof(double), typeof(NumericValidationBehavior), double.NegativeInfinity);
        public static readonly BindableProperty MaximumValueProperty = BindableProperty.Create(nameof(MaximumValue), typeof(double), typeof(NumericValidationBehavior), double.PositiveInfinity);
        public static readonly BindableProperty MaximumDecimalPlacesProperty = BindableProperty.Create(nameof(MaximumDecimalPlaces), typeof(int), typeof(NumericValidationBehavior), int.MaxValue);
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(NumericValidationBehavior), true);

        public ValidationFlags Flags { get => (ValidationFlags)GetValue(FlagsProperty); set => SetValue(FlagsProperty, value); }
        public double MinimumValue { get => (double)GetValue(MinimumValueProperty); set => SetValue(MinimumValueProperty, value); }
        public double MaximumValue { get => (double)GetValue(MaximumValueProperty); set => SetValue(MaximumValueProperty, value); }
        public int MaximumDecimalPlaces { get => (int)GetValue(MaximumDecimalPlacesProperty); set => SetValue(MaximumDecimalPlacesProperty, value); }
        public bool IsValid { get => (bool)GetValue(IsValidProperty); private set => SetValue(IsValidProperty, value); }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
            if (Flags.HasFlag(ValidationFlags.ValidateOnAttaching)) IsValid = Validate(bindable.Text);
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        /// <summary>
        /// Only attaching and text changes trigger validation here; the focus flags, including the
        /// default ValidateOnUnfocusing and ForceMakeValidWhenFocused, are ignored, while the
        /// toolkit validates when the entry loses focus.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (Flags.HasFlag(ValidationFlags.ValidateOnValueChanged)) IsValid = Validate(e.NewTextValue);
        }

        private bool Validate(string text)
        {
            var culture = CultureInfo.CurrentCulture;
            if (!double.TryParse(text, NumberStyles.Number, culture, out var value)) return false;
            int sep = text.IndexOf(culture.NumberFormat.NumberDecimalSeparator, StringComparison.Ordinal);
            int decimals = sep < 0 ? 0 : text.Length - sep - culture.NumberFormat.NumberDecimalSeparator.Length;
            return decimals <= MaximumDecimalPlaces && value >= MinimumValue && value <= MaximumValue;
        }
    }
}

// Namespaces imported by `using` directives in the app without any of their types being used.
namespace CommunityToolkit.Maui.Views { internal static class ImportedNamespace { } }
namespace CommunityToolkit.Maui.Converters { internal static class ImportedNamespace { } }
namespace CommunityToolkit.Maui.Extensions { internal static class ImportedNamespace { } }
namespace CommunityToolkit.Maui.Media { internal static class ImportedNamespace { } }
namespace CommunityToolkit.Maui.Core { internal static class ImportedNamespace { } }
namespace CommunityToolkit.Maui.Core.Primitives { internal static class ImportedNamespace { } }
namespace CommunityToolkit.Maui.Core.Extensions { internal static class ImportedNamespace { } }
