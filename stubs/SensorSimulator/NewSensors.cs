// The device stand-in: the new sensors' binary protocol ("trames": VallatraOp, VallatraBox, VallatraCRN, RDetect, RLight, RUSB, RSocket, RadConnect).
using System.Text;

namespace SensorSimulator;

/// <summary>Little-endian frame builder.</summary>
sealed class Fb
{
    readonly List<byte> _b = [];
    public Fb(byte op) => _b.Add(op);
    public Fb U8(int v) { _b.Add((byte)v); return this; }
    public Fb U16(int v) { _b.AddRange(BitConverter.GetBytes((ushort)v)); return this; }
    public Fb I32(int v) { _b.AddRange(BitConverter.GetBytes(v)); return this; }
    public Fb U32(uint v) { _b.AddRange(BitConverter.GetBytes(v)); return this; }
    public Fb F32(float v) { _b.AddRange(BitConverter.GetBytes(v)); return this; }
    public Fb F64(double v) { _b.AddRange(BitConverter.GetBytes(v)); return this; }
    public Fb Raw(IEnumerable<byte> v) { _b.AddRange(v); return this; }
    public Fb Str(string s) { _b.AddRange(Encoding.UTF8.GetBytes(s)); _b.Add(0); return this; }
    public byte[] Bytes => [.. _b];
}

public sealed class NewSensor : SimDevice
{
    public string Model { get; }
    public byte Product { get; }
    public byte Protocol { get; }
    // identity (kept by a factory reset)
    public byte Variant { get; set; }
    public int Increment { get; set; }
    public byte[] Firmware { get; } = [1, 2, 3, 4];
    public byte[] Mac { get; }
    public byte[] DevicePublicKey { get; } = new byte[32];
    // configuration (back to factory state on F6)
    public float Factor; public double EnergyFactor, DoseRateFactor; public int ConformityDate;
    public ushort RestitutionPeriod; public float Th1, Th2, DoseTh; public uint DoseDuration;
    public double OpRateL1, OpRateL2, OpDoseL1, OpDoseL2; public byte Language, RestitutionMode;
    public byte[] CryptoDevice = new byte[16], LicenceId = new byte[16]; public string Url = "", Ntp = "";
    public List<(byte Type, string Ssid)> Wifis = [];
    public float NoiseFactor; public int NoiseFactorDate; public ushort SamplingPeriod; public int ProductDate; public uint PresenceMs; public bool WifiOption;
    public byte DetectionLimit, Channel; public ushort Connections; public string Ssid = "";
    public uint UserId; public string UserName = ""; public float[] ControlTable = new float[501];
    // live state
    public bool Streaming { get; private set; }
    public double BaseCps { get; private set; }
    public long CumulatedCounts { get; private set; }
    public double CumulatedDose { get; private set; }
    public int Battery { get; private set; } = 96;
    bool _session, _booting;
    readonly ushort[] _histogram = new ushort[512];
    double _meanCps;
    int _tick;
    readonly List<byte> _rx = [];
    DateTime _lastRx;

    static readonly Dictionary<string, (byte product, byte protocol, byte variant, double cps)> Defs = new()
    {
        ["op"] = (0x05, 2, 0, 40), ["box"] = (0x03, 1, 10, 12), ["crn"] = (0x12, 1, 10, 25),
        ["rdetect"] = (0x0A, 2, 0, 8), ["rlight"] = (0x0B, 2, 0, 0), ["rusb"] = (0x0C, 2, 0, 0),
        ["rsocket"] = (0x13, 2, 0, 0), ["radnextgen"] = (0x06, 1, 20, 15),
    };

    public NewSensor(string model, int? protocol = null)
    {
        Model = model;
        var d = Defs[model];
        Product = d.product; Protocol = (byte)(protocol ?? d.protocol); Variant = d.variant; BaseCps = d.cps;
        Increment = 1200 + d.product;
        Mac = [0x24, 0x6F, 0x28, 0xA0, d.product, 0x01];
        Rng.NextBytes(DevicePublicKey);
        FactoryDefaults();
        Streaming = StreamsByDefault;
    }

