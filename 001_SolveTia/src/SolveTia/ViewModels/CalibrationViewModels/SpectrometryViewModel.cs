/*
 * Runs energy calibration for the VallatraOp sensor. Each update adds the sensor's histogram into
 * a 512-channel spectrum and advances a seconds counter and running totals. The user picks a peak
 * energy, either as a chart point or by a Gaussian fit inside a min/max window, and it is compared
 * with a theoretical isotope energy as a percent error. A factor is then suggested from that
 * energy and sent over USB. InitSpectrum resets spectrum, timer and totals together on
 * construction, in ClearData and after a successful recalibration.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using SolveTia.ExportReports;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Trames;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels;
using System.Collections.ObjectModel;

namespace SolveTia.ViewModels.CalibrationViewModels
{
    public class SpectrometryViewModel : BaseViewModel
    {
        #region Constructs

        public static SpectrometryViewModel Instance
        {
            get;
        } = new SpectrometryViewModel();

        /// <summary>
        /// The fit window starts at energies 0 to 2000.
        /// </summary>
        public SpectrometryViewModel()
        {
            InitSpectrum();
            IsEnableRecalibrateButton = true;
            UpdateRecalibrateButton();
            InitIsotopList();
            MinimumValue = 0;
            MaximumValue = 2000;
        }

        #endregion Constructs

        #region Properties
        /// <summary>
        /// Returns 0 while no theoretical energy is set (≤ 0, e.g. after ClearData). The measured
        /// energy is truncated to an int before the comparison. Both input setters raise a change
        /// for this property.
        /// </summary>
        public int Error
        {
            get
            {
                if (TheoricalValueEnergy <= 0) return 0;

                return VallatraOpComputer.CalculPercentErrorBetweenTheoricalAndMeasuredEnergyValues(theoricalValue: TheoricalValueEnergy, measuredValue: (int)EnergyValue);
            }
        }
        public void ClearData()
        {
            InitSpectrum();
            SelectedDataPointIndex = 0;
            TheoricalValueEnergy = 0;
        }
        public ObservableCollection<string> IsotopList { get => GetValue<ObservableCollection<string>>(); set => SetValue(value); }
        /// <summary>
        /// The list order must match the indexes in SuggestEnergySwitchIsotope: 0 is 137Cs, 1 is
        /// 60Co and 2 is the personalized entry.
        /// </summary>
        public void InitIsotopList()
        {
            IsotopList = new ObservableCollection<string>();
            IsotopList.Add("137Cs");
            IsotopList.Add("60Co");
            IsotopList.Add($"{AppRes.personalized}");
        }
        /// <summary>
        /// Index 0 gives 662 and index 1 gives 1333, both read-only. Any other index, including -1
        /// when nothing is selected, sets 1 and unlocks the entry for a custom value.
        /// </summary>
        internal void SuggestEnergySwitchIsotope(int selectedindex)
        {
            switch (selectedindex)
            {
                //case 0 option isotope 137Cs
                case 0:
                    TheoricalValueEnergy = 662;
                    IsEnabledEntry = false;
                    break;
                //case 1 option isotope 60Co
                case 1:
                    TheoricalValueEnergy = 1333;
                    IsEnabledEntry = false;
                    break;
                //case 2 option isotope Personalized
                default:
                    TheoricalValueEnergy = 1;
                    IsEnabledEntry = true;
                    break;
            }
        }

        public bool IsEnabledEntry { get => GetValue<bool>(); set => SetValue(value); }

        public int TheoricalValueEnergy
        {
            get => GetValue<int>();
            set
            {
                SetValue(value);
                OnPropertyChanged(nameof(Error));
            }
        }

        public double MinimumValue { get => GetValue<double>(); set => SetValue(value); }

        public double MaximumValue { get => GetValue<double>(); set => SetValue(value); }

        public double σ { get => GetValue<double>(); set => SetValue(value); }

        public double μ { get => GetValue<double>(); set => SetValue(value); }

        public double A { get => GetValue<double>(); set => SetValue(value); }

        public double Xmin { get => GetValue<double>(); set => SetValue(value); }

        public double Xmax { get => GetValue<double>(); set => SetValue(value); }

        /// <summary>
        /// Fits within the MinimumValue–MaximumValue window, then selects the channel whose energy
        /// lies closest to the fitted mean. It finds the minimum distance first, then the first
        /// channel matching it within 1e-7. For example, μ = 661.7 with channels at 660.2 and 663.1
        /// selects 660.2. EnergyValue is then overwritten with μ rounded to 2 decimals, with a
        /// floor of 0.
        /// </summary>
        public void CalculateGaussian()
        {
            (double σ, double μ, double A) fit = VallatraOpComputer.CalculateGaussian(SpectrumDatas, MinimumValue, MaximumValue);

            double diff = SpectrumDatas.Min(x => Math.Abs(x.Energie - fit.μ));

            BarChartSpectreViewModel spectreViewModel = SpectrumDatas.First(x => Math.Abs(Math.Abs(x.Energie - fit.μ) - diff) < 0.0000001);

            int index = SpectrumDatas.IndexOf(spectreViewModel);

            GrapheSpectreEnergyValueSelectionChanged(index);

            σ = fit.σ;
            μ = fit.μ;
            A = fit.A;
            EnergyValue = Math.Round(fit.μ, 2) < 0 ? 0 : Math.Round(fit.μ, 2);
        }
        /// <summary>
        /// The index range 0–511 matches the 512 spectrum channels, and an index outside it, such
        /// as -1, gives 0. All three selection methods share SelectedDataPointIndex, so picking a
        /// window bound also moves the selected point.
        /// </summary>
        public void GrapheSpectreEnergyValueSelectionChanged(int selectedIndex)
        {
            SelectedDataPointIndex = selectedIndex;
            EnergyValue = ((SelectedDataPointIndex >= 0) && (SelectedDataPointIndex <= 511)) ? Math.Round(SpectrumDatas[SelectedDataPointIndex].Energie, 2) : 0;
        }
        public void GrapheSpectreMinimumValueSelectionChanged(int selectedIndex)
        {
            SelectedDataPointIndex = selectedIndex;
            MinimumValue = ((SelectedDataPointIndex >= 0) && (SelectedDataPointIndex <= 511)) ? Math.Round(SpectrumDatas[SelectedDataPointIndex].Energie, 2) : 0;
        }
        public void GrapheSpectreMaximumValueSelectionChanged(int selectedIndex)
        {
            SelectedDataPointIndex = selectedIndex;
            MaximumValue = ((SelectedDataPointIndex >= 0) && (SelectedDataPointIndex <= 511)) ? Math.Round(SpectrumDatas[SelectedDataPointIndex].Energie, 2) : 0;
        }

        public double EnergyValue
        {
            get => GetValue<double>();
            set
            {
                SetValue(value);
                OnPropertyChanged(nameof(Error));
            }
        }
        public int SelectedDataPointIndex
        {
            get => GetValue<int>();
            set => SetValue(value);
        }
        public ObservableCollection<BarChartSpectreViewModel> SpectrumDatas { get => GetValue<ObservableCollection<BarChartSpectreViewModel>>(); set => SetValue(value); }
        /// <summary>
        /// Replaces the collection with 512 zero bars whose energies stay 0 until the first update
        /// fills them. The timer and totals are reset with it.
        /// </summary>
        public void InitSpectrum()
        {
            SpectrumDatas = new ObservableCollection<BarChartSpectreViewModel>();

            for (int i = 0; i < 512; i++)
            {
                SpectrumDatas.Add(new BarChartSpectreViewModel { Coups = 0, Energie = 0 });
            }

            InitTimer();
            InitListOfCountsAndDoseRate();

            OnPropertyChanged(nameof(SpectrumDatas));
        }
        /// <summary>
        /// Runs on the main thread because the chart binds to SpectrumDatas. Each channel's
        /// gap-adjusted count is added to its running count, and its energy is recomputed from the
        /// channel index. The timer advances one second per call. Any exception, such as a
        /// histogram with more than 512 channels, is swallowed and skips the rest of that update,
        /// including timer and totals.
        /// </summary>
        public void UpdateDatasSpectrum()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    for (int i = 0; i < VallatraOpModel.Instance.Histogram.Count; i++)
                        SpectrumDatas[i] = new BarChartSpectreViewModel
                        {
                            Coups = SpectrumDatas[i].Coups + VallatraOpComputer.CountWithGap(Convert.ToUInt64(VallatraOpModel.Instance.Histogram[i]), VallatraOpModel.Instance.Gap),
                            Energie = VallatraOpComputer.TransformChannelInEnergy(i)
                        };
                    OnPropertyChanged(nameof(SpectrumDatas));
                    IncrementTimer();
                    IncrementListOfCountsAndDoseRate();
                }
                catch (Exception) { /*ignored*/ }
            });
        }
        #endregion Properties

        #region Fields
        public TimeSpan Timer { get => GetValue<TimeSpan>(); set => SetValue(value); }

        /// <summary>
        /// The "hh" format shows only the hours component, so it wraps after 24 hours.
        /// </summary>
        public string Duration => Timer.ToString(@"hh\:mm\:ss");
        #endregion Fields

        #region Private Methods

        private void InitTimer()
        {
            Timer = TimeSpan.FromSeconds(0);
            OnPropertyChanged(nameof(Duration));
        }
        
        private void IncrementTimer()
        {
            Timer += TimeSpan.FromSeconds(1);
            OnPropertyChanged(nameof(Duration));
        }
        #endregion Private Methods

        #region Viewmodel calibration

        public bool IsCheckLog { get => GetValue<bool>(); set => SetValue(value); }

        public void CheckLogScale()
        {
            IsCheckLog = !IsCheckLog;
        }

        #region CalibrationFactor
        public double FactorValue => VallatraOpModel.Instance.CalibrationFactorEnergy;

        public double NewFactorValue { get => GetValue<double>(); set => SetValue(value); }
        public string ValidationText { get => GetValue<string>(); set => SetValue(value); }
        /// <summary>
        /// Has no change notification of its own; after setting it, call UpdateRecalibrateButton so
        /// the button and its opacity refresh.
        /// </summary>
        public bool IsEnableRecalibrateButton { get; private set; } = true;

        public double OpacityRecalibrateButton
        {
            get
            {
                if (!IsEnableRecalibrateButton)
                {
                    return 0.5;
                }
                else
                {
                    return 1;
                }
            }
        }

        private void UpdateRecalibrateButton()
        {
            OnPropertyChanged(nameof(IsEnableRecalibrateButton));
            OnPropertyChanged(nameof(OpacityRecalibrateButton));
        }

        public void UpdateActualFactor() => OnPropertyChanged(nameof(FactorValue));

        /// <summary>
        /// Locks the button, leaves control mode and sends the new energy factor with NaN in the
        /// dose-rate slot. It waits 2.5 s so LastTrameResponse can reflect the answer. On success
        /// it waits 1 s more before refreshing FactorValue; on failure the error text stays for 3
        /// s. The button is re-enabled in both cases.
        /// </summary>
        public async Task SentFactorEnergyToVallatraOp()
        {
            IsEnableRecalibrateButton = false;
            UpdateRecalibrateButton();
            ValidationText = AppRes.recalibrer_registration;
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)MessageType.Sensor_Desactivate_Mode_Control));
            await Task.Delay(1000);
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeEnergyAndDoserateFactor((byte)MessageType.Sensor_RCF_Flt, Convert.ToDouble(NewFactorValue), double.NaN));
            await Task.Delay(2500);
            if (await ResultOfFactorEnergySender())
            {
                await Task.Delay(1000);
                UpdateActualFactor();
                ValidationText = "";
                IsEnableRecalibrateButton = true;
                UpdateRecalibrateButton();
            }
            else
            {
                await Task.Delay(3000);
                ValidationText = "";
                IsEnableRecalibrateButton = true;
                UpdateRecalibrateButton();
            }
        }

        /// <summary>
        /// return a bool for a result of a successful factor energy or failled factor enery
        /// </summary>
        private async Task<bool> ResultOfFactorEnergySender()
        {
            // On success the accumulated spectrum, timer and totals are discarded through
            // InitSpectrum. Global parameters are requested in both branches.
            if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)MessageType.Sensor_Activate_Mode_Control));
                InitSpectrum();
                ValidationText = AppRes.recalibrer_validation;
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)MessageType.Sensor_Get_Param_Global));
                return await Task.FromResult(true);
            }
            else
            {
                ValidationText = AppRes.recalibrer_error;
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)MessageType.Sensor_Get_Param_Global));
                return await Task.FromResult(false);
            }
        }

        /// <summary>
        /// The suggestion depends only on the currently selected EnergyValue.
        /// </summary>
        internal void SuggestCalibrationFactorEnergy()
        {
            NewFactorValue = VallatraOpComputer.SuggestSpectrometryFactor(EnergyValue);
        }
        #endregion CalibrationFactor

        #region Export
        public async Task Export_SpectrometryDatas()
        {
            // The fit is run first so σ, μ, A and EnergyValue match the current window when the
            // report is built.
            CalculateGaussian();
            await SpectrumReport.Instance.CreateSpectrumReport();
        }
        #endregion Export

        #endregion Viewmodel calibration

        #region CountsAndDoseRate
        /// <summary>
        /// TotalOfCounts adds every channel's gap-adjusted count on each update. TotalOfDoseRate
        /// adds one Ded_HP_10 reading per update and raises no change notification.
        /// </summary>
        public ulong TotalOfCounts { get => GetValue<ulong>(); set => SetValue(value); }
        public float TotalOfDoseRate { get; private set; } = 0;

        private void IncrementListOfCountsAndDoseRate()
        {
            VallatraOpModel.Instance.Histogram.ForEach(coups => TotalOfCounts += VallatraOpComputer.CountWithGap(Convert.ToUInt64(coups), VallatraOpModel.Instance.Gap));
            TotalOfDoseRate += VallatraOpModel.Instance.Ded_HP_10;
        }
        private void InitListOfCountsAndDoseRate()
        {
            TotalOfCounts = 0;
            TotalOfDoseRate = 0;
        }
        #endregion CountsAndDoseRate

    }
}
