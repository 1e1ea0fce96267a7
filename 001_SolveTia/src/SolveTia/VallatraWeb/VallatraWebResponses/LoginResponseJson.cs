/*
 * Login reply holding the user name, the enabled flag and the roles read by GetLicences.
 */
namespace SolveTia.VallatraWeb.VallatraWebResponses
{
    public class LoginResponseJson
    {
        public string Username { get; set; }

        public bool Enabled {  get; set; }

        public string[] Roles {  get; set; }
    }
}