    bool StreamsByDefault => Model is "op" or "box" or "crn" or "radnextgen";
    bool IsLights => Model is "rdetect" or "rlight" or "rusb" or "rsocket";
    public override string DeviceId => $@"USB\VID_10C4&PID_EA60\SIM{Model.ToUpperInvariant()}{Increment:D6}";

    void FactoryDefaults()
    {
        Factor = 1f; EnergyFactor = 1; DoseRateFactor = 1; ConformityDate = 0;
        RestitutionPeriod = 600; Th1 = 1f; Th2 = 5f; DoseTh = 100f; DoseDuration = 3600;
        OpRateL1 = 2; OpRateL2 = 20; OpDoseL1 = 100; OpDoseL2 = 1000; Language = 0; RestitutionMode = 0x10;
        CryptoDevice = new byte[16]; LicenceId = new byte[16]; Url = ""; Ntp = ""; Wifis = [];
        NoiseFactor = 1.5f; NoiseFactorDate = 0; SamplingPeriod = 60; ProductDate = 1672531200; PresenceMs = 30000; WifiOption = true;
        DetectionLimit = 5; Channel = 6; Connections = 4; Ssid = "FENBETOR_Detect_" + (Increment % 100).ToString("D2");
        UserId = 0; UserName = ""; for (int i = 0; i < 501; i++) ControlTable[i] = 27.5f + i * 0.01f;
    }

    // ---------- identification ----------
    byte[] Identification()
    {
        var f = new Fb(0xF0).U8(Protocol).U8(Product).U8(Variant).I32(Increment).Raw(Firmware).Raw(Mac);
        switch (Model)
        {
            case "op":
                f.U8(Language).U8(RestitutionMode).F64(EnergyFactor).F64(DoseRateFactor).I32(ConformityDate)
                 .F64(OpRateL1).F64(OpRateL2).F64(OpDoseL1).F64(OpDoseL2).U16(2048).U16(120).U16(800).U8(1)
                 .Raw(CryptoDevice).Raw(LicenceId).Str(Url);
                if (Protocol >= 2) f.Str(Ntp);
                WifiList(f);
                break;
            case "box":
                f.F32(Factor).I32(ConformityDate).U16(RestitutionPeriod).F32(Th1).F32(Th2).F32(DoseTh).U32(DoseDuration)
                 .Raw(LicenceId).Str(Url).Str(Ntp);
                WifiList(f);
                break;
            case "crn":
                f.F32(Factor).I32(ConformityDate).F32(NoiseFactor).I32(NoiseFactorDate).U16(SamplingPeriod).U16(RestitutionPeriod)
                 .I32(ProductDate).U32(PresenceMs).U8(0).U8(WifiOption ? 1 : 0).Raw(LicenceId).Str(Url).Str(Ntp);
                WifiList(f);
                break;
            case "radnextgen":
                f.F32(Factor).I32(ConformityDate).I32(ProductDate).U8(100 - Math.Min(99, _tick / 600)).I32((int)UserId).Str(UserName);
                break;
            case "rdetect":
                f.U8(DetectionLimit);
                if (Protocol >= 2) f.U8(Channel).U16(Connections);
                f.Str(Ssid);
                break;
            case "rlight": case "rsocket":
                if (Protocol >= 2 || Model == "rsocket") f.U8(Channel).U16(Connections);
                f.Str(Ssid);
                break;
            case "rusb":
                if (Protocol >= 2) f.U8(Channel).U16(Connections);
                break;
        }
        return f.Bytes;
    }

    void WifiList(Fb f)
    {
        f.U8(Wifis.Count);
        foreach (var w in Wifis) f.U8(w.Type).Str(w.Ssid);
    }

    // ---------- requests ----------
    public override void OnBytes(byte[] data)
    {
        if (_rx.Count > 0 && (DateTime.UtcNow - _lastRx).TotalMilliseconds > 500) _rx.Clear(); // stale partial request
        _lastRx = DateTime.UtcNow;
        _rx.AddRange(data);
        while (_rx.Count > 0)
        {
            var b = _rx.ToArray();
            int len = RequestLength(b);
            if (len < 0) { _rx.Clear(); return; }   // unknown opcode: dropped, as a device would
            if (len == 0) return;                    // wait for the rest
            _rx.RemoveRange(0, len);
            Handle(b[..len]);
        }
    }

