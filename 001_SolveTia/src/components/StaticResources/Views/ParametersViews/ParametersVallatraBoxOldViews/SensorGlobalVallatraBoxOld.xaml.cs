/// <summary>
/// Contains and manages the data that represents the visual aspect of riumbox
/// </summary>
namespace SolveTia.Views.ParametersViews.ParametersVallatraBoxOldViews;

using System;
using System.Linq;
using SolveTia.Components.Dialogs;
using SolveTia.Resources.Strings;
using SolveTia.VallatraWeb.VallatraWebOld;
using SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxOld;
using SolveTia.Services;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;

/// <inheritdoc cref="Microsoft.Maui.Controls.ContentView"/>
public partial class SensorGlobalViewVallatraBoxOld : Microsoft.Maui.Controls.ContentView
{
    /// <summary>
    /// The binding context is set and the XAML loaded only when the old VallatraBox check passes;
    /// otherwise the view stays empty and unbound.
    /// </summary>
    public SensorGlobalViewVallatraBoxOld()
    {
        if (SensorsChecker.IsVallatraBoxOld())
        {
            this.BindingContext = SensorGlobalVallatraBoxOldViewModel.Instance;
            this.InitializeComponent();
        }
    }


    public async void PairSensorForAppToWeb_Clicked(object sender, EventArgs e)
    {
        var line = await FileManagerService.GetFileData().ConfigureAwait(true);
        if (line != null)
        {
            // All passes unless some entry contains both "false" and "true"; an empty list passes
            // too.
            if (line.All(l => !l.Contains("false") || !l.Contains("true")))
            {
                int cpt = 0;
                bool verif;
                OldLicence Qr;
                do
                {
                    SensorGlobalVallatraBoxOldViewModel.Instance.SetMessageIsPairing();
                    try
                    {
                        // This copies every entry but the first. Because line never changes inside
                        // the loop, each pass saves the same shortened list. An empty list makes
                        // the size -1, which throws and ends in the catch.
                        var tmp = new string[line.Length - 1];
                        for (int i = 0; i < tmp.Length; i++)
                        {
                            tmp[i] = line[i + 1];
                        }
                        // cpt moves one entry forward per failed check. With three entries that
                        // all fail, indexes 0, 1 and 2 are tried, then index 3 throws and the
                        // catch stops the loop.
                        Qr = new OldLicence(line[cpt]);
                        FileManagerService.SaveFile(tmp);
                        verif = await Qr.VerifyLicence();
                        cpt++;
                    }
                    catch (Exception)
                    {
                        // Any failure in the loop shows the pairing error and returns early, so
                        // ErrorDuringSave is not reset on this path.
                        await SensorGlobalVallatraBoxOldViewModel.Instance.SetErrorPairMessage();
                        return;
                    }

                } while (!verif);

                try
                {
                    // Configure settings for VallatraBox Old.
                    if (!SensorGlobalVallatraBoxOldViewModel.Instance.ErrorDuringSave & verif && GlobalSession.Instance.GlobalOldSensor!.Equals(VallatraBoxOldModel.Instance))
                    {
                        // The verified licence must go into the configurator first, because
                        // WriteOnDevice sends boxSettingsToSend as prepared after that step.
                        VallatraBoxOldModel.Instance.VallatraBoxOldConfigurator.ConfigureVallatraBoxQr(Qr);
                        await GlobalSession.Instance.GlobalOldSensor!.WriteOnDevice(VallatraBoxOldModel.Instance.boxSettingsToSend.PrepareToSend(), true, true);
                    }
                }
                catch (Exception)
                {
                    AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.error_appair, AppRes.error_appair_platform);
                }
                // The save-error flag is cleared on every path that gets past the pairing loop,
                // whether or not configuration ran or threw.
                SensorGlobalVallatraBoxOldViewModel.Instance.ErrorDuringSave = false;
                return;
            }
        }
        // This runs when no file data came back or the entry check failed.
        AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.error_appair, AppRes.not_licence_sensor_licence_solvetia);
        return;
    }

    public void Disconnect_Clicked(object sender, EventArgs e)
    {
        VallatraBoxOldModel.Instance.UsbVallatraBoxOld.DisconnectVallatraBox();
    }

}
