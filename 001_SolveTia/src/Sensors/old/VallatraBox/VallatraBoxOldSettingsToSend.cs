using Newtonsoft.Json;
using SolveTia.Datas.Networks;
using SolveTia.Services;
using SolveTia.Utils.Converters;

namespace SolveTia.Sensors.Old.VallatraBoxOld;

/// <summary>
/// Classe comportant une version possible des paramètres de la VallatraBox à envoyer
/// </summary>
public class VallatraBoxOldSettingsToSend {
    [JsonProperty(PropertyName = "wifi")]
    public List<WifiNetworkVallatraBox> LWifiNetwork { get; set; }


    [JsonProperty(PropertyName = "factor")]
    public double Factor { get; set; } //IEEE754 single (32-bit) - 4 bytes

    [JsonProperty(PropertyName = "TH1")]
    public double TH1 { get; set; }

    [JsonProperty(PropertyName = "TH2")]
    public double TH2 { get; set; }

    [JsonProperty(PropertyName = "vallatra_id")]
    public string VallatraId { get; set;}

    [JsonProperty(PropertyName = "type")] // enum
    public string Type { get;set; }

    [JsonProperty(PropertyName = "distant")] 
    public string Distant { get; set; }

    [JsonProperty(PropertyName = "local")]
    public string Local { get; set; }

    [JsonProperty(PropertyName = "zero_key")]
    public string ZeroKey { get;set; }

    [JsonProperty(PropertyName = "web_app")]
    public string WebApp { get; set;}
    [JsonProperty(PropertyName = "cumul_dose_th")]
    public double DoseTh { get; set; }

    [JsonProperty(PropertyName="cumul_dose_dur")]
    public int DoseDuration {get;set;}
    [JsonProperty(PropertyName="last_cal")]
    public int LastCalibration {get;set;}

    /// <summary>
    /// Constructeur de la lecture d'un Ack : part des valeurs sauvegardées de la VallatraBox, le JSON de l'Ack étant incomplet
    /// </summary>
    public VallatraBoxOldSettingsToSend() : this(VallatraBoxOld.VallatraBoxOldModel.Instance.BOldSettings) { }

    /// <summary>
    /// Constructeur de VallatraBox send settings
    /// Initialiser avec les valeurs de VallatraBox qui ont été centralisés dans le constructeur VallatraBoxSettings
    /// </summary>
    /// <param name="bs"></param>
    public VallatraBoxOldSettingsToSend(VallatraBoxOldSettings bs) {
        
        // LWifiNetwork is not copied from bs, so it stays null unless set later.
        Factor = bs.Factor;
        TH1 = bs.TH1;
        TH2 = bs.TH2;
        VallatraId = bs.VallatraId;
        Type= bs.Type;
        Distant= bs.Distant;
        Local= bs.Local;
        ZeroKey = bs.ZeroKey;
        WebApp = bs.WebApp;
        DoseTh = bs.DoseTh;
        DoseDuration = bs.DoseDuration;
        LastCalibration = bs.LastCalibration;
    }
    
    public byte[] PrepareToSend() {     // encode to RIUMTRAME
        string jsonString = VallatraBoxOldConverter.StringToBinary(JsonConvert.SerializeObject(this)); // transform object Settings to JSON & encode json to binary
        // Frame layout: 16 sync bits, then type 0x02, then the JSON bits. In hex this starts
        // "FFFF02".
        string bin = "1111111111111111" + "00000010" + jsonString;
        
        // Note: encoded json = binary
        string hex = VallatraBoxOldConverter.BinaryStringToHexString( bin );
        return VallatraBoxOldConverter.StringToByteArray(hex);
    }
    /// <summary>
    /// Prépare une trame binaire contenant les seuils à envoyer à la VallatraBox
    /// </summary>
    /// <returns></returns>
    internal byte[] PrepareToSendSeuil() 
    {
        // ToString follows the current culture, so a comma decimal is turned into a dot for JSON:
        // "0,5" becomes 0.5. Only the thresholds and dose settings are sent.
        string jsonString = VallatraBoxOldConverter.StringToBinary("{" +
            "\"TH1\":" + TH1.ToString().Replace(",",".")+
            ",\"TH2\":" + TH2.ToString().Replace(",",".")+
            ",\"cumul_dose_th\":" + DoseTh.ToString().Replace(",",".")+
            ",\"cumul_dose_dur\":" + DoseDuration.ToString().Replace(",",".") +"}"); // transform object Settings to JSON & encode json to binary
        string bin = "1111111111111111" + "00000010" + jsonString;
        
        // Note: encoded json = binary
        string hex = VallatraBoxOldConverter.BinaryStringToHexString( bin );
        return VallatraBoxOldConverter.StringToByteArray(hex);
    }

}
