using SolveTia.Datas.MeasuresDatas;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels;

namespace SolveTia.Components.ListViews;

public partial class MeasureListViewConformityVallatraOp : ContentView
{
    public MeasureListViewConformityVallatraOp()
    {
        InitializeComponent();
        // Every instance of this control binds to the same shared view model instance.
        BindingContext = DosimetryConformityVallatraOpViewModel.Instance;
        // The binding names this control as its source because BindingContext is the view model.
        // Without that, ItemsSource would look up ItemSource on the view model instead of this
        // property.
        MeasureTableList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding(nameof(ItemSource), source: this));
    }

    /// <summary>
    /// Evenement levé par la méthode ExportMeasureButton_Clicked.
    /// </summary>
    public event EventHandler? Clicked;
    
    /// <summary>
    /// Méthode qui lève l'événement Clicked.
    /// </summary>
    private void ExportMeasureButton_Clicked(object sender, EventArgs e)
    {
        // Handlers receive this control as sender, not the button, and empty event args.
        Clicked?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Enregistrement de la propriété ItemSource.
    /// </summary>
    public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(nameof(ItemSource),
        typeof(System.Collections.ObjectModel.ObservableCollection<Measure>),
        typeof(DosimetryConformityVallatraOpViewModel),
        defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Récupération et mise a jours de la propriété ItemSource.
    /// </summary>
    public System.Collections.ObjectModel.ObservableCollection<Measure> ItemSource
    {
        get => (System.Collections.ObjectModel.ObservableCollection<Measure>)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }
}
