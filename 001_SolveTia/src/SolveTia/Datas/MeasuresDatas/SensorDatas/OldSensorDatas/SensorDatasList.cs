/*
 * Process-wide store of received count-rate and dose-rate readings, each with a local timestamp,
 * kept as three parallel lists that grow and clear together. Measure reads the last entry of the
 * count-rate and dose-rate lists as its per-second sample for old sensors.
 */
namespace SolveTia.Datas.MeasuresDatas;

public class SensorDatasList
{
    public static SensorDatasList Instance { get; } = new();

    public List<double?> CountRateList { get; set; }

    public List<double?> DoseRateList { get; set; }
    
    public List<string> DateTimeList { get; set; }

    public int NumberOfDatas { get; set; }

    public SensorDatasList()
    {
        CountRateList = new List<double?>();
        DoseRateList = new List<double?>();
        DateTimeList = new List<string>();
        NumberOfDatas = 0;
    }

    /// <summary>
    /// Every call adds one item to each list, so the three lists stay index-aligned and
    /// NumberOfDatas equals their length.
    /// </summary>
    public void AddDatasList(double count, double dose)
    {
        CountRateList.Add(count);
        DoseRateList.Add(dose);
        DateTimeList.Add(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
        NumberOfDatas++;
    }

    public void ClearDatasList()
    {
        CountRateList.Clear();
        DoseRateList.Clear();
        DateTimeList.Clear();
        NumberOfDatas = 0;
    }
}
