namespace SolveTia.Resources.Strings.Device;

/// <summary>
/// Product identifiers handed to the loading view
/// </summary>
public enum IdentifierConst
{
    RIUMBOX_GM = 3,
    VALLATRA_OP = 5,
    VALLATRA_RADCONNECT = 6,
    VALLATRA_RDETECT = 10,
    VALLATRA_CRN = 18,
    VALLATRA_BOX_1 = 3000
}
