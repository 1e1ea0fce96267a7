using SolveTia.Datas;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Resources.Strings;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels;
using System.Collections.ObjectModel;

namespace SolveTia.Views.ConformityViews.ConformityVallatraCrnViews.ConformityVallatraCrnComponents;

/// <summary>
/// List of measures, not static, bound to its own ItemSource
/// </summary>
public partial class MeasureConformityVallatraCrnListView : ContentView
{
    /// <summary>
    /// Re-write the ItemSource declared in CountRateConformityVallatraCrnViewModel to get his item in xaml
    /// </summary>
    public ObservableCollection<Measure> ItemSource
    {
        // This is null until a value is set or bound, because the default is null.
        get => (ObservableCollection<Measure>)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    } // ItemSource
    /// <summary>
    /// Only ItemSourceProperty is changed to this class
    /// </summary>
    public static readonly BindableProperty ItemSourceProperty =
        BindableProperty.Create(
            propertyName: nameof(ItemSource),
            returnType: typeof(ObservableCollection<Measure>),
            declaringType:
                typeof(CountRateConformityVallatraCrnViewModel),
                defaultValue: default,
                defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Bind the view model to this listview and bind his item source to the Item source declared here
    /// </summary>
    public MeasureConformityVallatraCrnListView()
    {
        InitializeComponent();
        // Every instance of this view shares the one view model instance, so XAML bindings without
        // their own source all read the same state.
        BindingContext = CountRateConformityVallatraCrnViewModel.Instance;

        // The explicit source points this binding at the view's own ItemSource. Without it, the
        // path would resolve against the view model set as BindingContext. It must run after
        // InitializeComponent, which creates MeasureTableList.
        MeasureTableList.SetBinding(ListView.ItemsSourceProperty, new Binding(
            path: nameof(ItemSource),
            mode: BindingMode.Default,
            source: this));
    } // MeasureConformityVallatraCrnListView

    public event EventHandler Clicked;

    private void ExportMeasureButton_Clicked(object sender, EventArgs e)
    {
        // The sender is this view, not the button. With no subscriber, nothing happens.
        Clicked?.Invoke(this, EventArgs.Empty);
    } // ExportMeasureButton_Clicked
} // MeasureConformityVallatraCrnListView
