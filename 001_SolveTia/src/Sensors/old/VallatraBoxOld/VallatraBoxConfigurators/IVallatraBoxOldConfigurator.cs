/*
 * Configures the old box from an OldLicence passed as qr.
 */
using SolveTia.VallatraWeb.VallatraWebOld;

namespace SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxConfigurators;

public interface IVallatraBoxOldConfigurator
{
    void ConfigureVallatraBoxQr(OldLicence qr);
}
