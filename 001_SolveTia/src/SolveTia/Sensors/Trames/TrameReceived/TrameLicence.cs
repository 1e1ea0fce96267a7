/*
 * Reads a licence reply. Once at least 33 bytes have arrived, bytes 1 to 32 are Base64-encoded and
 * stored as PublicDeviceKey on the VallatraBox or VallatraCrn web view-model singleton, depending
 * on the connected device. A shorter buffer sets Size to 0. If neither device is connected, the
 * key is stored nowhere and this constructor does not assign Size.
 */
using System;
using System.Linq;
using SolveTia.Sensors.Trames.TrameTypes;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraCrnViewModels;

namespace SolveTia.Sensors.Trames.TrameReceived;

public class TrameLicence : Trame
{
    public TrameLicence(byte[] tab) : base(TrameTypes.TRAME_TYPE.SEND_RIUMWEB_LICENCE_OK_TRAME)
    {
        if (tab.Length >= 33)
        {
            if (SensorsChecker.IsVallatraBox())
            {
                // Skip(1) drops the opcode byte and Take(32) keeps exactly the key. A 40-byte
                // buffer still yields 32 key bytes and a Size of 33.
                VallatraWebWithVallatraBoxViewModel.Instance.PublicDeviceKey = Convert.ToBase64String(tab.Skip(1).Take(32).ToArray());
                Size = 33;
            }
            if (SensorsChecker.IsVallatraCrn())
            {
                VallatraWebWithVallatraCrnViewModel.Instance.PublicDeviceKey = Convert.ToBase64String(tab.Skip(1).Take(32).ToArray());
                Size = 33;
            }
        }
        else
        {
            Size = 0;
        }
    }
}
