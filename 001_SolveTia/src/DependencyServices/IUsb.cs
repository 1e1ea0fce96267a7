/*
 * USB link to a sensor: connection, raw frame sending, port state, a timer stop and disconnection.
 */
namespace SolveTia.DependencyServices;

public interface IUsb
{
    Task<bool> ConnectSensor();
    Task<bool> SendToSensor(byte[] trame);
    bool GetUsbPortState();
    void TimerStop();
    void Disconnect();
}
