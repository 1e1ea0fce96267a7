/*
 * Holds the text, progress percentage and button visibility of a sensor update popup, through one
 * shared instance. InitializePopUp resets it to a prompt naming the old sensor at 0 percent with
 * the button shown, and EndUpdate moves it to the end-of-update message at 100 percent with the
 * button hidden.
 */
namespace SolveTia.ViewModels.PopupViewModels
{
    public class PopupMajSensorViewModel : BaseViewModel
    {
        /// <summary>
        /// Created once, when the class is first used.
        /// </summary>
        public static PopupMajSensorViewModel Instance { get; } = new PopupMajSensorViewModel();

        public string Text
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public int ProgressPercent
        {
            get { return GetValue<int>(); }
            set { SetValue(value); }
        }

        public bool IsVisibleButton
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public void InitializePopUp()
        {
            // GlobalOldSensor is read from the global session here, so it must already be set; a
            // null sensor throws when SensorName is accessed.
            Text = Resources.Strings.AppRes.push_button_1 + GlobalSession.Instance.GlobalOldSensor.SensorName + Resources.Strings.AppRes.push_button_2;
            ProgressPercent = 0;
            IsVisibleButton = true;
        }

        public void EndUpdate()
        {
            Text = Resources.Strings.AppRes.end_update;
            ProgressPercent = 100;
            IsVisibleButton = false;
        }

        public PopupMajSensorViewModel()
        {
        }
        
    }
}
