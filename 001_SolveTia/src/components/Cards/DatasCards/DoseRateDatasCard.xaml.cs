/*
 * Dose-rate card that copies its own string properties into its labels: the title into TitleDatas,
 * the instant value into DatasTextLabel and the average into AverageTextLabel. A page sets or
 * binds these properties on the card. The label bindings use the card as their source, so each
 * change appears without any binding context on the labels. The XamlCompilation attribute has the
 * card's XAML compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using SolveTia.ViewModels.CalibrationViewModels;

namespace SolveTia.Components.Cards.DatasCards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoseRateDatasCard : Syncfusion.Maui.Cards.SfCardView
    {
        public DoseRateDatasCard()
        {
            // The bindings are attached only after InitializeComponent has created the named
            // labels from the XAML; calling SetBinding earlier would hit null fields.
            InitializeComponent();
            TitleDatas.SetBinding(Label.TextProperty, new Binding("DoseRateTitleText", source: this));
            DatasTextLabel.SetBinding(Label.TextProperty, new Binding("DatasDoseRateInstantText", source: this));
            AverageTextLabel.SetBinding(Label.TextProperty, new Binding("DatasDoseRateAverageText", source: this));
        }

        /// <summary>
        /// The default value is null, so the title label stays blank until a page supplies text.
        /// OneWay lets a page's binding flow into the card, but values are never pushed back to the
        /// page's source.
        /// </summary>
        public static readonly BindableProperty DoseRateTitleTextProperty =
                BindableProperty.Create(nameof(DoseRateTitleText),
                typeof(string),
                typeof(DatasViewModel),
                defaultBindingMode: BindingMode.OneWay);

        public string DoseRateTitleText
        {
            get { return (string)GetValue(DoseRateTitleTextProperty); }
            set { SetValue(DoseRateTitleTextProperty, value); }
        }

        /// <summary>
        /// The label shows this string exactly as given, so units or rounding must be applied
        /// before it is assigned.
        /// </summary>
        public static readonly BindableProperty DatasDoseRateInstantTextProperty =
                BindableProperty.Create(nameof(DatasDoseRateInstantText),
                typeof(string),
                typeof(DatasViewModel),
                defaultBindingMode: BindingMode.OneWay);

        public string DatasDoseRateInstantText
        {
            get { return (string)GetValue(DatasDoseRateInstantTextProperty); }
            set { SetValue(DatasDoseRateInstantTextProperty, value); }
        }

        public static readonly BindableProperty DatasDoseRateInstantUnityTextProperty =
                BindableProperty.Create(nameof(DatasDoseRateInstantUnityText),
                typeof(string),
                typeof(DatasViewModel),
                defaultBindingMode: BindingMode.OneWay);

        public string DatasDoseRateInstantUnityText
        {
            get { return (string)GetValue(DatasDoseRateInstantUnityTextProperty); }
            set { SetValue(DatasDoseRateInstantUnityTextProperty, value); }
        }

        public static readonly BindableProperty DatasDoseRateAverageTextProperty =
                BindableProperty.Create(nameof(DatasDoseRateAverageText),
                typeof(string),
                typeof(DatasViewModel),
                defaultBindingMode: BindingMode.OneWay);

        public string DatasDoseRateAverageText
        {
            get { return (string)GetValue(DatasDoseRateAverageTextProperty); }
            set { SetValue(DatasDoseRateAverageTextProperty, value); }
        }
    }
}
