using System;
using Newtonsoft.Json.Linq;

namespace SolveTia.Sensors.Old.VallatraBoxOld
{
    /// <summary>
    /// Validation des différentes trames Jsons
    /// </summary>
    public static class VallatraBoxOldJsonValidation
    {
        /// <summary>
        /// Indique si la trame passé en paramètre est considéré Json selon nos critères de validités
        /// </summary>
        /// <param name="strInput">Chaine de caractère fraîchement reçue</param>
        /// <returns>Retourne Vrai si la trame est Json sinon faux</returns>
        public static bool IsValidJson(string strInput)
        {
            // Only text whose trimmed form is wrapped in matching braces or brackets reaches the
            // parser. Valid bare JSON values such as 42 or "x" therefore return false.
            if (string.IsNullOrWhiteSpace(strInput)) return false;

            strInput = strInput.Trim();
            if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || // For object
                (strInput.StartsWith("[") && strInput.EndsWith("]"))) // For array
            {
                try
                {
                    // Parsing errors are logged to the console and turned into false, so this
                    // method never throws.
                    JToken.Parse(strInput);
                    return true;
                }
                catch (Newtonsoft.Json.JsonReaderException jex)
                {
                    //Exception in parsing json
                    Console.WriteLine(jex.Message);
                    return false;
                }
                catch (Exception ex) //some other exception
                {
                    Console.WriteLine(ex.ToString());
                    return false;
                }
            }

            return false;
        }
    }
}
