/*
 * Stores the dosimetry reference text and a '#'-joined list of source names in one SQLite row.
 * SelectFirst inserts a row with default values when the table is empty and returns the first row.
 * Both update methods edit and save the row it returns.
 */
using SolveTia.Database;
using SolveTia.Resources.Strings;
using SQLite;

namespace SolveTia.Appli;

public class DosimetryInformations
{
    /// <summary>
    /// SQLite assigns this key on Insert; Update finds the row again through it.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public int Index { get; set; }

    public string DosimetryReference { get; set; } = AppRes.dosimetric_reference_cofrac;
    public string ListOfSources { get; set; } = "";

    public void Insert()
    {
        DatabaseManager.GetInstance().dbConnection.Insert(this);
    }

    internal static DosimetryInformations SelectFirst()
    {
        if (DatabaseManager.GetInstance().dbConnection.Table<DosimetryInformations>().ToList().Count == 0)
            new DosimetryInformations().Insert();
        return new List<DosimetryInformations>(DatabaseManager.GetInstance().dbConnection.Table<DosimetryInformations>().ToList()).First();
    }

    internal static void UpdateDosimetryReference(string infos)
    {
        DosimetryInformations dosimetry = SelectFirst();
        dosimetry.DosimetryReference = infos;
        DatabaseManager.GetInstance().dbConnection.Update(dosimetry);
    }

    /// <summary>
    /// Example: an empty list plus "A" gives "A"; adding "B" after that gives "A#B".
    /// </summary>
    internal static void AddSourceInListOfSource(string newsource)
    {
        DosimetryInformations dosimetry = SelectFirst();
        if (dosimetry.ListOfSources == "")
        {
            dosimetry.ListOfSources += newsource;
        } else
        {
            dosimetry.ListOfSources += "#" + newsource;
        }
        DatabaseManager.GetInstance().dbConnection.Update(dosimetry);
    }
}
