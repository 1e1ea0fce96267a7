/*
 * Body of a 201 sensor-eligibility reply: whether the sensor exists and is already paired.
 */
using Newtonsoft.Json;

namespace SolveTia.VallatraWeb.VallatraWebResponses
{
    public class CheckSensorResponseJson
    {
        [JsonProperty("sensor_exist")]
        public bool SensorExist { get; set; }

        [JsonProperty("already_paired")]
        public bool AlreadyPaired { get; set; }
    }
}