    static int Strings(byte[] b, int start, int count)
    {
        int i = start;
        for (int n = 0; n < count; n++)
        {
            int z = Array.IndexOf(b, (byte)0, i);
            if (z < 0) return 0;
            i = z + 1;
        }
        return i;
    }

    int Fixed(byte[] b, int n) => b.Length >= n ? n : 0;

    int RequestLength(byte[] b)
    {
        switch (b[0])
        {
            case 0xF0: case 0xD2: case 0xDE: case 0xFE: case 0xF4: case 0xF6: case 0xF8: case 0xFA: case 0xA4: return 1;
            case 0xF2: return Fixed(b, 7);
            case 0xCC: return Fixed(b, 5);
            case 0xCA: return Fixed(b, 3);
            case 0xC6: return Fixed(b, 6);
            case 0xB6: return Fixed(b, 4);
            case 0xC8: case 0xE2: return Strings(b, 1, 1);
            case 0xCE: return Fixed(b, Model == "op" ? 17 : 5);
            case 0x92: return Fixed(b, 2005);
            case 0x90: return Fixed(b, Model switch { "op" => 33, "box" => 17, "crn" => 13, _ => 2 });
            case 0xC4: return Model == "op" ? Fixed(b, 2) : b.Length > 5 ? Strings(b, 5, 1) : 0;
            case 0xC2: return Model == "op" ? (b.Length > 65 ? Strings(b, 65, 1) : 0) : Fixed(b, 5);
            case 0xB0:
                if (Model == "crn") return Fixed(b, 2);
                return Protocol >= 2 ? (b.Length > 4 ? Strings(b, 4, 1) : 0) : Strings(b, 1, 1);
            case 0xB4: return Protocol >= 2 || Model == "rsocket" ? (b.Length > 4 ? Strings(b, 4, 1) : 0) : Strings(b, 1, 1);
            case 0xB2:
            {
                if (b.Length < 2) return 0;
                int i = 2;
                for (int n = 0; n < b[1]; n++)
                {
                    if (i >= b.Length) return 0;
                    int type = b[i];
                    i = Strings(b, i + 1, 1 + (type == 1 ? 1 : type == 2 ? 3 : 0));
                    if (i == 0) return 0;
                }
                return i;
            }
            case 0xE0: return b.Length; // licence id + public key, sent in one write
            default: return -1;
        }
    }

    void Ok(byte op) => Port.Send([op]);
    void NotOk(byte op, byte type, byte[] req) => Port.Send([(byte)(op | 1), type, .. req]);
    void Log(string text) => Port.Send("I " + text + "\n");

    static string Z(byte[] b, int start) { int z = Array.IndexOf(b, (byte)0, start); return Encoding.UTF8.GetString(b, start, (z < 0 ? b.Length : z) - start); }

    void Handle(byte[] r)
    {
        byte op = r[0];
        switch (op)
        {
            case 0xF0:
                _session = true;
                Port.Send(Identification());
                return;
            case 0xD2: if (Model is not ("rlight" or "rusb" or "rsocket")) Streaming = true; return;
            case 0xDE: Streaming = false; return;
            case 0xFE: Streaming = false; return;
            case 0xA4: if (Model == "op") Port.Send(new Fb(0xA4).Raw(ControlTable.SelectMany(BitConverter.GetBytes)).Bytes); return;
            case 0xF8:
                Later(Model == "radnextgen" ? 3000 : 1000, () => { if (FailSelfTest) NotOk(0xF8, 3, r); else Ok(0xF8); });
                return;
            case 0xFA:
                Later(1000, () => { if (FailSelfTest) Port.Send([0xFB, 3, SelfTestFailCode]); else Ok(0xFA); });
                Later(1200, () => Port.Send((FailSelfTest ? "E selftest: failed, code " + SelfTestFailCode.ToString("X2") : "I selftest: ok") + "\n"));
                return;
        }
        if (RefuseWrites) { NotOk(op, 3, r); return; }
        if (!Apply(r)) { NotOk(op, 1, r); return; }
        if (op == 0xE0) Port.Send([0xE0, .. DevicePublicKey]); else Ok(op);
        Log($"command 0x{op:X2} applied");
        if (op == 0xF4) Reboot();
        if (op == 0xF6) { FactoryDefaults(); Reboot(); }
    }

