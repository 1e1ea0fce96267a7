/*
 * USB operations for the old box: connection, frame writes whose ack and wifi flags default to
 * false, information sending, and asynchronous disconnection.
 */
namespace SolveTia.Sensors.Old.VallatraBoxOld;

public interface IUsbVallatraBoxOld
{
    void ConnectVallatraBox();

    Task<bool> WriteVallatraBox(byte[] array, bool ack = false, bool wifisender = false);

    Task<bool> SendInformationsVallatraBox();
    Task DisconnectVallatraBox();
}
