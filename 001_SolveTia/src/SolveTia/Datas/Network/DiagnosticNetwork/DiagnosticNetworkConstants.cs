/*
 * Shared status colours for the network diagnostic views, held as static fields that can be
 * reassigned.
 */
namespace SolveTia.Datas.DiagnosticNetworks;

public static class DiagnosticNetworkConstants
{
    public static Color GreyColor = Color.FromArgb("#f2f2f2");
    public static Color GreenColor = Color.FromArgb("#e0f8d5");
    public static Color RedColor = Color.FromArgb("#fc616b");
    public static Color OrangeColor = Color.FromArgb("#ffb38a");
}
