/*
 * Sends the operator's ID and name to a RadNextGen sensor and shows the result in
 * ValidationMessage. The sequence is 0xde, then the operator frame built by SerializeOperator,
 * then a 1-second wait. The sensor's last reply is then checked, and 0xd2 is sent whatever the
 * result.
 */
using SolveTia.Resources.Strings;
using SolveTia.Sensors.Trames;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersRadNextGenViewModels
{
    public class OperatorRadNextGenViewModel : BaseViewModel
    {
        public static OperatorRadNextGenViewModel Instance { get; } = new OperatorRadNextGenViewModel();

        // UserId //////////////////////////////////////////////////////////
        public string UserId
        {
            get => GetValue<string>(nameof(UserId));
            set => SetValue(value, nameof(UserId));
        }

        // Operator //////////////////////////////////////////////////////////
        public string OperatorName
        {
            get => GetValue<string>(nameof(OperatorName));
            set => SetValue(value, nameof(OperatorName));
        }

        // Validation Message ////////////////////////////////////////////////
        public string ValidationMessage
        {
            get => GetValue<string>(nameof(ValidationMessage));
            set => SetValue(value, nameof(ValidationMessage));
        }

        #region methodes

        // Send Operator to sensor //////////////////////////////////////////////////

        public async Task SendUserToSensor()
        {
            // An empty operator name sends nothing and leaves the message unchanged.
            if (!string.IsNullOrEmpty(OperatorName))
            {
                // UserId must parse as an unsigned 32-bit number: "42" passes, while "-1", "abc"
                // or a value above 4294967295 shows the error and nothing is sent.
                if (!uint.TryParse(UserId, out uint userId))
                {
                    ValidationMessage = AppRes.OperatorRadNextGenView_ValidationMessage_ErrorDuringSave;
                    return;
                }
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xde, null, null));
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeOperator(userId, OperatorName));
                // The wait lets the sensor's reply reach LastTrameResponse before
                // ResultOfOperatorSender reads it; its true or false result is not used here.
                await Task.Delay(1000);
                await ResultOfOperatorSender();
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xd2, null, null));
            }
        }

        // Verify Ull response ///////////////////////////////////////////////////

        public async Task<bool> ResultOfOperatorSender()
        {
            // Only a reply that exists and is OK counts as a successful registration; anything
            // else shows the save error.
            if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
            {
                ValidationMessage = AppRes.OperatorRadNextGenView_ValidationMessage_OperatorSuccesfulRegister;
                return await Task.FromResult(true);
            }
            else
            {
                ValidationMessage = AppRes.OperatorRadNextGenView_ValidationMessage_ErrorDuringSave;
                return await Task.FromResult(false);
            }
        }
        #endregion

        #region constructor
        public OperatorRadNextGenViewModel()
        {}
        #endregion
    }
}
