/*
 * Code-behind whose pairing handler sends a serialized 0xFE frame over the session USB service,
 * then asks the shared view model singleton to pair the sensor.
 */
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraCrnViewModels;
using SolveTia.Sensors.Trames;

namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraCrnViews;

public partial class VallatraWebWithVallatraCrnView : ContentView
{
	public VallatraWebWithVallatraCrnView()
	{
		InitializeComponent();

        // Every instance of this view binds to the same singleton, so they share its state.
        BindingContext = VallatraWebWithVallatraCrnViewModel.Instance;

    }

    private async void AppairVallatraCrnToVallatraWeb(object sender, EventArgs e)
    {
        // send 254 to vallatra

        byte[] trame = TramesService.Instance.Serialize(0xFE);

        await GlobalSession.Instance.UsbService.SendToSensor(trame);

        // Runs only after the USB send completes; if the send throws, pairing is skipped.
        await VallatraWebWithVallatraCrnViewModel.Instance.PairSensor();
    }
}
