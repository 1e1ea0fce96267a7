/*
 * Exposes an inner entry's text and the layout's hint as two-way bindable properties, so a page
 * binds EntryValue and HintValue instead of the inner controls. The constructor wires both links
 * after loading the markup.
 */
namespace SolveTia.Components.Entries;

public partial class EntryCompanyView : Syncfusion.Maui.Core.SfTextInputLayout
{
    public static readonly BindableProperty EntryValueProperty =
        BindableProperty.Create(
            nameof(EntryValue),
            typeof(string),
            typeof(ViewModels.ProfilViewModels.CompanyViewModel),
            defaultBindingMode: BindingMode.TwoWay);
    
    public string EntryValue
    {
        get => (string)GetValue(EntryValueProperty);
        set => SetValue(EntryValueProperty, value);
    }
    
    public static readonly BindableProperty HintValueProperty =
        BindableProperty.Create(nameof(HintValue),
            typeof(string),
            typeof(ViewModels.ProfilViewModels.CompanyViewModel),
            defaultBindingMode: BindingMode.TwoWay);
    
    public string HintValue
    {
        get => (string)GetValue(HintValueProperty);
        set => SetValue(HintValueProperty, value);
    }
    
    public EntryCompanyView()
    {
        InitializeComponent();
        // Source this resolves the path on this view rather than its BindingContext; it must
        // follow InitializeComponent, which sets Entry.
        Entry.SetBinding(Microsoft.Maui.Controls.Entry.TextProperty, new Binding(nameof(EntryValue), source: this));
        TextInputLayout.SetBinding(Syncfusion.Maui.Core.SfTextInputLayout.HintProperty, new Binding(nameof(HintValue), source: this));
    }
}
