/*
 * Lets the user choose one of three data restitution modes and sends it to the sensor. The choice
 * is made by comparing the selected string with the same AppRes labels that fill the list. The
 * match picks an enum value, which is serialized as frame 196. Button state is computed from the
 * selection and _isSending. Neither notifies on its own, so VerifySelectedItem must be called
 * after either changes. On success the sensor's global view model refreshes its restitution mode.
 */
using System.Collections.ObjectModel;
using SolveTia.Appli;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Trames;
using SolveTia.Sensors.Trames.TrameSerializers;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraOpViewModels;

namespace SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraOpViewModels
{
    class DataRestitutionModeVallatraOpViewModel : BaseViewModel
    {
        #region --DataRestitutionMode--Properties--

        /// <summary>
        /// Set to true for the whole of SentDataRestitutionMode, which keeps IsEnableButton false
        /// so a second send cannot start mid-exchange.
        /// </summary>
        private bool _isSending;

        public DataRestitutionModeVallatraOpViewModel()
        {         
            _isSending = false;
            SetVisibilityBlock();
            VerifySelectedItem();
            InitList();
        }

        public string DataRestitutionModesValue
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
            }
        }

        public string ValidationText
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
            }
        }

        #endregion

        #region --DataRestitutionMode--List--

        /// <summary>
        /// Entries are the localized labels themselves, so a selection is identified only by string
        /// equality with AppRes values.
        /// </summary>
        public ObservableCollection<string> RestitutionDatasModeList { get; set; }

        public void InitList()
        {

            RestitutionDatasModeList = new ObservableCollection<string>();
            RestitutionDatasModeList.Add(AppRes.real_time);
            RestitutionDatasModeList.Add(AppRes.periodical);
            RestitutionDatasModeList.Add(AppRes.end_of_intervention);
        }
        #endregion

        #region --DataRestitutionMode--Functions--

        public bool IsEnableButton
        {
            get
            {
                // Example: nothing selected gives false. A selection while a send is running gives
                // false. A selection when idle gives true.
                return DataRestitutionModesValue != null && _isSending == false;
            }
        }

        public double OpacityButton
        {
            get
            {
                if (IsEnableButton == false)
                {
                    return 0.5;
                }
                return 1;
            }
        }

        /// <summary>
        /// Re-raises both computed properties; they are recalculated only when this runs.
        /// </summary>
        internal void VerifySelectedItem()
        {
            OnPropertyChanged(nameof(IsEnableButton));
            OnPropertyChanged(nameof(OpacityButton));
        }

        public bool IsVisibleBlock
        {
            // Read from AppSettings on every get; SetVisibilityBlock forces bindings to read it
            // again.
            get => AppSettings.Select().IsInternalLicense;
        }

        public void SetVisibilityBlock()
        {
            OnPropertyChanged(nameof(IsVisibleBlock));
        }

        internal async Task SentDataRestitutionMode()
        {
            _isSending = true;
            VerifySelectedItem();

            ValidationText = AppRes.data_restitution_registration;
            await GlobalSession.Instance.UsbService.SendToSensor(Sensors.Trames.TramesService.Instance.Serialize(222));
            await Task.Delay(1500);

            // A value matching none of the three labels sends no mode frame, yet the rest of the
            // sequence still runs and checks the last response.
            if (DataRestitutionModesValue == AppRes.real_time)
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TrameSerializer.SelectTrameSerializer(196, RESTITUTION_DATAS_MODE.REAL_TIME));
            }
            else if (DataRestitutionModesValue == AppRes.periodical)
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TrameSerializer.SelectTrameSerializer(196, RESTITUTION_DATAS_MODE.PERIODICAL));
            }
            else if (DataRestitutionModesValue == AppRes.end_of_intervention)
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TrameSerializer.SelectTrameSerializer(196, RESTITUTION_DATAS_MODE.END_INTERVENTION));
            }

            VerifySelectedItem();

            ValidationText = AppRes.data_restitution_registration;
            await Task.Delay(2000);

            // ResultOfDataRestitutionMode sets ValidationText itself; both branches here overwrite
            // it straight away.
            if (await ResultOfDataRestitutionMode() == true)
            {
                ValidationText = AppRes.datas_restitution_validation;
                await Task.Delay(2000);
                _isSending = false;
                VerifySelectedItem();
                OnPropertyChanged("RestitutionDatasMode");
                SensorGlobalVallatraOpViewModel.Instance.UpdateRestitutionDatasMode();
                ValidationText = "";
            }
            else
            {
                ValidationText = AppRes.datas_restitution_impossible;
                await Task.Delay(2000);
                _isSending = false;
                VerifySelectedItem();
                ValidationText = "";
            }

            // Frame 210 closes the exchange after either branch.
            await GlobalSession.Instance.UsbService.SendToSensor(Sensors.Trames.TramesService.Instance.Serialize(210));
        }

        /// <summary>
        /// Success means a non-null last response with IsOK true, and frame 240 is sent before
        /// returning true.
        /// </summary>
        public async Task<bool> ResultOfDataRestitutionMode()
        {
            if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK == true)
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(240));
                ValidationText = AppRes.datas_restitution_validation;
                return await Task.FromResult(true);
            }
            else
            {
                ValidationText = AppRes.datas_restitution_impossible;
                return await Task.FromResult(false);
            }
        }

        #endregion

        #region --DataRestitutionMode--Single--

        public static DataRestitutionModeVallatraOpViewModel Instance { get; } = new();

        #endregion


    }
}
