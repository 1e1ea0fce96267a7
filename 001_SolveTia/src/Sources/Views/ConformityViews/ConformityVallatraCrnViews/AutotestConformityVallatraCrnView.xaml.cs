/*
 * Code-behind for an autotest conformity screen that binds to the shared view model only when the
 * sensor check passes; its click handlers forward to that view model, a disconnection helper and a
 * checklist popup singleton.
 */
using SolveTia.Appli;
using SolveTia.Resources.Strings;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels;
using SolveTia.Views.ConformityViews.ConformityVallatraCrnViews.ConformityVallatraCrnPopups;

namespace SolveTia.Views.ConformityViews.ConformityVallatraCrnViews {
    public partial class AutotestConformityVallatraCrnView : ContentView {
        public static AutotestConformityVallatraCrnView Instance { get; } = new AutotestConformityVallatraCrnView();

        public AutotestConformityVallatraCrnView() {
            InitializeComponent();

            // When the check returns false, no binding context is assigned here.
            if(SensorsChecker.IsVallatraCrn()) {
                BindingContext = AutotestConformityVallatraCrnViewModel.Instance;
            }
        }

        /// <summary>
        /// Uses the view model singleton rather than BindingContext, so it still runs when the
        /// constructor skipped the binding.
        /// </summary>
        private void EditConformityReport(object sender, EventArgs e) {
            AutotestConformityVallatraCrnViewModel.Instance.ShowMeasurePopup();
        }

        private async void Disconnect_Clicked(object sender, EventArgs e)
        {
            await Disconnection.Disconnect();
        }

        private void OpenCheckList(object sender, EventArgs e) {
            CheckListConformityVallatraCrnPopUp.Instance.Show(false);
        }
    }
}
