// The device stand-in: the pseudo-terminal that plays the sensor's USB serial port (master side kept here, slave path handed to the app).
using System.Runtime.InteropServices;
using System.Text;

namespace SensorSimulator;

public sealed unsafe class Pty : IDisposable
{
    [DllImport("libc", EntryPoint = "openpty", SetLastError = true)] static extern int OpenPtyC(out int master, out int slave, byte* name, IntPtr termp, IntPtr winp);
    [DllImport("libutil.so.1", EntryPoint = "openpty", SetLastError = true)] static extern int OpenPtyU(out int master, out int slave, byte* name, IntPtr termp, IntPtr winp);
    [DllImport("libc", SetLastError = true)] static extern int tcgetattr(int fd, byte* termios);
    [DllImport("libc", SetLastError = true)] static extern int tcsetattr(int fd, int action, byte* termios);
    [DllImport("libc")] static extern void cfmakeraw(byte* termios);
    [DllImport("libc", SetLastError = true)] static extern int close(int fd);
    [DllImport("libc", SetLastError = true)] static extern nint read(int fd, byte* buf, nint count);
    [DllImport("libc", SetLastError = true)] static extern nint write(int fd, byte* buf, nint count);
    [DllImport("libc", SetLastError = true)] static extern int poll(PollFd* fds, ulong nfds, int timeout);
    [DllImport("libc", SetLastError = true)] static extern int fcntl(int fd, int cmd, int arg);
    [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
    [DllImport("libc", SetLastError = true)] static extern int tcflush(int fd, int queue);

    [StructLayout(LayoutKind.Sequential)] struct PollFd { public int Fd; public short Events; public short Revents; }
    const short POLLIN = 1, POLLHUP = 0x10;

    readonly int _master;
    readonly object _writeLock = new();
    volatile bool _closed;
    public string SlavePath { get; }
    /// <summary>True while the app holds the slave end open.</summary>
    public bool HostPresent { get; private set; }
    public int MinGapMs { get; set; } = 30;

    public Pty()
    {
        int m, s;
        byte* name = stackalloc byte[4096];
        int rc;
        try { rc = OpenPtyC(out m, out s, name, IntPtr.Zero, IntPtr.Zero); }
        catch (EntryPointNotFoundException) { rc = OpenPtyU(out m, out s, name, IntPtr.Zero, IntPtr.Zero); }
        if (rc != 0) throw new IOException($"openpty failed, errno {Marshal.GetLastPInvokeError()}");
        byte* t = stackalloc byte[256];
        // Raw mode is set once on the slave end here. Later line or speed settings the app makes
        // on a pseudo-terminal do not pace or frame the bytes the way they would on a real serial
        // port.
        if (tcgetattr(s, t) == 0) { cfmakeraw(t); tcsetattr(s, 0, t); }
        _master = m;
        SlavePath = Marshal.PtrToStringUTF8((IntPtr)name)!;
        fcntl(m, 4 /*F_SETFL*/, fcntl(m, 3 /*F_GETFL*/, 0) | 0x800 /*O_NONBLOCK*/);
        close(s); // the app opens the slave by its path; a closed slave reads as "unplugged host"
    }

    /// <summary>Waits up to timeoutMs for bytes from the app; returns them (empty when none).</summary>
    public byte[] Read(int timeoutMs)
    {
        if (_closed) return [];
        var p = new PollFd { Fd = _master, Events = POLLIN };
        int n = poll(&p, 1, timeoutMs);
        if (n <= 0) { HostPresent = n == 0 || HostPresent; return []; }
        if ((p.Revents & POLLIN) != 0)
        {
            byte* buf = stackalloc byte[8192];
            nint r = read(_master, buf, 8192);
            if (r > 0) { HostPresent = true; return new ReadOnlySpan<byte>(buf, (int)r).ToArray(); }
        }
        if ((p.Revents & POLLHUP) != 0 || (p.Revents & POLLIN) != 0) { if (HostPresent) Drop(); Thread.Sleep(Math.Min(timeoutMs, 100)); }
        return [];
    }

    /// <summary>The app let go of the port: what it left unread is dropped, as a COM port opened afresh holds nothing from before.</summary>
    void Drop()
    {
        lock (_writeLock)
        {
            HostPresent = false;
            int s = open(SlavePath, 2 /*O_RDWR*/ | 0x100 /*O_NOCTTY*/ | 0x800 /*O_NONBLOCK*/);
            if (s >= 0) { tcflush(s, 0 /*TCIFLUSH*/); close(s); }
        }
    }

    /// <summary>Writes one frame in a single write (dropped when the app does not hold the port).</summary>
    public void Send(byte[] data)
    {
        lock (_writeLock)
        {
            if (_closed || !HostPresent || data.Length == 0) return;
            fixed (byte* b = data)
            {
                int off = 0, tries = 0;
                while (off < data.Length && tries < 200)
                {
                    nint w = write(_master, b + off, data.Length - off);
                    if (w > 0) off += (int)w; else { tries++; Thread.Sleep(5); }
                }
            }
            Thread.Sleep(MinGapMs);
        }
    }

    public void Send(string ascii) => Send(Encoding.ASCII.GetBytes(ascii));

    public void Dispose()
    {
        if (_closed) return;
        _closed = true;
        lock (_writeLock) close(_master);
    }
}
