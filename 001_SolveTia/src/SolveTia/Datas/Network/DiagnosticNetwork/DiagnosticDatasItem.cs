/*
 * Plain data holder for a network name with its frequency pairs and supported authentication
 * types.
 */
namespace SolveTia.Datas.DiagnosticNetworks;

public class DiagnosticDatasItem
{
    public string Name { get; set; }

    public List<Tuple<int, int>> ListOfFrequencies { get; set; }

    public List<string> ListOfAuthenticationTypeSupported { get; set; }
    
    public DiagnosticDatasItem()
    {
        
    }
}