    static bool Valid(double v, double max) => double.IsNaN(v) || (v > 0 && v <= max);

    /// <summary>Keeps an accepted write in the device state; false = parameter error.</summary>
    bool Apply(byte[] r)
    {
        switch (r[0])
        {
            case 0xF4: case 0xF6: return true;
            case 0xF2:
                if (r[1] != Product) return false;
                Variant = r[2]; Increment = BitConverter.ToInt32(r, 3); return true;
            case 0xCC: ConformityDate = BitConverter.ToInt32(r, 1); return true;
            case 0xCA:
            {
                ushort p = BitConverter.ToUInt16(r, 1);
                if (p == 0) return false;
                RestitutionPeriod = p; return true;
            }
            case 0xC6: PresenceMs = BitConverter.ToUInt32(r, 1); return true;
            case 0xC8: Ntp = Z(r, 1); return true;
            case 0xE2: Url = Z(r, 1); return true;
            case 0xCE:
                if (Model == "op")
                {
                    double e = BitConverter.ToDouble(r, 1), d = BitConverter.ToDouble(r, 9);
                    if (!Valid(e, 10) || !Valid(d, 10)) return false;
                    if (!double.IsNaN(e)) EnergyFactor = e;
                    if (!double.IsNaN(d)) DoseRateFactor = d;
                    return true;
                }
                else
                {
                    float f = BitConverter.ToSingle(r, 1);
                    if (!(f > 0 && f <= 10)) return false;
                    Factor = f; return true;
                }
            case 0x90:
                switch (Model)
                {
                    case "op":
                    {
                        var v = Enumerable.Range(0, 4).Select(i => BitConverter.ToDouble(r, 1 + 8 * i)).ToArray();
                        if (v.Any(x => !Valid(x, 1e9))) return false;
                        if (!double.IsNaN(v[0])) OpRateL1 = v[0];
                        if (!double.IsNaN(v[1])) OpRateL2 = v[1];
                        if (!double.IsNaN(v[2])) OpDoseL1 = v[2];
                        if (!double.IsNaN(v[3])) OpDoseL2 = v[3];
                        return true;
                    }
                    case "box":
                    {
                        float a = BitConverter.ToSingle(r, 1), b = BitConverter.ToSingle(r, 5), c = BitConverter.ToSingle(r, 9);
                        if (!Valid(a, 1e9) || !Valid(b, 1e9) || !Valid(c, 1e12)) return false;
                        if (!float.IsNaN(a)) Th1 = a;
                        if (!float.IsNaN(b)) Th2 = b;
                        if (!float.IsNaN(c)) DoseTh = c;
                        DoseDuration = BitConverter.ToUInt32(r, 13);
                        return true;
                    }
                    case "crn":
                    {
                        float f = BitConverter.ToSingle(r, 5);
                        if (!(f > 0)) return false;
                        NoiseFactorDate = BitConverter.ToInt32(r, 1); NoiseFactor = f; return true;
                    }
                    case "rdetect": DetectionLimit = r[1]; return true;
                    default: return false;
                }
            case 0x92:
                for (int i = 0; i < 501; i++) ControlTable[i] = BitConverter.ToSingle(r, 1 + 4 * i);
                return true;
            case 0xC4:
                if (Model == "op")
                {
                    if (r[1] is not (0x10 or 0x20 or 0x30)) return false;
                    RestitutionMode = r[1]; return true;
                }
                UserId = BitConverter.ToUInt32(r, 1); UserName = Z(r, 5); return true;
            case 0xC2:
                if (Model == "op")
                {
                    CryptoDevice = r[1..17]; LicenceId = r[17..33]; Url = Z(r, 65); return true;
                }
                ProductDate = BitConverter.ToInt32(r, 1); return true;
            case 0xB0:
                if (Model == "crn") { WifiOption = r[1] != 0; return true; }
                return Wireless(r);
            case 0xB4: case 0xB6: return Wireless(r);
            case 0xB2:
            {
                var list = new List<(byte, string)>();
                int i = 2;
                for (int n = 0; n < r[1]; n++)
                {
                    byte type = r[i];
                    string ssid = Z(r, i + 1);
                    if (ssid.Length == 0 || type is < 1 or > 3) return false;
                    list.Add((type, ssid));
                    i = Strings(r, i + 1, 1 + (type == 1 ? 1 : type == 2 ? 3 : 0));
                }
                Wifis = list; return true;
            }
            case 0xE0:
                if (r.Length < 17) return false;
                LicenceId = r[1..17]; return true;
            default: return false;
        }
    }

