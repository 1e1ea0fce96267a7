/*
 * Holds the settings that a box reports as JSON, with each JsonProperty mapping a wire key to a
 * property. ProcessBoxSetting in the model deserializes a frame into this class. Assigning it to
 * BOldSettings then copies its fields into a VallatraBoxOldSettingsToSend. That class writes the
 * web address under "web_app", while this one reads it from "webApp".
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SolveTia.Datas.Networks;
using SolveTia.Utils.Converters;
namespace SolveTia.Sensors.Old.VallatraBoxOld;

/// <summary>
/// Classe contenant les paramétrages d'une VallatraBox Old
/// Comporte les méthodes permettant les manipulations nécessaires avant l'envoi des paramétrages
/// </summary>
public class VallatraBoxOldSettings {
    [JsonProperty(PropertyName = "wifi")]
    public List<string> LWifiNetwork { get; set; }

    [JsonProperty(PropertyName = "factor")]
    public double Factor { get; set; }
    [JsonProperty(PropertyName = "TH1")]
    public double TH1 { get;set; }
    [JsonProperty(PropertyName = "TH2")]
    public double TH2 { get;set; }

    [JsonProperty(PropertyName = "cumul_dose_th")]
    public double DoseTh { get; set; }
    [JsonProperty(PropertyName = "cumul_dose_dur")]
    public int DoseDuration {  get; set; }

    [JsonProperty(PropertyName = "vallatra_id")]
    public string VallatraId { get; set; }
    /// <summary>
    /// The model turns codes such as "30400" into a label in the sensor name.
    /// </summary>
    [JsonProperty(PropertyName = "type")] // enum
    public string Type { get; set; }
    [JsonProperty(PropertyName = "distant")]
    public string Distant { get; set; }
    [JsonProperty(PropertyName = "local")]
    public string Local { get; set; }
    [JsonProperty(PropertyName = "zero_key")]
    public string ZeroKey { get; set; }
    [JsonProperty(PropertyName = "webApp")]
    public string WebApp { get; set; }

    [JsonProperty(PropertyName = "mac")]
    public string AdresseMac { get; set; }
    [JsonProperty(PropertyName = "version")]
    public string McuVersion { get; set; }
    [JsonProperty(PropertyName = "last_cal")]
    public int LastCalibration { get; set; }
    
    /// <summary>
    /// The argument is unused; all values are set through the property setters.
    /// </summary>
    public VallatraBoxOldSettings(string trame) {}


    /// <summary>
    /// Uses the JsonProperty names as keys, so the output has "webApp" and "mac" rather than the C#
    /// property names.
    /// </summary>
    public string PrepareToSend() {
        // encode to JSON
        return JsonConvert.SerializeObject(this);
    }

}
