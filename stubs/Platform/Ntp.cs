// Stand-in for Yort.Ntp (NtpClient and its event args): a real SNTP (RFC 4330) client over UDP port 123 of the host it is given.
// The answer or the error (timeout after 5 s) is raised on the synchronization context that called BeginRequestTime, if any.
using System.Net;
using System.Net.Sockets;

namespace Yort.Ntp
{
    public class NtpTimeReceivedEventArgs : EventArgs
    {
        public NtpTimeReceivedEventArgs(DateTime currentTime, DateTime receivedAt) { CurrentTime = currentTime; ReceivedAt = receivedAt; }
        public DateTime CurrentTime { get; }   // network time (UTC) at ReceivedAt
        public DateTime ReceivedAt { get; }    // local clock (UTC) when the answer arrived
    }

    public class NtpNetworkErrorEventArgs : EventArgs
    {
        public NtpNetworkErrorEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; }
    }

    public class NtpClient
    {
        private static readonly DateTime Epoch = new(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly string _server;

        public NtpClient(string serverAddress) { _server = serverAddress; }

        public event EventHandler<NtpTimeReceivedEventArgs> TimeReceived;
        public event EventHandler<NtpNetworkErrorEventArgs> ErrorOccurred;

        public void BeginRequestTime()
        {
            var context = SynchronizationContext.Current;
            _ = Task.Run(async () =>
            {
                Action raise;
                try
                {
                    var (time, at) = await RequestAsync();
                    raise = () => TimeReceived?.Invoke(this, new NtpTimeReceivedEventArgs(time, at));
                }
                catch (Exception e)
                {
                    var error = e is OperationCanceledException ? new TimeoutException($"No answer from NTP server {_server}.") : e;
                    raise = () => ErrorOccurred?.Invoke(this, new NtpNetworkErrorEventArgs(error));
                }
                if (context != null) context.Post(_ => raise(), null); else raise();
            });
        }

        private async Task<(DateTime, DateTime)> RequestAsync()
        {
            var addresses = await Dns.GetHostAddressesAsync(_server);
            var address = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses.First();
            using var udp = new UdpClient(address.AddressFamily);
            udp.Connect(address, 123);
            var request = new byte[48];
            request[0] = 0x1B; // LI 0, version 3, mode 3 (client)
            var t1 = DateTime.UtcNow;
            WriteTimestamp(request, 40, t1);
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
            await udp.SendAsync(request, cts.Token);
            while (true)
            {
                var reply = (await udp.ReceiveAsync(cts.Token)).Buffer;
                var t4 = DateTime.UtcNow;
                if (reply.Length < 48 || (reply[0] & 7) != 4 || !reply.AsSpan(24, 8).SequenceEqual(request.AsSpan(40, 8))) continue;
                if (reply[1] == 0) throw new InvalidOperationException($"NTP server {_server} refused the request (kiss-o'-death).");
                var t2 = ReadTimestamp(reply, 32);
                var t3 = ReadTimestamp(reply, 40);
                var offset = ((t2 - t1) + (t3 - t4)) / 2;
                return (t4 + offset, t4);
            }
        }

        private static DateTime ReadTimestamp(byte[] b, int i)
        {
            ulong seconds = (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]);
            ulong fraction = (uint)(b[i + 4] << 24 | b[i + 5] << 16 | b[i + 6] << 8 | b[i + 7]);
            return Epoch.AddTicks((long)(seconds * TimeSpan.TicksPerSecond + (fraction * TimeSpan.TicksPerSecond >> 32)));
        }

        private static void WriteTimestamp(byte[] b, int i, DateTime t)
        {
            ulong ticks = (ulong)(t - Epoch).Ticks;
            ulong value = (ticks / TimeSpan.TicksPerSecond) << 32 | ((ticks % TimeSpan.TicksPerSecond) << 32) / TimeSpan.TicksPerSecond;
            for (int k = 7; k >= 0; k--) { b[i + k] = (byte)value; value >>= 8; }
        }
    }
}
