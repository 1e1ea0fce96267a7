/*
 * Sensor description posted by StartPairingSensorEligility and CreateLicence; family, variant and
 * increment come from the constructor, and license_renewal starts false.
 */
using Newtonsoft.Json;

namespace SolveTia.VallatraWeb.VallatraWebRequests
{
    public class SensorRequestJson
    {
        public SensorRequestJson(int family, int variant, int increment)
        {
            Family = family;
            Variant = variant;
            Increment = increment;
            LicenceRenewal = false;
        }

        [JsonProperty("family")]
        public int Family { get; set; }

        [JsonProperty("variant")]
        public int Variant { get; set; }

        [JsonProperty("increment")]
        public int Increment { get; set; }

        [JsonProperty("license_renewal")]
        public bool LicenceRenewal { get; set; }
    }
}
