/*
 * An Entry subclass whose constructor only loads its compiled XAML markup.
 */
namespace SolveTia.Components.Entries;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PasswordEntry : Microsoft.Maui.Controls.Entry
{
    public PasswordEntry() => InitializeComponent();
}
