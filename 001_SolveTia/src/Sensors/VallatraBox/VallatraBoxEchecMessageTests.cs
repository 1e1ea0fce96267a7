/*
 * Maps a failure code byte from a VallatraBox test to a localized message. The codes are grouped
 * by high nibble: 0x0_ SSID, 0x1_ Wi-Fi and IP, 0x2_ web server, 0x3_ temoin, 0x4_ system hour and
 * NTP.
 */
using SolveTia.Resources.Strings;

namespace SolveTia.Sensors.VallatraBox
{
    public static class VallatraBoxEchecMessageTests
    {
        public const byte NotSSID = 0x01;
        public const byte NotFoundSSID = 0x02;
        public const byte NotWifiCode = 0x10;
        public const byte NotIpCode = 0x11;
        public const byte NotVallatraWebCode = 0x20;
        public const byte NotTemoinCode = 0x30;
        public const byte SystemHourCode = 0x40;
        public const byte NtpError = 0x41;

        /// <summary>
        /// Any code not listed, including zero, gives an empty string.
        /// </summary>
        public static string SelectError(byte error)
        {
            return error switch
            {
                NotSSID => AppRes.not_ssid_on_product,
                NotFoundSSID => AppRes.not_ssid_on_product_found,
                NotWifiCode => AppRes.not_wifi_on_product,
                NotIpCode => AppRes.not_ip_on_product,
                NotVallatraWebCode => AppRes.not_riumweb_on_product,
                NotTemoinCode => AppRes.not_temoin_on_product,
                SystemHourCode => AppRes.not_systemhour_on_product,
                NtpError => AppRes.not_ntp_on_product,
                _ => ""
            };
        }
    }
}
