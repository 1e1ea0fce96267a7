/*
 * Keeps SSID names in a SQLite table keyed by name; Select reads every row, and Insert adds a name
 * unless it is already stored.
 */
using System.Collections.ObjectModel;
using SolveTia.Database;
using SQLite;

namespace SolveTia.Datas.Ssids
{
	public class Ssid
	{
		[PrimaryKey]
		public string Name { get; set; }

		public void Insert()
		{
			var list = new ObservableCollection<Ssid>(DatabaseManager.GetInstance().dbConnection.Table<Ssid>().ToList());
			bool ssidIsInDB = false;
			foreach (var ssid in list)
			{
				if (ssid.Name == Name)
					ssidIsInDB = true;
			}
			if (ssidIsInDB == false)
			{
				// At exactly five rows, the first row the table returns is removed before
				// inserting, so the count stays at five.
				if (list.Count == 5)
					list[0].Delete();
				DatabaseManager.GetInstance().dbConnection.Insert(this);
			}
		}

		public void Delete()
		{
			DatabaseManager.GetInstance().dbConnection.Delete(this);
		}


		internal static ObservableCollection<Ssid> Select()
		{
			return new ObservableCollection<Ssid>(DatabaseManager.GetInstance().dbConnection.Table<Ssid>().ToList());
		}


	}
}
