/*
 * Feeds hand-built frames to TramesService.DeserializeTrame, or through a pseudo-terminal
 * connected by the app's UsbService, to check how identifications, replies and data frames are cut
 * out of incoming bytes and what the app writes back. Ident builds identification frames from a
 * shared prefix and each product's tail. The serializer side is checked by comparing Serialize
 * output with expected bytes. Tests that set GlobalSession.Instance.Sensor clear it afterwards,
 * because the next test checks for a sensor that only its own identification should create.
 */
using System.Text;
using SensorSimulator;
using SolveTia.Appli;
using SolveTia.Sensors.RadNextGen;
using SolveTia.Sensors.Trames;
using SolveTia.Sensors.Trames.TrameTypes;

namespace SolveTia.Tests;

/// <summary>Frame rules the new sensors' parsers rest on (jobs_devices.md §3.2–3.4).</summary>
public class FrameTests
{
    /// <summary>The app runs first, as in the program: an identification opens its pages and its database (in the tests' data folder).</summary>
    public FrameTests() => AppFixture.Run("show");

    /// <summary>
    /// Encodes the text as ASCII hex followed by a zero byte, so Z("LAB") gives "4C414200".
    /// </summary>
    static string Z(string text) => Convert.ToHexString(Encoding.ASCII.GetBytes(text)) + "00";

    /// <summary>Identification F0: common prefix (serial PP VV-increment, firmware 1.2.3.4, MAC) then the product's own tail.</summary>
    static byte[] Ident(byte protocol, byte product, int increment, string tail) =>
        [0xF0, protocol, product, 0, .. BitConverter.GetBytes(increment), 1, 2, 3, 4, 0x24, 0x6F, 0x28, 0xA0, product, 1, .. Convert.FromHexString(tail.Replace(" ", ""))];

    /// <summary>
    /// Sixteen zero bytes written as 32 hex digits.
    /// </summary>
    const string Licence = "00000000000000000000000000000000";
    /// <summary>
    /// The URL and NTP host as zero-terminated strings, two single 01 bytes, then the
    /// zero-terminated "LAB".
    /// </summary>
    static readonly string Servers = Z("https://vw.example") + Z("pool.ntp.org") + "01" + "01" + Z("LAB");

    /// <summary>
    /// Each row holds a label shown on failure, the frame, and the increment the parsed sensor must
    /// report; each row uses a different increment so no other row's sensor can satisfy it.
    /// </summary>
    public static TheoryData<string, byte[], int> Identifications => new()
    {
        { "RDetect protocol 1", Ident(1, 0x0A, 11, "05" + Z("LAB")), 11 },
        { "RDetect protocol 2", Ident(2, 0x0A, 12, "05 06 0400" + Z("LAB")), 12 },
        { "RLight protocol 1", Ident(1, 0x0B, 13, Z("LAB")), 13 },
        { "RLight protocol 2", Ident(2, 0x0B, 14, "06 0400" + Z("LAB")), 14 },
        { "RUSB protocol 1", Ident(1, 0x0C, 15, ""), 15 },
        { "RUSB protocol 2", Ident(2, 0x0C, 16, "06 0400"), 16 },
        { "RSocket", Ident(2, 0x13, 17, "06 0400" + Z("LAB")), 17 },
        { "RadConnect", Ident(1, 0x06, 18, "0000803F 00F15365 00F15365 64 07000000" + Z("Alice")), 18 },
        { "VallatraBox with an NTP server", Ident(1, 0x03, 19, "0000803F 00F15365 5802 0000803F 0000A040 0000C842 100E0000" + Licence + Servers), 19 },
        { "VallatraCRN with an NTP server", Ident(1, 0x12, 20, "0000803F 00F15365 0000C03F 00F15365 3C00 5802 00F15365 30750000 00 01" + Licence + Servers), 20 },
        { "VallatraOp protocol 2 with an NTP server", Ident(2, 0x05, 21, "00 10" + new string('0', 2 * 58) + "01" + Licence + Licence + Servers), 21 },
    };

