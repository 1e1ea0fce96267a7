/*
 * Builds a text block describing the connected sensor and lets the user copy it to the clipboard,
 * with the copy button briefly switching to a confirmed state. SetInformationsText checks sensor
 * kinds in a fixed order and fills Text from the first match. For two of those kinds it first
 * sends a request to the sensor and awaits it. CopyInformations reads that same Text, and
 * _isCopied is the one flag behind both button properties.
 */
using SolveTia.Resources.Strings;
using SolveTia.Sensors.Old.VallatraBoxOld;
using SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxOld;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.VallatraLights.RLight;
using SolveTia.Sensors.VallatraLights.RSocket;
using SolveTia.Sensors.VallatraLights.RUSB;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Stick;
using SolveTia.Sensors.Trames;
using SolveTia.Utils;
using SolveTia.Utils.Helpers;


namespace SolveTia.ViewModels.DiagnosticSensorViewModels
{
    public class InformationOldViewModel : BaseViewModel
    {
        public static readonly InformationOldViewModel Instance = new();


        /// <summary>
        /// True only during the 2-second window after a copy.
        /// </summary>
        bool _isCopied;

        public InformationOldViewModel()
        {
            _isCopied = false;
            UpdateCopyButton();
            // The task is not awaited, so the constructor returns before Text is filled.
            SetInformationsText();
        }

        public void ClearDatas()
        {
            Text = string.Empty;
        }

        public string Text { get => GetValue<string>(); set => SetValue(value); }

        /// <summary>
        /// The first matching branch wins; when no sensor kind matches, Text keeps its previous
        /// value.
        /// </summary>
        public async Task SetInformationsText()
        {
            if (SensorsChecker.IsVallatraOp())
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xF0));
                Text = VallatraOpInformationCreator.SetVallatraOpInformations();
            }
            else if (GlobalSession.Instance.GlobalOldSensor == VallatraBoxOldModel.Instance)
            {
                await VallatraBoxOldModel.Instance.UsbVallatraBoxOld.SendInformationsVallatraBox();
                Text = VallatraBoxOldInformationCreator.SetVallatraBoxInformations();
            }
            else if (SensorsChecker.IsRDetect())
            {
                Text = RDetectInformationCreator.SetRdetectInformations();
            }
            else if (SensorsChecker.IsRLight())
            {
                Text = RLightInformationCreator.SetRlightInformations();
            }
            else if (SensorsChecker.IsRUsb())
            {
                Text = RUsbInformationCreator.SetRusbInformations();
            }
            else if (SensorsChecker.IsRSocket())
            {
                Text = RSocketInformationCreator.SetRsocketInformations();
            }
            else if (GlobalSession.Instance.GlobalOldSensor == StickModel.Instance)
            {
                Text = StickInformationCreator.SetStickInformations();
            }
        }

        #region copyButton
        public string CopyButtonText => !_isCopied ? AppRes.copy : AppRes.copied;

        public string CopyButtonImage => !_isCopied ? "copy.png" : "valider.png";

        /// <summary>
        /// Both button properties are computed from _isCopied and have no setter, so the view only
        /// re-reads them when these notifications are raised.
        /// </summary>
        private void UpdateCopyButton()
        {
            OnPropertyChanged(nameof(CopyButtonText));
            OnPropertyChanged(nameof(CopyButtonImage));
        }

        /// <summary>
        /// A second call inside the 2 s window is not blocked. The first call's reset fires first
        /// and reverts the button while the later delay is still running.
        /// </summary>
        public async Task CopyInformations()
        {

            await Clipboard.SetTextAsync(Text);
            _isCopied = true;
            UpdateCopyButton();

            await Task.Delay(2000);

            _isCopied = false;
            UpdateCopyButton();

        }
        #endregion
    }
}
