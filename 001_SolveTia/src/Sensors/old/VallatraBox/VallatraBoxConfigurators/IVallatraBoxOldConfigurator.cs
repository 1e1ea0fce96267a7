/*
 * Copies the licence data from an OldLicence into the shared settings object
 * VallatraBoxOldModel.Instance.boxSettingsToSend. Each implementation serves one firmware range.
 * The three differ only in how they build the WebApp URL.
 * VallatraBoxOldModel.SetVallatraBoxConfigurator picks the implementation from the sensor version.
 * boxSettingsToSend is created when BOldSettings is assigned, so a box settings frame must be
 * processed before any configurator runs.
 */
using Org.BouncyCastle.Utilities.Encoders;
using SolveTia.VallatraWeb;
using SolveTia.VallatraWeb.VallatraWebOld;
using SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxOld;
using SolveTia.Services;

namespace SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxConfigurators;
public interface IVallatraBoxOldConfigurator
{ 
    void ConfigureVallatraBoxQr(OldLicence qr);

}

public class VallatraBoxOldConfigurator1011 : IVallatraBoxOldConfigurator
{
    public void ConfigureVallatraBoxQr(OldLicence qr)
    { 
        VallatraBoxOldModel.Instance.boxSettingsToSend.Distant = qr.LicenceId;
        
        // CryptoDevice is a hex string; it is decoded to raw bytes and stored as Base64, while
        // ZeroKey is already bytes and is only Base64-encoded.
        VallatraBoxOldModel.Instance.boxSettingsToSend.Local = Convert.ToBase64String(Hex.Decode(qr.CryptoDevice));
        
        VallatraBoxOldModel.Instance.boxSettingsToSend.ZeroKey = Convert.ToBase64String(qr.ZeroKey);

        if (!qr.UrlVallatraWeb.EndsWith("/api"))    
        {
            VallatraBoxOldModel.Instance.boxSettingsToSend.WebApp = qr.UrlVallatraWeb + "/api/riumbox/data";
        }
        else{
            
            VallatraBoxOldModel.Instance.boxSettingsToSend.WebApp = qr.UrlVallatraWeb + "/riumbox/data";
        }
    }
}

public class VallatraBoxOldConfigurator12 : IVallatraBoxOldConfigurator
{
    public void ConfigureVallatraBoxQr(OldLicence qr)
    {
        
        VallatraBoxOldModel.Instance.boxSettingsToSend.Distant = qr.LicenceId;    
        
        VallatraBoxOldModel.Instance.boxSettingsToSend.Local = Convert.ToBase64String((Hex.Decode(qr.CryptoDevice)));

        VallatraBoxOldModel.Instance.boxSettingsToSend.ZeroKey = Convert.ToBase64String(qr.ZeroKey);

        if (!qr.UrlVallatraWeb.EndsWith("/api"))    
        {
            VallatraBoxOldModel.Instance.boxSettingsToSend.WebApp = qr.UrlVallatraWeb + "/api";
        }
        else{
            
            VallatraBoxOldModel.Instance.boxSettingsToSend.WebApp = qr.UrlVallatraWeb;
        }
    }
}

public class VallatraBoxOldConfigurator129 : IVallatraBoxOldConfigurator
{
    public void ConfigureVallatraBoxQr(OldLicence qr)
    {
        VallatraBoxOldModel.Instance.boxSettingsToSend.Distant = qr.LicenceId;                
        VallatraBoxOldModel.Instance.boxSettingsToSend.Local = Convert.ToBase64String(Hex.Decode(qr.CryptoDevice));
        VallatraBoxOldModel.Instance.boxSettingsToSend.ZeroKey = Convert.ToBase64String(qr.ZeroKey); 

        // v1.43 = api prefix removed : 
        if (qr.UrlVallatraWeb.EndsWith("/api"))
        {
            qr.UrlVallatraWeb = qr.UrlVallatraWeb.Remove(qr.UrlVallatraWeb.Length - "/api".Length);
        }
        
        VallatraBoxOldModel.Instance.boxSettingsToSend.WebApp = qr.UrlVallatraWeb;

    }
}
