/*
 * Login credentials that Json.NET serialises into the username and password fields posted by
 * ConnectToVallatraWeb.
 */
using Newtonsoft.Json;

namespace SolveTia.VallatraWeb.VallatraWebRequests
{
    public class LoginRequestJson
    {
        public LoginRequestJson(string username, string password)
        {
            Username = username;
            Password = password;
        }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
