using Microsoft.Maui.Devices;
using Newtonsoft.Json;
using SolveTia.Components.Dialogs;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Datas.Networks;
using SolveTia.VallatraWeb.VallatraWebOld;
using SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxConfigurators;
using SolveTia.Services;
using SolveTia.Utils.Converters;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;
using Device = Microsoft.Maui.Controls.Device;

namespace SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxOld;


/// <summary>
/// Model of VallatraBoxOld
/// </summary>
public class VallatraBoxOldModel : SensorOldModel
{
    public UsbVallatraBoxService UsbVallatraBoxOld;
    private String trameEnCours = "";
    public IVallatraBoxOldConfigurator VallatraBoxOldConfigurator;
    private static VallatraBoxOldModel _instance;
    
    public VallatraBoxOldSettingsToSend boxSettingsToSend;
    private VallatraBoxOldSettings _bOldSettings;
    
    public IVallatraBoxOldConfigurator SetVallatraBoxConfigurator()
    {
        // "1.2.9" becomes 1002009. So versions below 1.2.0 use 1011, versions 1.2.0 to 1.2.8 use
        // 12, and 1.2.9 and later use 129.
        double versionSensor = VallatraBoxOldVersionConverter.ConvertVersionToDouble(this.SensorVersion);
        if (versionSensor < 1_00_2_000)
        {
            this.VallatraBoxOldConfigurator = new VallatraBoxOldConfigurator1011();
        }
        else if (versionSensor < 1_00_2_009)
        {
            this.VallatraBoxOldConfigurator = new VallatraBoxOldConfigurator12();
        }
        else
        {
            this.VallatraBoxOldConfigurator = new VallatraBoxOldConfigurator129();
        } 
        return VallatraBoxOldConfigurator;
    }
    
    // Instance of the model
    public static VallatraBoxOldModel Instance {
        get {
            // Created on first access. After Reset the next access builds a new model, and all
            // buffered frames and settings are lost.
            if (_instance == null) {
                _instance = new VallatraBoxOldModel();
            }
            return _instance;
        }
    }

    public static void Reset()
    {
        _instance = null;
    }
    
    public VallatraBoxOldSettings BOldSettings {
        get => _bOldSettings;
        set
        {
            _bOldSettings = value;
            // Rebuilds boxSettingsToSend from the new value, which discards any edits not yet
            // sent. A null value throws in the constructor.
            boxSettingsToSend = new VallatraBoxOldSettingsToSend(value);
            AlertThresholdRiumboxOldViewModel.Instance.AfficheSeuil();
            DosimetryViewModel.Instance.ActualCalibrationFactor = value.Factor;
            OldNetworkConfigurationViewModel.Instance.SetVisibilityBlock();
            DosimetryViewModel.Instance.NewCalibrationFactor = null;
        }
    }
    
        
    // Method to update the VallatraBoxOld
    public override void UpdateTrame(byte[] trameByte)
    {
        var trameBinaireString = VallatraBoxOldConverter.ToBinaryString(trameByte);
        // The buffer holds '0'/'1' characters. The bits are appended before CollectDatas so that a
        // frame split across reads can still be found.
        trameEnCours += trameBinaireString;
        CollectDatas();
    }

    /// <summary>
    /// Collecte et traite les datas reçus par la VallatraBox
    /// </summary>
    public override async void CollectDatas()
    {
        // Récupération des indexes des débuts des trames
        List<int> allIndexes = new List<int>();
        foreach(string tabId in TabTramesID)
        {
            // A frame starts with 16 one bits followed by its 8-bit type ID.
            foreach(int index in AllIndexesOf(trameEnCours, "1111111111111111" + tabId))
            {
                allIndexes.Add(index);
            }
            
        }
        allIndexes.Sort();
        // Declaration hors du try catch évite que le programme plante si le deuxieme éléments n'existe pas.
        string trameActuelle;
        // A frame is complete only once the start of the next frame has arrived. One frame is
        // processed per call, and bits before the first start are dropped.
        if (allIndexes.Count > 1)
        {
            try
            {
                // Current trame = position du debut de la trame 1 et position de début de la trame 2
                trameActuelle = trameEnCours.Substring(allIndexes[0],
                    (allIndexes[1] - allIndexes[0]));

                // The buffer keeps the second start onward, which becomes the next frame's
                // beginning.
                trameEnCours = trameEnCours.Substring(allIndexes[1]);
                await ProcessTrame(trameActuelle);
            }
            catch (Exception ex)
            {
            }
        }
    }

