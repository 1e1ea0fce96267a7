/*
 * Runs a dose-rate calibration screen. It takes timed measurements against a theoretical dose rate
 * and keeps the finished ones in a list shared with DatasViewModel. It suggests a new calibration
 * factor from the latest measurement's average dose rate and writes that factor to whichever
 * sensor type SensorsChecker reports. StartMesure creates the current Measure, and StopMesure or
 * EndMeasure end it; the fields stopMesure, IsMeasuring and IsClearingDatas carry state between
 * these calls and ClearData. Export writes the selected measures to a report and stamps a
 * calibration date on the older sensor types.
 */
using Microsoft.Maui.ApplicationModel;
using SolveTia.Audio;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.ExportReports;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.VallatraBox;
using SolveTia.Sensors.RadNextGen;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxOld;
using SolveTia.Sensors.Stick;
using SolveTia.Sensors.Trames;
using SolveTia.Utils;
using SolveTia.Utils.Helpers;
using SolveTia.Views.CalibrationViews;
using System.Collections.ObjectModel;
using System.Text;

namespace SolveTia.ViewModels.CalibrationViewModels
{
    public class DosimetryViewModel : BaseViewModel
    {
        #region Constructs

        /// <summary>
        /// Shared instance, created once when the type is first used; the constructor is still
        /// public.
        /// </summary>
        public static DosimetryViewModel Instance
        {
            get;
        } = new DosimetryViewModel();

        /// <summary>
        /// Defaults are a theoretical dose rate and factor of 1, a 60-second measurement and
        /// enabled inputs.
        /// </summary>
        public DosimetryViewModel()
        {
            TheoricalDoserate = 1;
            NewCalibrationFactor = 1;
            MeasureDuration = 60;

            ListOfMeasures = new ObservableCollection<Measure>();
            IsEnableBlock = true;
            ValidationText = " ";
            ButtonStartMeasurementTitle = AppRes.start_measurement;
        }

        #endregion Constructs

        #region Properties

        /// <summary>
        /// During a measurement UpdateTimer overwrites this value, so EndMeasure restores the
        /// duration StartMesure saved in measureDurationOrigine.
        /// </summary>
        public int MeasureDuration
        {
            get => GetValue<int>();
            set => SetValue(value);
        }

        public double? TheoricalDoserate { get => GetValue<double?>(); set => SetValue(value); }

        public bool IsEnableBlock
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public string ButtonStartMeasurementTitle { get => GetValue<string>(); set => SetValue(value); }

        /// <summary>
        /// Setting the list also hands the same collection to DatasViewModel, so both view models
        /// work on one list; ClearData empties it in place and keeps that sharing intact.
        /// </summary>
        public ObservableCollection<Measure> ListOfMeasures
        {
            get => GetValue<ObservableCollection<Measure>>();
            set
            {
                SetValue(value);
                DatasViewModel.Instance.ListOfMeasures = ListOfMeasures;
            }
        }

        public bool IsVisibleLabelErrorNoMeasure { get => GetValue<bool>(); set => SetValue(value); }

        /// <summary>
        /// The sound button state is derived from the public field IsSoundOn, which raises no
        /// change event; call UpdateSoundButton after changing it.
        /// </summary>
        public double SoundButtonOpacity => IsSoundOn ? 1 : 0.5;

        public bool IsEnableSoundButton => IsSoundOn;

        public string SoundButtonImageSource => IsSoundOn ? "sound_on.png" : "sound_off.png";

        #endregion Properties

        #region Fields

        /// <summary>
        /// Tells a user stop apart from a measurement that ran to its end, so EndMeasure plays the
        /// end sound only in the second case.
        /// </summary>
        private bool stopMesure = false;
        private bool IsMeasuring = false;
        /// <summary>
        /// Set by ClearData so that an EndMeasure arriving during its one-second wait does not add
        /// the stopped measure back to the list being cleared.
        /// </summary>
        private bool IsClearingDatas = false;
        private Measure measure = null;
        private int measureDurationOrigine;
        public bool IsSoundOn = false;

        #endregion Fields

        #region Private Methods

        public void UpdateSoundButton()
        {
            OnPropertyChanged(nameof(SoundButtonOpacity));
            OnPropertyChanged(nameof(IsEnableSoundButton));
            OnPropertyChanged(nameof(SoundButtonImageSource));
        }

