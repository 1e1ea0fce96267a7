/*
 * Body for PairLicence, written by Json.NET as license_id, device_public_key and
 * authentication_hash; the constructor fills the three fields from its arguments in that order.
 */
using Newtonsoft.Json;

namespace SolveTia.VallatraWeb.VallatraWebRequests
{
    public class PairLicenceRequestJson
    {
        public PairLicenceRequestJson(string licenseId, string devicePublicKey, string authenticationHash)
        {
            LicenceId = licenseId;
            DevicePublicKey = devicePublicKey;
            AuthenticationHash = authenticationHash;
        }

        [JsonProperty("license_id")]
        public string LicenceId { get; set; }
        
        [JsonProperty("device_public_key")]
        public string DevicePublicKey { get; set; }
        
        [JsonProperty("authentication_hash")]
        public string AuthenticationHash { get; set; }
    }
}
