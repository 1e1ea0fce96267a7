/*
 * Card view that shows a caller-supplied title and content. Two bindable properties hold these
 * values, and the constructor binds named XAML elements to them, so later assignments update the
 * display.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.Cards;

namespace SolveTia.Components.Cards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NamedCard : SfCardView
    {
        public static readonly BindableProperty FlexLayoutProperty = BindableProperty.Create(nameof(ContentCard), typeof(View), typeof(NamedCard), null, BindingMode.OneWay);

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(TitleTextCard), typeof(string), typeof(NamedCard), null, BindingMode.OneWay);

        public NamedCard()
        {
            InitializeComponent();
            // The source is this card, so the path reads the card's own properties rather than the
            // inherited BindingContext; this must run after InitializeComponent creates the named
            // elements.
            CustomFlexLayout.SetBinding(ContentView.ContentProperty, new Binding(nameof(ContentCard), BindingMode.Default, null, null, null, this));
            TitleCard.SetBinding(Label.TextProperty, new Binding(nameof(TitleTextCard), BindingMode.Default, null, null, null, this));
        }

        public View ContentCard
        {
            get => (View)GetValue(FlexLayoutProperty);
            set => SetValue(FlexLayoutProperty, value);
        }

        public string TitleTextCard
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }
}