    [Theory]
    [MemberData(nameof(Identifications))]
    public async Task An_identification_frame_is_read_to_its_end_and_the_next_frame_after_it(string layout, byte[] frame, int increment)
    {
        byte[] log = Encoding.ASCII.GetBytes("I boot\n");
        try
        {
            // DeserializeTrame returns the count of bytes it consumed; consuming the whole frame
            // shows every field of the tail was parsed to its end.
            Assert.True(frame.Length == await TramesService.Instance.DeserializeTrame(frame), layout);
            Assert.Equal(increment, GlobalSession.Instance.Sensor?.Increment);
            // With a log line appended, the count covers both, so the next frame is found exactly
            // where the identification ends.
            Assert.Equal(frame.Length + log.Length, await TramesService.Instance.DeserializeTrame([.. frame, .. log]));
        }
        finally { GlobalSession.Instance.Sensor = null; }
    }

    /// <summary>
    /// Serialize pads three parameter bytes with three zeros, so F2 03 0A 01 is sent as F2 03 0A 01
    /// 00 00 00. The NOT-OK reply echoes that after its odd opcode F3 and the error type 01.
    /// </summary>
    [Theory]
    [InlineData(new byte[] { 0xF4 }, "F4", true, null)]                              // OK: the even opcode alone
    [InlineData(new byte[] { 0xF4 }, "F5 03 F4", false, TRAME_TYPE_ERROR.INTERNAL_PRODUCT_ERROR)]   // NOT-OK: odd opcode, error type, the request echoed
    [InlineData(new byte[] { 0xF2, 3, 10, 1 }, "F3 01 F2 03 0A 01 00 00 00", false, TRAME_TYPE_ERROR.PARAMETER_ERROR)]
    public async Task A_reply_is_ok_on_its_even_opcode_and_not_ok_with_the_error_type_on_the_odd_one(byte[] request, string replyHex, bool ok, TRAME_TYPE_ERROR? error)
    {
        var reply = Convert.FromHexString(replyHex.Replace(" ", ""));
        // A VallatraBox identification first, so that the reply has a sensor to be handed to.
        await TramesService.Instance.DeserializeTrame(Ident(1, 0x03, 1, "0000803F 00F15365 5802 0000803F 0000A040 0000C842 100E0000" + Licence + Servers));
        try
        {
            var sent = TramesService.Instance.Serialize(request[0], request.Length > 1 ? [request[1], request[2], request[3]] : null, null);
            Assert.Equal(request.Length == 1 ? request : [.. request, 0, 0, 0], sent);
            // With one byte missing, nothing is consumed: the parser waits for the echoed request
            // to be complete.
            if (!ok) Assert.Equal(0, await TramesService.Instance.DeserializeTrame(reply[..^1])); // the rest is still on its way

            Assert.Equal(reply.Length, await TramesService.Instance.DeserializeTrame(reply));
            Assert.Equal(ok, GlobalSession.Instance.Sensor!.LastTrameResponse.IsOK);
            Assert.Equal(error, GlobalSession.Instance.Sensor.LastTrameResponse.TypeError);
        }
        finally { GlobalSession.Instance.Sensor = null; }
    }

