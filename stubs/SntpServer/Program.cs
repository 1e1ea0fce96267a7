// Stand-in for the NTP server (pool.ntp.org or the one the user types) of the network diagnostic: an SNTP (RFC 4330) responder
// on 127.0.0.1 answering with this machine's clock. Usage: dotnet run --project stubs/SntpServer [-- <port>]  (default port 123).
using System.Net;
using System.Net.Sockets;

int port = args.Length > 0 ? int.Parse(args[0]) : 123;
var epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
using var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
Console.WriteLine($"SNTP server listening on 127.0.0.1:{port}");

while (true)
{
    var received = await udp.ReceiveAsync();
    var receivedAt = DateTime.UtcNow;
    var request = received.Buffer;
    if (request.Length < 48 || (request[0] & 7) != 3) continue; // client requests only
    var reply = new byte[48];
    reply[0] = (byte)(request[0] & 0x38 | 4);  // LI 0, the client's version, mode 4 (server)
    // This always reports stratum 1 with zero root delay and zero dispersion, whatever state this
    // machine's clock is in. Public pool servers report their own values.
    reply[1] = 1;                              // stratum 1: a reference clock (this machine's)
    reply[2] = request[2];                     // poll
    reply[3] = unchecked((byte)-20);           // precision ~1 µs
    "LOCL"u8.CopyTo(reply.AsSpan(12));         // reference identifier
    Write(reply, 16, receivedAt);              // reference timestamp
    request.AsSpan(40, 8).CopyTo(reply.AsSpan(24)); // originate = the client's transmit timestamp
    Write(reply, 32, receivedAt);              // receive timestamp
    Write(reply, 40, DateTime.UtcNow);         // transmit timestamp
    await udp.SendAsync(reply, received.RemoteEndPoint);
    Console.WriteLine($"{DateTime.Now:HH:mm:ss} answered {received.RemoteEndPoint}");
}

void Write(byte[] b, int i, DateTime t)
{
    ulong ticks = (ulong)(t - epoch).Ticks;
    ulong value = (ticks / TimeSpan.TicksPerSecond) << 32 | ((ticks % TimeSpan.TicksPerSecond) << 32) / TimeSpan.TicksPerSecond;
    for (int k = 7; k >= 0; k--) { b[i + k] = (byte)value; value >>= 8; }
}
