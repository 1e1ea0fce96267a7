// The device stand-in: the old VallatraBox (FTDI serial, "FF FF <id>" frames carrying JSON).
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SensorSimulator;

public sealed class OldBox : SimDevice
{
    public int VallatraId { get; set; } = 0x30A17;
    public string Type { get; set; } = "30500";
    public string Version { get; set; } = "1.2.9";
    public string Mac { get; set; } = "24.6F.28.B0.0A.17";
    public double Factor = 1, TH1 = 1, TH2 = 5, DoseTh = 100; public int DoseDuration = 3600, LastCal;
    public string Distant = "", Local = "", ZeroKey = "", WebApp = "";
    public List<string> Wifi = [];
    public bool Streaming { get; private set; }
    public long CumulatedCounts { get; private set; }
    public double CumulatedDose { get; private set; }
    double _baseCps = 12;
    int _duration;
    readonly List<byte> _rx = [];

    public override string DeviceId => $@"USB\VID_0403&PID_6001\SIMBOXOLD{VallatraId:X5}";

    public override void OnBytes(byte[] data)
    {
        _rx.AddRange(data);
        while (_rx.Count >= 3)
        {
            int start = IndexOfHeader(0);
            if (start < 0) { _rx.RemoveRange(0, _rx.Count - 2); return; }
            if (start > 0) _rx.RemoveRange(0, start);
            if (_rx.Count < 3) return;
            byte id = _rx[2];
            if (id == 0x01) { _rx.RemoveRange(0, 3); SendFrame(0x01, Settings()); continue; }
            if (id == 0x03) { _rx.RemoveRange(0, 3); Streaming = !Streaming; continue; }
            if (id != 0x02) { _rx.RemoveRange(0, 3); continue; }
            int end = JsonEnd(3);
            if (end < 0) return; // the rest of the JSON is still on its way
            var json = Encoding.UTF8.GetString([.. _rx.GetRange(3, end - 3)]);
            _rx.RemoveRange(0, end);
            Write(json);
        }
    }

    int IndexOfHeader(int from)
    {
        for (int i = from; i + 1 < _rx.Count; i++) if (_rx[i] == 0xFF && _rx[i + 1] == 0xFF) return i;
        return -1;
    }

    /// <summary>End index (exclusive) of the JSON object starting at or after 'from', -1 if incomplete.</summary>
    int JsonEnd(int from)
    {
        int depth = 0; bool str = false, esc = false, started = false;
        for (int i = from; i < _rx.Count; i++)
        {
            char c = (char)_rx[i];
            if (str) { if (esc) esc = false; else if (c == '\\') esc = true; else if (c == '"') str = false; continue; }
            if (c == '"') str = true;
            else if (c == '{') { depth++; started = true; }
            else if (c == '}' && --depth == 0 && started) return i + 1;
        }
        return -1;
    }

    void Write(string json)
    {
        JObject o;
        try { o = JObject.Parse(json); } catch (JsonException) { return; }
        if (RefuseWrites) { SendFrame(0x02, JsonConvert.SerializeObject(new { factor = Factor, TH1, TH2 })); return; } // acknowledged with the values kept
        double D(string k, double v) => o[k] is { Type: JTokenType.Float or JTokenType.Integer } t ? (double)t : v;
        string S(string k, string v) => o[k] is { Type: JTokenType.String } t ? (string)t! : v;
        Factor = D("factor", Factor); TH1 = D("TH1", TH1); TH2 = D("TH2", TH2);
        DoseTh = D("cumul_dose_th", DoseTh); DoseDuration = (int)D("cumul_dose_dur", DoseDuration); LastCal = (int)D("last_cal", LastCal);
        Distant = S("distant", Distant); Local = S("local", Local); ZeroKey = S("zero_key", ZeroKey); WebApp = S("web_app", WebApp);
        if (o["wifi"] is JArray w) Wifi = w.Select(x => x is JObject n ? (string?)n["S"] : (string?)x).Where(s => !string.IsNullOrEmpty(s)).Select(s => s!).ToList();
        SendFrame(0x02, o.ToString(Formatting.None));
    }

    string Settings() => JsonConvert.SerializeObject(new Dictionary<string, object>
    {
        ["wifi"] = Wifi, ["factor"] = Factor, ["TH1"] = TH1, ["TH2"] = TH2, ["cumul_dose_th"] = DoseTh, ["cumul_dose_dur"] = DoseDuration,
        ["vallatra_id"] = VallatraId.ToString(), ["type"] = Type, ["distant"] = Distant, ["local"] = Local, ["zero_key"] = ZeroKey,
        ["webApp"] = WebApp, ["mac"] = Mac, ["version"] = Version, ["last_cal"] = LastCal,
    });

    void SendFrame(byte id, string json) => Port.Send([0xFF, 0xFF, id, .. Encoding.UTF8.GetBytes(json)]);

    /// <summary>A write whose JSON never completed is dropped once the app stops writing.</summary>
    public override void OnQuiet() => _rx.Clear();

    public override void OnHostGone() { Streaming = false; _rx.Clear(); }

    /// <summary>
    /// Counts are not measured here: each tick draws them from a simulated source whose mean drifts
    /// by about 2% per step and is held between 9.6 and 14.4 counts per second, around a start of
    /// 12. The dose and dose rate sent while streaming therefore follow only this random model,
    /// where a real sensor reports what it detects.
    /// </summary>
    public override void Tick()
    {
        _baseCps = Math.Clamp(_baseCps * (1 + 0.02 * Gauss()), 9.6, 14.4);
        int count = Poisson(_baseCps);
        double rate = count * 0.01 * Factor;
        CumulatedCounts += count; CumulatedDose += rate / 3600; _duration++;
        if (!Streaming) return;
        SendFrame(0x03, JsonConvert.SerializeObject(new Dictionary<string, object>
        {
            ["vallatra_id"] = VallatraId, ["timestamp"] = Now, ["duration"] = _duration, ["count"] = count,
            ["dose"] = Math.Round(CumulatedDose, 6), ["dose_rate"] = Math.Round(rate, 4),
        }));
    }
}
