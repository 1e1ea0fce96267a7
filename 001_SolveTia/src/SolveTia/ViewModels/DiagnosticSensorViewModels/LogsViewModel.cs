/*
 * Mirrors the current sensor's log list for the view, both as a list and as a running text, and
 * shows the log block only when new sensors are detected. UpdateLogs is meant to run after each
 * new entry, since it appends only the last one to LogsText.
 */
using SolveTia.Utils.Helpers;

namespace SolveTia.ViewModels.DiagnosticSensorViewModels
{
    public class LogsViewModel : BaseViewModel
    {
        public static readonly LogsViewModel Instance = new();

        public LogsViewModel()
        {
            if (SensorsChecker.IsNewSensors())
            {
                LogListe = [];
                UpdateLogs();
            }
            UpdateBlockVisiblity();
        }

        public void ClearLogs()
        {
            LogListe = null;
            LogListe = [];
            if (GlobalSession.Instance.Sensor?.LogsList != null)
            {
                GlobalSession.Instance.Sensor.LogsList.Clear();
            }
            LogsText = string.Empty;
        }

        public bool IsVisibleBlock => SensorsChecker.IsNewSensors();

        private void UpdateBlockVisiblity()
        {
            OnPropertyChanged(nameof(IsVisibleBlock));
        }

        public string LogsText { get => GetValue<string>(); set => SetValue(value); }

        public List<string> LogListe { get => GetValue<List<string>>(); set => SetValue(value); }

        public void UpdateLogs()
        {
            try
            {
                LogListe = GlobalSession.Instance.Sensor.LogsList.ToList(); // copie : la vue voit une nouvelle liste à chaque log
                // With a null sensor nothing changes. With an empty log list, LogListe becomes the
                // empty copy and Last throws, so LogsText is left as is. The catch swallows both
                // cases.
                LogsText += " > " + LogListe?.Last();
            }
            catch (Exception) { }
        }
    }

}