        /// <summary>
        /// The new measure is numbered from the current list size, e.g. with 3 stored measures it
        /// becomes number 4. Its selection checkbox stays hidden, and new and old sensors use
        /// different start routines.
        /// </summary>
        public void StartMesure()
        {
            IsMeasuring = true;
            stopMesure = false;
            measureDurationOrigine = MeasureDuration;
            IsEnableBlock = false;
            measure = new Measure(DateTime.Now.ToString("HH:mm:ss"), MeasureDuration, TheoricalDoserate, ListOfMeasures.Count + 1) { IsVisibleCheckBox = false };
            if (SensorsChecker.IsNewSensors())
                measure.StartMeasure();
            else
                measure.StartMeasureOldSensors();
        }

        /// <summary>
        /// Needs a running measure: measure is null before StartMesure and again after EndMeasure.
        /// stopMesure is set so that a later EndMeasure skips the end sound.
        /// </summary>
        public void StopMesure()
        {
            stopMesure = true;
            IsEnableBlock = true;
            measure.StopMeasure();
            IsMeasuring = false;
        }

        public void UpdateTimer(int chrono) => MeasureDuration = chrono;

        /// <summary>
        /// Measures shorter than one second, or ending while data are being cleared, are discarded
        /// instead of stored. A stored measure triggers SetSelectAll on DatasViewModel. The view is
        /// told before measure is set to null.
        /// </summary>
        public void EndMeasure()
        {
            if (!stopMesure)
            {
                IsSoundOn = true;
                UpdateSoundButton();
                ListenAudio.PlaySound();
            }

            IsEnableBlock = true;

            MeasureDuration = measureDurationOrigine;

            if (!IsClearingDatas && measure.Duration >= 1)
            {
                ListOfMeasures.Add(measure);
                DatasViewModel.Instance.SetSelectAll();
            }

            DosimetryView.Instance.MeasureFinished();
            measure = null;
            IsMeasuring = false;
        }

        /// <summary>
        /// Stops any running measure first. The 1000 ms delay keeps IsClearingDatas raised while
        /// that measure ends, so it is not added to the list that is then cleared.
        /// </summary>
        public async Task ClearData()
        {
            IsClearingDatas = true;
            if (IsMeasuring)
            {
                StopMesure();
            }

            await Task.Delay(1000);
            ListOfMeasures.Clear();
            IsClearingDatas = false;
        }

        /// <summary>
        /// For VallatraOp, VallatraBox and RadNextGen the getter reads the live factor from that
        /// sensor's model and ignores stored values. For other sensors it returns the value stored
        /// by the setter, e.g. through SetFactorActual.
        /// </summary>
        public double? ActualCalibrationFactor
        {
            get
            {
                if (SensorsChecker.IsVallatraOp())
                    return VallatraOpModel.Instance.CalibrationFactorDoseRate;
                if (SensorsChecker.IsVallatraBox())
                    return (double)VallatraBoxModel.Instance.CalibrationFactor;
                if (SensorsChecker.IsRadNextGen())
                    return (double)RadNextGenModel.Instance.CalibrationFactor;
                return GetValue<double?>();
            }
            set => SetValue(value);
        }

        public double? NewCalibrationFactor { get => GetValue<double?>(); set => SetValue(value); }

        public void SetFactorActual() => ActualCalibrationFactor = GlobalSession.Instance.GlobalOldSensor.FactorCalibration;

        /// <summary>
        /// Uses the last measure in the list. Old sensors get theoretical × actual ÷ measured
        /// average, rounded to 4 decimals, e.g. 2 × 1.5 ÷ 2.5 = 1.2. An empty list (index -1) or a
        /// null operand throws, and the catch falls back to a factor of 1.
        /// </summary>
        public void SuggestCalibrationFactor()
        {
            try
            {
                if (SensorsChecker.IsNewSensors())
                    NewCalibrationFactor = CalibrationMeasureComputer.SuggestDoseRateCalibrationFactor(ActualCalibrationFactor, TheoricalDoserate, ListOfMeasures[ListOfMeasures.Count - 1].AverageDoseRate);
                else
                    NewCalibrationFactor = Math.Round((double)((TheoricalDoserate * ActualCalibrationFactor) / ListOfMeasures[ListOfMeasures.Count - 1].AverageDoseRate)!, 4);
            }
            catch (Exception)
            {
                NewCalibrationFactor = 1;
            }
        }

