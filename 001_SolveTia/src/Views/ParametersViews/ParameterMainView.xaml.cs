/*
 * Parameter scroll view that, when built, checks the session sensor's increment and opens an alert
 * popup if the increment is out of range. A shared instance is created eagerly, and ResetView
 * clears only the static ParameterPage slot.
 */
using System.Diagnostics.CodeAnalysis;

namespace SolveTia.Views.ParametersViews
{
    public partial class ParameterMainView : ScrollView
    {
        public static readonly ParameterMainView Instance = new ();
		public ParameterMainView()
        {
            InitializeComponent();
            InitView();
            if (GlobalSession.Instance.Sensor != null) { 
                // The bounds are inclusive, so 999999 passes while 1000000 or -1 opens the alert;
                // a null sensor skips the check.
                if(GlobalSession.Instance.Sensor.Increment < 0 || GlobalSession.Instance.Sensor.Increment > 999999)
                {
                    SolveTia.Components.Dialogs.AlertDialogPopupViewModel.Instance.OpenPopup(SolveTia.Resources.Strings.AppRes.serial_number_error, SolveTia.Resources.Strings.AppRes.serial_number_not_solvetia);
                }
            }
        }
        
        public void InitView()
        {
        }
        public static void ResetView()
        {
            ParameterPage = null;
        } 
        public static object ParameterPage { get; set; }
    }
}
