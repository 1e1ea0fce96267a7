/*
 * USB stick operations: connecting, scanning, frame writes whose ack and wifisender flags default
 * to false, bootloader writing and asynchronous disconnection.
 */
using System.Threading.Tasks;

namespace SolveTia.Sensors.Stick;

public interface IUsbStick
{
    void ConnectStick();
    void ScanStick();

    void StopScanStick();

    Task<bool> WriteStick(byte[] array, bool ack = false, bool wifisender = false);

    Task<bool> WriteBootloader();
    Task DisconnectStick();
}
