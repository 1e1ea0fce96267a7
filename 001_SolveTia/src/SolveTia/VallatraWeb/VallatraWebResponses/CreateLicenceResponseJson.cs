/*
 * Reply to CreateLicence, read by Json.NET from the license_id, license_public_key and
 * crypto_version fields and returned paired with the success message.
 */
using Newtonsoft.Json;

namespace SolveTia.VallatraWeb.VallatraWebResponses
{
    public class CreateLicenceResponseJson
    {
        public CreateLicenceResponseJson(string licenseId, string licencePublicKey, string authenticationHash)
        {
            LicenceId = licenseId;
            LicencePublicKey = licencePublicKey;
            CryptoVersion = authenticationHash;
        }

        [JsonProperty("license_id")]
        public string LicenceId {  get; set; }

        [JsonProperty("license_public_key")]
        public string LicencePublicKey { get; set; }

        [JsonProperty("crypto_version")]
        public string CryptoVersion { get; set; }

    }
}
