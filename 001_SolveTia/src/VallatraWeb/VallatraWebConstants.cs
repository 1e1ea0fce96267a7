/*
 * Shared constants for the web service: licence type names, licence durations, base URLs for each
 * tenant and relative API paths. Personalized comes from localized resources, so it is static
 * readonly and not a compile-time const.
 */
using SolveTia.Resources.Strings;

namespace SolveTia.VallatraWeb
{
    public static class VallatraWebConstants
    {
        public const string SolveTiaInternal = "SOLVETIA_INTERNAL";
        public const string SolveTiaAdvanced = "SOLVETIA_ADVANCED";

        public static readonly string ApiAlive = "/api/alive";

        public static readonly int LicenceInternalDuration = 5;
        public static readonly int LicenceAdvancedDuration = 31;
        
        public static readonly string App = "https://app.service.example";
        public static readonly string DrasaTec = "https://app.tenant-a.service.example";
        public static readonly string RaysUp = "https://app.tenant-d.service.example";
        public static readonly string CtrlQual = "https://ctrl-qual.service.example";
        public static readonly string Rie = "https://tenant-b.service.example";
        public static readonly string Rel = "https://tenant-c.app.service.example";
        public static readonly string Personalized = AppRes.personalized;

        /// <summary>
        /// Each path starts with a slash, so it joins directly to a base URL above, none of which
        /// ends in one.
        /// </summary>
        public static readonly string UrlLogin = "/api/rest/login";
        public static readonly string UrlDisconnect = "/api/rest/logout";
        public static readonly string UrlCheckSensor = "/api/functional/sensor-license-pairing/check-sensor";
        public static readonly string UrlCreateLicence = "/api/functional/sensor-license-pairing/create-license";
        public static readonly string UrlPairLicence = "/api/functional/sensor-license-pairing/pair-license";
    }
}
