using SolveTia.Resources.Strings;
using System;
using System.Linq;


namespace SolveTia.Datas.Networks
{
    public static class WifiNetworkService
    {
        public static readonly string SsidEmptyError = AppRes.ssid_empty;
        public static readonly string SsidAlreadyExistError = AppRes.existing_network;
        public static readonly string PwdTooShortError = AppRes.password_short;
        public static readonly string PwdTooLongError = AppRes.password_long;

        public static Tuple<bool, string> VerifyIfSsidCanBeAddToTheList(string ssid)
        {
            if (string.IsNullOrEmpty(ssid))
            {
                return new Tuple<bool, string>(true, SsidEmptyError);
            }
            else if (WifiNetwork.Select().Any(e => e.SSID == ssid))
            {
                return new Tuple<bool, string>(true, SsidAlreadyExistError);
            }
            return new Tuple<bool, string>(false, "");
        }
        public static Tuple<bool, string> VerifyIfPwdCanBeAddToTheList(string password)
        {
            if (password != null)
            {
                if (password.Length is < 8 and > 0)
                {
                    return new Tuple<bool, string>(true, PwdTooShortError);
                }
                else if (password.Length > 64)
                {
                    return new Tuple<bool, string>(true, PwdTooLongError);
                }
            }
            return new Tuple<bool, string>(false, "");
        }
    }
}
