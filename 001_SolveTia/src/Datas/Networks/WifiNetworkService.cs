/*
 * Validates an SSID and a password before a network is added, returning whether there is an error
 * together with the localized message to show.
 */
using SolveTia.Resources.Strings;
using System;
using System.Linq;


namespace SolveTia.Datas.Networks
{
    public static class WifiNetworkService
    {
        /// <summary>
        /// These messages are read once, when the class is first used.
        /// </summary>
        public static readonly string SsidEmptyError = AppRes.ssid_empty;
        public static readonly string SsidAlreadyExistError = AppRes.existing_network;
        public static readonly string PwdTooShortError = AppRes.password_short;
        public static readonly string PwdTooLongError = AppRes.password_long;

        public static (bool hasError, string strings) VerifyIfSsidCanBeAddToTheList(string ssid)
        {
            if (string.IsNullOrEmpty(ssid))
            {
                return (true, SsidEmptyError);
            }
            else if (WifiNetwork.Select().Any(e => e.SSID == ssid))
            {
                return (true, SsidAlreadyExistError);
            }
            return (false, "");
        }
        public static (bool hasError, string strings) VerifyIfPwdCanBeAddToTheList(string password)
        {
            // Null or empty passwords pass; lengths 1 to 7 are too short, above 64 too long, and 8
            // to 64 are accepted.
            if (password != null)
            {
                if (password.Length is < 8 and > 0)
                {
                    return (true, PwdTooShortError);
                }
                else if (password.Length > 64)
                {
                    return (true, PwdTooLongError);
                }
            }
            return (false, "");
        }
    }
}