    bool Wireless(byte[] r)
    {
        bool withSettings = Protocol >= 2 || Model == "rsocket" || Model == "rusb";
        if (withSettings)
        {
            Channel = r[1]; Connections = BitConverter.ToUInt16(r, 2);
            if (Model != "rusb") Ssid = Z(r, 4);
        }
        else Ssid = Z(r, 1);
        return Model != "rusb" ? Ssid.Length > 0 : true;
    }

    void Reboot()
    {
        _booting = true; Streaming = false;
        Later(2000, () => { _booting = false; Streaming = StreamsByDefault; Log($"boot: product {Product:X2} firmware {string.Join('.', Firmware)}"); });
    }

    public override void OnHostGone()
    {
        _session = false; _rx.Clear(); Streaming = StreamsByDefault;
    }

    // ---------- data stream ----------
    public override void Tick()
    {
        _tick++;
        BaseCps = Math.Clamp(BaseCps * (1 + 0.02 * Gauss()), Defs[Model].cps * 0.8, Defs[Model].cps * 1.2);
        int cps = Poisson(BaseCps);
        _meanCps = _meanCps == 0 ? cps : _meanCps * 0.9 + cps * 0.1;
        double rate = cps * 0.01 * (Model == "op" ? DoseRateFactor : Factor); // µSv/h
        CumulatedCounts += cps;
        CumulatedDose += rate / 3600;
        if (_tick % 300 == 0 && Battery > 5) Battery--;
        if (!_session || _booting) return;
        if (_tick % 5 == 0 && Model is "op" or "rdetect" or "rlight" or "rusb")
            Port.Send(Model == "op" ? new Fb(0xD0).U8(1).U32(0).U8(Battery).Bytes : new Fb(0xD0).U8(0).U32(0).Bytes);
        if (!Streaming) return;
        double temp = 23.5 + 0.3 * Math.Sin(_tick / 60.0);
        switch (Model)
        {
            case "op":
                Array.Clear(_histogram); // the counts of this second only
                for (int i = 0; i < cps; i++)
                {
                    int ch = Rng.NextDouble() < 0.35 ? (int)(252 / EnergyFactor + 12 * Gauss()) : (int)(-60 * Math.Log(1 - Rng.NextDouble()));
                    if (ch is >= 0 and < 512 && _histogram[ch] < ushort.MaxValue) _histogram[ch]++;
                }
                var f = new Fb(0xD2).U8(1).U32(0).U8(Battery).I32(Now).F32((float)rate).F32((float)(rate * 1.05))
                    .Raw(BitConverter.GetBytes(cps)[..3]).Raw(BitConverter.GetBytes(CumulatedCounts * 1000)[..5]).U8(0);
                foreach (var h in _histogram) f.U16(h);
                Port.Send(f.F32((float)temp + 4).F32(29.1f).U8(1).U16(2910).Bytes);
                break;
            case "box":
                Port.Send(new Fb(0xD2).U8(0).U32(0).I32(Now).U32((uint)cps).F32((float)rate).F32((float)temp).Bytes);
                break;
            case "crn":
                Port.Send(new Fb(0xD2).U8(0).U32(0).I32(Now).U32((uint)cps).F32((float)(_meanCps * NoiseFactor)).Bytes);
                break;
            case "radnextgen":
                Port.Send(new Fb(0xD2).U8(0).U8(0b1000_0000).I32(Now).I32(cps).I32(1).F64(rate)
                    .Raw(BitConverter.GetBytes(CumulatedCounts)).F64(CumulatedDose).F32((float)temp).U8(Battery).Bytes);
                break;
            case "rdetect":
                Port.Send(new Fb(0xD2).U8(0).U32(0).I32(Now).U8(Math.Min(cps, 255)).U8(0).U8(0).U8(0).Bytes);
                break;
        }
    }
}