        /// <summary>
        /// Caps the factor at 9999.9999; a null factor compares false and is left as is.
        /// </summary>
        public void VerifyMaximumNewCalibrationFactor()
        {
            if (NewCalibrationFactor >= 9999.9999)
            {
                NewCalibrationFactor = 9999.9999;
            }
        }

        /// <summary>
        /// Caps the theoretical dose rate near 9999.99; a null value is left unchanged.
        /// </summary>
        public void VerifyMaximumNewTheoricalDose()
        {
            if (TheoricalDoserate > 9999.99f)
            {
                TheoricalDoserate = 9999.99f;
            }
        }

        #region Viewmodel calibration

        public bool IsEnableButtonSend { get => GetValue<bool>(); set => SetValue(value); }

        public double ButtonSendOpacity { get => GetValue<double>(); set => SetValue(value); }

        public string ValidationText { get => GetValue<string>(); set => SetValue(value); }

        /// <summary>
        /// The send button stays disabled while a calibration is being written.
        /// SetValidationMessageAsync and SetErrorMessageAsync enable it again.
        /// </summary>
        public void DisableSendButton()
        {
            ButtonSendOpacity = 0.5;
            IsEnableButtonSend = false;
        }

        public void EnableSendButton()
        {
            ButtonSendOpacity = 1;
            IsEnableButtonSend = true;
        }

