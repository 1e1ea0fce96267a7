/*
 * Runs a product self-test on the sensor. It disables the test button, sends a 0xFA frame, waits a
 * fixed 3 s, then judges the result from whatever response the sensor object holds at that moment.
 * The result stays on screen for 5 s before Result and Message are cleared and the button is
 * enabled again.
 */
using Microsoft.Maui.Graphics;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.Trames;

namespace SolveTia.ViewModels.DiagnosticSensorViewModels
{

    public class TestSensorViewModel : BaseViewModel
    {
        public static readonly TestSensorViewModel Instance = new();

        public TestSensorViewModel()
        {
            IsEnableButtonTest = true;

        }

        /// <summary>
        /// ButtonTestOpacity is computed, so the setter raises its change too; opacity is 0.5 while
        /// disabled and 1 otherwise.
        /// </summary>
        public bool IsEnableButtonTest { get => GetValue<bool>(); set { SetValue(value); OnPropertyChanged(nameof(ButtonTestOpacity)); } }

        public double ButtonTestOpacity => (!IsEnableButtonTest) ? 0.5 : 1;


        public string Result { get => GetValue<string>(); set => SetValue(value); }

        public Color ResultColor { get => GetValue<Color>(); set => SetValue(value); }

        public string Message { get => GetValue<string>(); set => SetValue(value); }

        public async Task TestProduct()
        {
            IsEnableButtonTest = false;
            Result = AppRes.diagnotic_product_starting;
            ResultColor = Color.FromHex("#13b7bb");


            // If this send throws, the method stops here and the button stays disabled.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xFA));
            await Task.Delay(3000);

            ResultOfTestProduct();

            await Task.Delay(5000);
            Result = "";
            Message = "";

            IsEnableButtonTest = true;
        }

        /// <summary>
        /// No stored response counts as a failure with no message. A response whose IsOK is false
        /// is a failure that shows the response's Message.
        /// </summary>
        public void ResultOfTestProduct()
        {
            if (GlobalSession.Instance.Sensor?.LastTrameResponse != null)
            {
                if (GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
                {
                    Result = AppRes.success_diagnostic_test_product;
                    ResultColor = Color.FromHex("#13b7bb");
                }
                else
                {
                    Result = AppRes.echec_diagnostic_test_product;
                    ResultColor = Color.FromHex("#e96b6f");
                    Message = GlobalSession.Instance.Sensor.LastTrameResponse.Message;
                }
            }
            else
            {
                Result = AppRes.echec_diagnostic_test_product;
                ResultColor = Color.FromHex("#e96b6f");
            }
        }
    }
}
