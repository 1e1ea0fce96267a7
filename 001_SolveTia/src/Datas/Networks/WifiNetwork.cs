/*
 * Maps saved Wi-Fi credentials to a SQLite table, with Insert, Update, Delete and Select acting on
 * the shared connection, and each constructor setting Type to mark which fields it filled. Ticking
 * a network through IsCheck is not stored; instead it asks the view model of the detected sensor
 * kind to recheck whether the ticked networks can be sent.
 */
using System.Collections.ObjectModel;
using SolveTia.Database;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraCrnViewModels;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraOpViewModels;
using SQLite;

namespace SolveTia.Datas.Networks
{
	public class WifiNetwork
	{
		private bool _isCheck;
		/// <summary>
		/// This constructor leaves Type at 0, and SQLite uses it when building objects from rows.
		/// </summary>
		public WifiNetwork() { }
		public WifiNetwork(string ssid, string password)
		{
			Type = 1;
			SSID = ssid;
			Password = password;
		}
		public WifiNetwork(string ssid, string password, string username, string identity = "")
		{
			Type = 2;
			SSID = ssid;
			Password = password;
			Username = username;
			Identity = identity;
		}
		public WifiNetwork(string ssid)
		{
			Type = 3;
			SSID = ssid;
		}

		public void Insert()
		{
			DatabaseManager.GetInstance().dbConnection.Insert(this);
		}

		public void Delete()
		{
			DatabaseManager.GetInstance().dbConnection.Delete(this);
		}


		/// <summary>
		/// The database assigns this key on insert, and Update and Delete locate the row by it.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int Index { get; set; }
		public string SSID { get; set; }
		public string Password { get; set; }
		public byte Type { get; set; }

		[Ignore]
		public bool IsCheck
		{
			get => _isCheck;
			// Every assignment triggers the recheck, even one that repeats the current value; when
			// none of the three sensor kinds is detected, only the field changes.
			set
			{
				_isCheck = value;
				if (SensorsChecker.IsVallatraOp())
					NetworkVallatraOpViewModel.Instance.VerifyIsWifisCanBeSent();
				else if (SensorsChecker.IsVallatraBox())
					NetworkVallatraBoxViewModel.Instance.VerifyIsWifisCanBeSent();
				else if (SensorsChecker.IsVallatraCrn())
					NetworkVallatraCrnViewModel.Instance.VerifyIsWifisCanBeSent();
			}
		}

		[Ignore]
		public string NetworkImage { get; set; }
		public string Identity { get; set; }
		public string Username { get; set; }

		internal static ObservableCollection<WifiNetwork> Select()
		{
			return new ObservableCollection<WifiNetwork>(DatabaseManager.GetInstance().dbConnection.Table<WifiNetwork>().ToList());
		}

		internal void Update()
		{
			DatabaseManager.GetInstance().dbConnection.Update(this);
		}
	}
}
