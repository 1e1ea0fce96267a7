/*
 * Maps one JSON record onto typed properties with Newtonsoft attributes: each property reads the
 * snake_case key named in its JsonProperty, so "dose_rate" fills DoseRate and "vallatra_id" fills
 * VallatraId.
 */
using Newtonsoft.Json;

namespace SolveTia.Sensors.Old.VallatraBoxOld
{
    internal class VallatraBoxOldDatas
    {
        [JsonProperty(PropertyName = "vallatra_id")] public int VallatraId { get; set; }
        [JsonProperty(PropertyName = "timestamp")] public long Timestamp { get; set; }
        [JsonProperty(PropertyName = "duration")] public int Duration { get; set; }
        [JsonProperty(PropertyName = "count")] public int Count { get; set; }

        [JsonProperty(PropertyName = "dose")] public float Dose { get; set; }

        [JsonProperty(PropertyName = "dose_rate")] public float DoseRate { get; set; }
    }
}
