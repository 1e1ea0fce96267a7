/*
 * Holds two flags named for an error reply's code and message.
 */
namespace SolveTia.VallatraWeb.VallatraWebResponses
{
    public class ErrorResponseJson
    {
        public bool ErrorCode { get; set; }

        public bool ErrorMessage {  get; set; }
    }
}