    public override string VID => "VID_0403";
    public override string PID => "PID_6001";

    
    public async Task ProcessTrame(string trame)
    {
        await Task.Run(() =>
        {
            if (trame.Length < 21)
            {
                return;
            }

            if (IsBoxSetting(trame))
            {
                MainPage.GetInstance().DataReceived = true;
                ProcessBoxSetting(VallatraBoxOldConverter.BinaryStringToHexString(trame));
            }

            else if (IsBoxDatas(trame))
            {
                MainPage.GetInstance().DataReceived = true;
                ProcessBoxDatas(VallatraBoxOldConverter.BinaryStringToHexString(trame));
            }

            else if (IsBoxAck(trame))
            {
                MainPage.GetInstance().DataReceived = true;
                ProcessBoxAck(VallatraBoxOldConverter.BinaryStringToHexString(trame));
            }
        });
    }
    
    private bool IsBoxSetting(string trame)
    {
        trame = trame.Replace("-", "");
        
        if (trame.Substring(16, 8).Equals(BoxSettingsID))
        {
            return true;
        }

        return false;
    }

   /// <summary>
   /// Test si ID de la trame correspond à un envoi de datas par la VallatraBox
   /// </summary>
   /// <param name="trame"></param>
   /// <returns></returns>
    private bool IsBoxDatas(string trame)
    {
        trame = trame.Replace("-", "");

        if (trame.Substring(16, 8).Equals(BoxDatasID))
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Test si ID de la trame correspond à un Ack envoyé par la VallatraBox
    /// </summary>
    /// <param name="trame"></param>
    /// <returns></returns>
    private bool IsBoxAck(string trame)
    {
        trame = trame.Replace("-", "");

        if (trame.Substring(16, 8).Equals(BoxAckID))
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Matches do not overlap, because the search resumes past each match. Searching "1111" for
    /// "11" gives 0 and 2.
    /// </summary>
    public List<int> AllIndexesOf(string str, string value)
    {
        if (String.IsNullOrEmpty(value))
            throw new ArgumentException("the string to find may not be empty", "value");
        List<int> indexes = new List<int>();
        int index;
        for (index = 0; ; index += value.Length)
        {
            index = str.IndexOf(value, index);
            if (index == -1)
                return indexes;
            indexes.Add(index);
        }
    }
    
    /// <summary>
    /// Sets up settings and interface from a json
    /// </summary>
    /// <param name="trame"></param>
    private void ProcessBoxSetting(string trame)
    {
        trame = trame.Replace("-", "");
        // Removes the hex header of 16 sync bits plus type 0x01 before decoding the payload as
        // UTF-8.
        trame = trame.Replace("FFFF01", "");
        var jsonSetting = System.Text.Encoding.UTF8.GetString(VallatraBoxOldConverter.HexStringToBytes(trame));

        // Validation du json quand les données sont envoyées en boucle
        string[] tabJsonString = jsonSetting.Split('}');
        // Keeps text up to the first '}' so a repeated "{..}{..}" yields one object. Settings JSON
        // with nested objects would therefore be cut.
        jsonSetting = tabJsonString[0] + "}";
        
        if (VallatraBoxOldJsonValidation.IsValidJson(jsonSetting))
        {
            VallatraBoxOldSettings boxSettings = JsonConvert.DeserializeObject<VallatraBoxOldSettings>(jsonSetting);
            BOldSettings = boxSettings;
            // VallatraId must be a decimal integer, or this throws. 4660 becomes "1234" and then
            // "12-34". 74565 becomes "12345", then its last four digits "2345", then "23-45".
            String tempId = (Convert.ToInt32(boxSettings.VallatraId)).ToString("X");
            tempId = tempId.PadLeft(4, '0'); // Complete a left
            
            // Prend les 4 derniers digits
            tempId = tempId.Substring(tempId.Length - 4);
            SerialNumber = tempId.Substring(0, 2) + "-" + tempId.Substring(2);

            //Type
            var typeCString = "";
            // Any other type leaves the name with no type prefix.
            switch (boxSettings.Type)
            {
                case "30000":
                    typeCString = "(X) ";
                    break;
                case "30300":
                    typeCString = "(X) ";
                    break;
                case "30400":
                    typeCString = "(1K) ";
                    break;
                case "30500":
                    typeCString = "(10K) ";
                    break;
                case "30700":
                    typeCString = "(1K Déportée) ";
                    break;
            }

            // Sets Name, Image and WebApp
            SensorName = "VallatraBox " + typeCString + SerialNumber;
            SensorImage = "riumbox_gm.png";

            // Check mac Adress not null && exists
            if (string.IsNullOrEmpty(boxSettings.AdresseMac))
            {
                // The placeholder is only written into the settings; MacAdress keeps its previous
                // value.
                boxSettings.AdresseMac = "00.00.00.00.00.00";
            }
            else
            {
                MacAdress = boxSettings.AdresseMac;
            }

            // Must be set before SetVallatraBoxConfigurator, which reads SensorVersion.
            SensorVersion = boxSettings.McuVersion;

            WebApp = boxSettings.WebApp;
            SetVallatraBoxConfigurator();

            CalibrationDate = boxSettings.LastCalibration;

            

            if (MainPage.GetInstance().MainFlexLayout.Content.ToString() == "SolveTia.Views.ConnectionViews.LoadingView")
            {
                // This runs inside ProcessTrame's Task.Run, so navigation is posted to the UI
                // thread. It happens only when the loading view is shown.
                Device.BeginInvokeOnMainThread(() => { MainPage.GetInstance().GoParameterPage(null, null); });
            }
        }
    }
    
   /// <summary>
   /// Updates datas from a datas json
   /// </summary>
   /// <param name="trame"></param>
    private void ProcessBoxDatas(string trame)
    {
        trame = trame.Replace("-", "");
        trame = trame.Replace("FFFF03", "");
        var jsonDatas = System.Text.Encoding.UTF8.GetString(VallatraBoxOldConverter.HexStringToBytes(trame));
        // Rewrites "}{" as "},{" for back-to-back objects. Only text that then passes IsValidJson
        // is used.
        jsonDatas = jsonDatas.Replace("}{", "},{");

        // Validation du json quand les données sont envoyées en boucle
   
        if (VallatraBoxOldJsonValidation.IsValidJson(jsonDatas))
        {
            VallatraBoxOldDatas datas = JsonConvert.DeserializeObject<VallatraBoxOldDatas>(jsonDatas);
            CountRate = datas.Count;
            DoseRate = Math.Round(datas.DoseRate,2);
            SensorDatasList.Instance.AddDatasList(CountRate, (double)DoseRate);
        }
    }
    
    /// <summary>
    /// Process if an Ack trame is sent.
    /// Gets the settings sent at the first json datas trame.
    /// </summary>
    /// <param name="trame"></param>
    private void ProcessBoxAck(string trame) // Les variables sont sauvegardées avant l'envoi dans la VallatraBox, car le JSON sent par l'Ack est incomplet
    {
        trame = trame.Replace("-", "");
        trame = trame.Replace("FFFF02", "");
        var jsonSetting = System.Text.Encoding.UTF8.GetString(VallatraBoxOldConverter.HexStringToBytes(trame));
        jsonSetting = jsonSetting.Replace("}{", "},{"); // 2e attempt to develop change json in valid json
        
        // Newtonsoft calls the parameterless constructor, which copies BOldSettings first, so
        // fields missing from the incomplete Ack keep their saved values. BOldSettings must
        // already be set.
        VallatraBoxOldSettingsToSend boxSettings = JsonConvert.DeserializeObject<VallatraBoxOldSettingsToSend>(jsonSetting);
        // Vérification ici

        bool _isDataEquals = true;
        // Only Factor, TH1, TH2, Distant and Local are compared. The first mismatch decides the
        // result.
        if (boxSettings.Factor != boxSettingsToSend.Factor) //IEEE754 single (32-bit) - 4 bytes
        {
            _isDataEquals = false;
        }
        else if (boxSettings.TH1 != boxSettingsToSend.TH1)
        {
            _isDataEquals = false;
        }
        else if (boxSettings.TH2 != boxSettingsToSend.TH2)
        {
            _isDataEquals = false;
        }
        else if(!boxSettings.Distant.Equals(boxSettingsToSend.Distant))
        {
            _isDataEquals = false;
        }
        else if(!boxSettings.Local.Equals(boxSettingsToSend.Local))
        {
            _isDataEquals = false;
        }

        if (_isDataEquals)
        {
            AlertDialogPopupViewModel.Instance.OpenPopup("Informations", Resources.Strings.AppRes.datas_save);
        }
        else
        {
            AlertDialogPopupViewModel.Instance.OpenPopup("Informations", Resources.Strings.AppRes.datas_not_save);
        }
    }
}
