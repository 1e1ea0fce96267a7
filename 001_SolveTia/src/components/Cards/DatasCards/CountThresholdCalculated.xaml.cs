/*
 * Shows one count-threshold value in a card: text set on DatasCountThresholdText reaches
 * DatasTextLabel through a binding whose source is the card itself.
 */
using Microsoft.Maui.Controls;
using SolveTia.ViewModels.CalibrationViewModels;

namespace SolveTia.Components.Cards.DatasCards
{
    public partial class CountThresholdCalculated : Syncfusion.Maui.Cards.SfCardView
    {
        public CountThresholdCalculated()
        {
            InitializeComponent();
            // This must run after InitializeComponent, which creates DatasTextLabel from the XAML.
            // The path is a string, so renaming the property without updating it leaves the label
            // empty.
            DatasTextLabel.SetBinding(Label.TextProperty, new Binding("DatasCountThresholdText",source:this));
        }

        public static readonly BindableProperty DatasCountThresholdTextProperty =
                BindableProperty.Create(nameof(DatasCountThresholdText),
                typeof(string),
                typeof(DatasViewModel),
                defaultBindingMode: BindingMode.OneWay);

        public string DatasCountThresholdText
        {
            get { return (string)GetValue(DatasCountThresholdTextProperty); }
            set { SetValue(DatasCountThresholdTextProperty, value); }
        }
    }
}
