/*
 * Checklist popup whose button handlers start the shared view model's self-test process or close
 * the popup.
 */
using SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels.ConformityRadNextGenPopupsViewModels;
using Syncfusion.Maui.Popup;

namespace SolveTia.Views.ConformityViews.ConformityRadNextGenViews.ConformityRadNextGenPopups
{
    public partial class CheckListConformityRadNextGenPopUp : SfPopup
    {
        #region Fields
        /// <summary>
        /// Built on first use of the class, so its constructor runs once here and binds to the
        /// shared view model.
        /// </summary>
        public static readonly CheckListConformityRadNextGenPopUp Instance = new CheckListConformityRadNextGenPopUp();
        #endregion
        public CheckListConformityRadNextGenPopUp()
        {
            InitializeComponent();
            // The same view model instance the self-test handler calls, so bindings and the
            // handler act on one object.
            this.BindingContext = CheckListConformityRadNextGenPopupViewModel.Instance;
        }

        #region MethodsClick

        private async void SentAutotestSensor(object sender, EventArgs e)
        {
             await CheckListConformityRadNextGenPopupViewModel.Instance.StartSelfTestProcess();
        }
        private void TerminateControls(object sender, EventArgs e)
        {
            // Both dismiss handlers close the popup the same way.
            this.Dismiss();
        }
        private void CloseButton_OnClicked(object sender, EventArgs e)
        {
            this.Dismiss();
        }
        #endregion
    }
}
