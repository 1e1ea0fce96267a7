// The device stand-in: the VallatraStick (Atmel serial, ASCII lines "C1,...,1C", CAL_DATE / CAL commands).
using System.Globalization;
using System.Text;

namespace SensorSimulator;

public sealed class Stick : SimDevice
{
    public string IdHex { get; set; } = "00A1B2C3";
    public string Type { get; set; } = "0060100A"; // 1K
    public string Version { get; set; } = "2.1.0";
    public double Factor = 1.0;
    public int? CalibrationDate;
    public bool Scanning { get; private set; }
    public int Battery { get; private set; } = 87;
    double _baseCps = 15;
    int _tick;
    readonly List<byte> _rx = [];

    public override string DeviceId => $@"USB\VID_03EB&PID_2404\SIMSTICK{IdHex}";

    public override void OnBytes(byte[] data)
    {
        _rx.AddRange(data);
        // binary commands FF FF 01 / FF FF 03 are complete on their own
        while (_rx.Count >= 3 && _rx[0] == 0xFF && _rx[1] == 0xFF)
        {
            if (_rx[2] == 0x03) Scanning = !Scanning;
            _rx.RemoveRange(0, 3); // FF FF 01: the stick's next C1 line answers it
        }
    }

    /// <summary>ASCII commands have no terminator: one is complete when the app stops writing.</summary>
    public override void OnQuiet()
    {
        int ff = _rx.IndexOf(0xFF);
        var text = Encoding.ASCII.GetString([.. _rx.GetRange(0, ff < 0 ? _rx.Count : ff)]).Trim();
        _rx.RemoveRange(0, ff < 0 ? _rx.Count : ff);
        if (text.Length == 0) { OnBytes([]); return; }
        if (text == "CAL_DATE?")
            Line("CAL_DATE=" + (CalibrationDate?.ToString("D10") ?? "NULL"));
        else if (text.StartsWith("CAL_DATE:"))
        {
            if (!RefuseWrites && int.TryParse(text[9..], out var d) && d > 0) CalibrationDate = d;
            Line("CAL_DATE=" + (CalibrationDate?.ToString("D10") ?? "NULL"));
        }
        else if (text.StartsWith("CAL:"))
        {
            if (!RefuseWrites && double.TryParse(text[4..], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) && v > 0 && v <= 100000)
            {
                Factor = Math.Round(v / 10000, 4);
                Line("CAL=" + ((int)Math.Round(Factor * 10000)).ToString("D8"));
            }
            else Line("CAL=NULL");
        }
        OnBytes([]);
    }

    void Line(string s) => Port.Send(s + "\n");

    public override void OnHostGone() { Scanning = false; _rx.Clear(); }

    public override void Tick()
    {
        _tick++;
        _baseCps = Math.Clamp(_baseCps * (1 + 0.02 * Gauss()), 12, 18);
        double cps = Poisson(_baseCps);
        double rate = cps * 0.01 * Factor;
        if (_tick % 300 == 0 && Battery > 5) Battery--;
        double temp = 24.0 + 0.2 * Math.Sin(_tick / 60.0);
        var inv = CultureInfo.InvariantCulture;
        // one line a write, "\n" only: the app's model takes the text between two line ends
        Line(string.Join(',', "C1", cps.ToString("0.00", inv), rate.ToString("0.000", inv), temp.ToString("0.0", inv), Battery.ToString(inv),
            Factor.ToString("0.0000", inv), $"{IdHex}-{Type}", Version, Scanning ? "1" : "0", "1C"));
    }
}
