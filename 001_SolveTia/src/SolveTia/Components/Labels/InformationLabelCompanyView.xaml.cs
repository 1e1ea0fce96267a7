/*
 * Subclass of SmallTextCardLabel whose constructor only loads its own XAML markup.
 */
using Microsoft.Maui.Controls;

namespace SolveTia.Components.Labels
{
    public partial class InformationLabelCompanyView : SmallTextCardLabel
    {
        public InformationLabelCompanyView()
        {
            this.InitializeComponent();
        }
    }
}
