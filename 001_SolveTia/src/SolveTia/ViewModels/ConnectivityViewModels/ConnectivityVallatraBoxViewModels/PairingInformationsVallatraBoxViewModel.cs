/*
 * Exposes display values for the paired sensor, read from the global session and the shared
 * VallatraBox model. Each value is computed on every read, so the bound view only refreshes when
 * UpdateAll raises change notifications, which the network view model calls after a successful
 * wifi send.
 */
using SolveTia.Sensors.VallatraBox;
using SolveTia.Utils.Converters.UnitsConverters;

namespace SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;

public class PairingInformationsVallatraBoxViewModel : BaseViewModel
{
    public static PairingInformationsVallatraBoxViewModel Instance { get; } = new PairingInformationsVallatraBoxViewModel();


    public string SensorName => GlobalSession.Instance.Sensor.Name;

    public string WebUrl => VallatraBoxModel.Instance.WebUrl;

    public string OptionalNtp => VallatraBoxModel.Instance.OptionalNTP;

    public string RestitutionDatasTime => TimeToMaxUnitConverter.ConvertToMaxUnit(VallatraBoxModel.Instance.RestitutionDatas);

    /// <summary>
    /// An empty wifi list gives an empty string, since string.Join adds no separator.
    /// </summary>
    public string ListOfWifis => string.Join(", ", VallatraBoxModel.Instance.ListOfWifis);


    public void UpdateAll()
    {
        OnPropertyChanged(nameof(SensorName));
        OnPropertyChanged(nameof(WebUrl));
        OnPropertyChanged(nameof(OptionalNtp));
        OnPropertyChanged(nameof(RestitutionDatasTime));
        OnPropertyChanged(nameof(ListOfWifis));
    }
}
