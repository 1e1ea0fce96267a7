namespace SolveTia.Services;

/// <summary>
/// En-tête d'un fichier CSV de calibration en colonnes (ligne d'en-tête "Col;...", une valeur par ligne en dernière colonne)
/// </summary>
public static class CalibrationWithCSVColVM
{
    public const string Col = "Col";
    public const string Sep = ";";
}