        /// <summary>
        /// Completes at once; it returns a Task only so callers can await it in sequence.
        /// </summary>
        public Task SetRegistrationMessageAsync()
        {
            ValidationText = AppRes.recalibrer_registration;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows the success text for 2 s, clears it, then re-enables the send button.
        /// </summary>
        public async Task SetValidationMessageAsync()
        {
            ValidationText = AppRes.recalibrer_validation;
            await Task.Delay(2000);
            ValidationText = "";
            EnableSendButton();
        }

        public async Task SetErrorMessageAsync()
        {
            ValidationText = AppRes.recalibrer_error;
            await Task.Delay(2000);
            ValidationText = "";
            EnableSendButton();
        }

        public void UpdateActualFactor() => OnPropertyChanged(nameof(ActualCalibrationFactor));

        /// <summary>
        /// Clamps the factor to at least 0.0001 and locks the send button. The sensor checks are
        /// separate ifs, not else-ifs. VallatraOp and RadNextGen leave control mode before the
        /// factor is sent. VallatraOp gets NaN in the energy slot and the factor in the dose-rate
        /// slot; VallatraBox and RadNextGen get it as a float. The delays give the sensor time to
        /// answer before ResultOfFactorDoseRateSender reads LastTrameResponse.
        /// </summary>
        public async Task Recalibrate()
        {
            if (NewCalibrationFactor < 0.0001)
            {
                NewCalibrationFactor = 0.0001;
            }
            DisableSendButton();
            await SetRegistrationMessageAsync();

            if (SensorsChecker.IsNewSensors())
            {
                if (SensorsChecker.IsVallatraOp())
                {
                    await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)MessageType.Sensor_Desactivate_Mode_Control));
                    await Task.Delay(1500);
                    await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeEnergyAndDoserateFactor((byte)MessageType.Sensor_RCF_Flt, double.NaN, Convert.ToDouble(NewCalibrationFactor)));
                    await Task.Delay(1000);
                }
                if (SensorsChecker.IsVallatraBox())
                {
                    await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeDoseRateFactor((byte)MessageType.Sensor_RCF_Flt, Convert.ToSingle(NewCalibrationFactor)));
                    await Task.Delay(1000);
                }
                if (SensorsChecker.IsRadNextGen())
                {
                    await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)MessageType.Sensor_Desactivate_Mode_Control));
                    await Task.Delay(1000);
                    await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeDoseRateFactor((byte)MessageType.Sensor_RCF_Flt, Convert.ToSingle(NewCalibrationFactor)));
                    await Task.Delay(2000);
                }
                if (await ResultOfFactorDoseRateSender())
                {
                    UpdateActualFactor();
                    ValidationText = "";
                }
            }
            else if (SensorsChecker.IsVallatraBoxOld())
            {
                // The old box takes the factor as part of its whole settings block, which is
                // written back in one go.
                VallatraBoxOldModel.Instance.boxSettingsToSend.Factor = Convert.ToDouble(NewCalibrationFactor);
                await GlobalSession.Instance.GlobalOldSensor.WriteOnDevice(VallatraBoxOldModel.Instance.boxSettingsToSend.PrepareToSend());
                await SetValidationMessageAsync();
            }
            else if(SensorsChecker.IsVallatraStick())
            {
                // The stick expects the factor times 10000 as an 8-digit zero-padded integer, e.g.
                // 1.2345 becomes "CAL:00012345".
                var factor = Math.Round((double)NewCalibrationFactor * 10000);
                var trame = $"CAL:{factor.ToString().PadLeft(8, '0')}";

                await GlobalSession.Instance.GlobalOldSensor.WriteOnDevice(Encoding.ASCII.GetBytes(trame), writeOnActualReceiver: false);
                await SetValidationMessageAsync();
            }
        }

        /// <summary>
        /// Success means the sensor's last response exists and is OK. Control mode is reactivated
        /// only on success. In both cases VallatraOp and RadNextGen are asked for their global
        /// parameters, and the validation or error message re-enables the send button.
        /// </summary>
        private async Task<bool> ResultOfFactorDoseRateSender()
        {
            if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)MessageType.Sensor_Activate_Mode_Control));
                await SetValidationMessageAsync();
                if (SensorsChecker.IsVallatraOp() || SensorsChecker.IsRadNextGen())
                {
                    await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)MessageType.Sensor_Get_Param_Global));
                }
                return await Task.FromResult(true);
            }
            else
            {
                await SetErrorMessageAsync();
                if (SensorsChecker.IsVallatraOp() || SensorsChecker.IsRadNextGen())
                {
                    await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)MessageType.Sensor_Get_Param_Global));
                }
                return await Task.FromResult(false);
            }
        }

        #endregion Viewmodel calibration

        #region Export
        public bool LabelErrorSelectedExport { get => GetValue<bool>(); set => SetValue(value); }

        /// <summary>
        /// Collects the selected measures in list order. If none are selected, the error label is
        /// shown and nothing is exported.
        /// </summary>
        public async Task ExportMeasureButtonClickedAsync()
        {
            var measuresTosend = new ObservableCollection<Measure>();
            for (int i = 0; i <= ListOfMeasures.Count() - 1; i++)
            {
                if (ListOfMeasures[i].Selected)
                {
                    measuresTosend.Add(ListOfMeasures[i]);
                }
            }

            if (measuresTosend.Any())
            {
                LabelErrorSelectedExport = false;
                await MeasuresReport.Instance.CreateMeasureExport(measuresTosend);

                // After the report, only the old box and the stick get a calibration timestamp.
                // The sensor type is found by comparing against their singleton instances.
                if (GlobalSession.Instance.GlobalOldSensor != null)
                {
                    if (GlobalSession.Instance.GlobalOldSensor.Equals(VallatraBoxOldModel.Instance))
                    {
                        VallatraBoxOldModel.Instance.boxSettingsToSend.LastCalibration = new Timestamp().Time;
                        await GlobalSession.Instance.GlobalOldSensor.WriteOnDevice(VallatraBoxOldModel.Instance.boxSettingsToSend.PrepareToSend(), writeOnActualReceiver: false);
                    }
                    else if(GlobalSession.Instance.GlobalOldSensor.Equals(StickModel.Instance))
                    {
                        // The stick receives the timestamp as text after a "CAL_DATE:" prefix.
                        var transformIntToString = new Timestamp().Time.ToString();
                        byte[] bytes = Encoding.ASCII.GetBytes($"CAL_DATE:{transformIntToString}");
                        await GlobalSession.Instance.GlobalOldSensor.WriteOnDevice(bytes, writeOnActualReceiver: false);
                    }
                }
            }
            else
            {
                LabelErrorSelectedExport = true;
            }
        }
        #endregion Export

        #endregion Private Methods
    }
}