    /// <summary>
    /// Each cut splits the frame at that byte offset; the first part alone must create no sensor,
    /// and the second must complete the frame.
    /// </summary>
    [Theory]
    [InlineData(1, 9)]     // in the serial number
    [InlineData(0x03, 70)] // VallatraBox, in the URL
    [InlineData(0x03, 95)] // VallatraBox, in the Wi-Fi list
    [InlineData(0x0B, 20)] // RLight, before the SSID
    [InlineData(0x0B, 22)] // RLight, in the SSID, after a connection count with a zero byte
    public async Task A_frame_split_over_two_reads_is_read_once_it_is_whole(byte product, int cut)
    {
        var frame = product == 0x03
            ? Ident(1, 0x03, 33, "0000803F 00F15365 5802 0000803F 0000A040 0000C842 100E0000" + Licence + Servers)
            : Ident(2, 0x0B, 33, "06 0400" + Z("LAB"));
        using var sensor = await RawSensor.Plug();
        sensor.Port.Send(frame[..cut]);
        AppFixture.Run("wait 0.5");
        Assert.Null(GlobalSession.Instance.Sensor);

        sensor.Port.Send(frame[cut..]);
        AppFixture.Run("wait 0.5");
        Assert.Equal(33, GlobalSession.Instance.Sensor?.Increment);
    }

    [Fact]
    public async Task A_frame_that_cannot_be_read_clears_the_buffer_and_the_app_sends_DE_then_FE()
    {
        // A D2 frame: two zero bytes, a 4-byte timestamp, the count, the seconds that count
        // covers, then 29 zero bytes.
        static byte[] Datas(int counts, int seconds) =>
            [0xD2, 0, 0, .. BitConverter.GetBytes(1700000000), .. BitConverter.GetBytes(counts), .. BitConverter.GetBytes(seconds), .. new byte[29]];
        using var sensor = await RawSensor.Plug();
        sensor.Port.Send([0xF4]); // a reply before any identification: no sensor to hand it to
        AppFixture.Run("wait 0.5");
        // Read(200) collects what the app wrote within 200 ms.
        Assert.Equal(new byte[] { 0xDE, 0xFE }, sensor.Port.Read(200));

        sensor.Port.Send(Ident(1, 0x06, 7, "0000803F 00F15365 00F15365 64 07000000" + Z("Alice")));
        AppFixture.Run("wait 0.5");
        sensor.Port.Send(Datas(84, 2));
        AppFixture.Run("wait 0.5");
        // 84 counts over 2 s give 42 cps.
        Assert.Equal(42, RadNextGenModel.Instance.Cps);

        sensor.Port.Send(Datas(0, 1)); // no count in that second
        AppFixture.Run("wait 0.5");
        Assert.Equal(0, RadNextGenModel.Instance.Cps);
    }

    /// <summary>A bare pseudo-terminal listed as a new sensor, connected through the app's UsbService; the test writes the device's bytes.</summary>
    sealed class RawSensor : IDisposable
    {
        public Pty Port { get; } = new();

        /// <summary>
        /// Calls "show" so the app runs, lists the pseudo-terminal's slave path under a USB id
        /// through SOLVETIA_SERIAL_DEVICES, and connects on the main thread. The app's first byte
        /// must be F0, the opcode the identification frames start with.
        /// </summary>
        public static async Task<RawSensor> Plug()
        {
            AppFixture.Run("show");
            var raw = new RawSensor();
            Environment.SetEnvironmentVariable("SOLVETIA_SERIAL_DEVICES", $@"USB\VID_10C4&PID_EA60\RAW={raw.Port.SlavePath}");
            Assert.True(await MainThread.InvokeOnMainThreadAsync(GlobalSession.Instance.UsbService.ConnectSensor));
            Assert.Equal(new byte[] { 0xF0 }, raw.Port.Read(1000));
            return raw;
        }

        public void Dispose()
        {
            // Disconnects the app side first, then the USB service, the session's sensor, the
            // pseudo-terminal and the variable, so the next Plug starts with no sensor.
            MainThread.InvokeOnMainThreadAsync(Disconnection.Disconnect).Wait(TimeSpan.FromSeconds(10));
            GlobalSession.Instance.UsbService.Disconnect();
            GlobalSession.Instance.Sensor = null;
            Port.Dispose();
            Environment.SetEnvironmentVariable("SOLVETIA_SERIAL_DEVICES", null);
        }
    }
}
