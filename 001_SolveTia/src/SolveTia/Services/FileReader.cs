using System.Globalization;

namespace SolveTia.Services;

/// <summary>
/// Lecture des valeurs d'un fichier de table d'asservissement (une valeur par ligne)
/// </summary>
public static class FileReader
{
    /// <summary>
    /// Fichier en colonnes : la ligne d'en-tête est ignorée, la valeur est la dernière colonne de chaque ligne
    /// </summary>
    public static float[] CalibrationResult(string text)
    {
        return Lines(text).Skip(1)
            .Select(line => ParseValue(line.Split(CalibrationWithCSVColVM.Sep).Last()))
            .ToArray();
    }

    /// <summary>
    /// Fichier simple : une valeur par ligne (première colonne), comme l'export de la table d'asservissement
    /// </summary>
    public static float[] Convert(string text)
    {
        return Lines(text)
            .Select(line => ParseValue(line.Split(CalibrationWithCSVColVM.Sep).First()))
            .ToArray();
    }

    private static IEnumerable<string> Lines(string text)
    {
        return text.Split('\n')
            .Select(line => line.Trim())
            .Where(line => line.Length > 0);
    }

    // Valeur écrite avec la culture courante (export) ou avec un point décimal
    private static float ParseValue(string value)
    {
        value = value.Trim().Trim('"');
        if (float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out float result))
            return result;
        return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}
