/*
 * Immutable-by-constructor record of one diagnostic line: a title, a description and the colour
 * showing its status.
 */
namespace SolveTia.Datas.DiagnosticNetworks;

public class NetworkInfo
{
    public NetworkInfo(string title, string description, Color statusColor)
    {
        Title = title;
        Description = description;
        StatusColor = statusColor;
    }

    public string Title { get; set; }

    public string Description { get; set; }

    public Color StatusColor { get; set; }
}
