/*
 * Plays the packaged alarm.wav in a loop, and stops it when StopSound is called or 15 seconds
 * later. The player lives in a static field so StopSound can reach it, and each PlaySound replaces
 * it with a new player. StopSound always clears the sound flag and refreshes the sound button on
 * the dosimetry view model, then does the same on other view models according to which sensor
 * kinds SensorsChecker reports.
 */
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels;
using Plugin.Maui.Audio;
using System.Timers;
using Timer = System.Timers.Timer;

namespace SolveTia.Audio;

public static class ListenAudio
{
    static IAudioPlayer _audioPlayer;

    public static async void PlaySound()
    {
        var audioManager = AudioManager.Current;
        var audioStream = await FileSystem.OpenAppPackageFileAsync("alarm.wav");
        _audioPlayer = audioManager.CreatePlayer(audioStream);
        _audioPlayer.Loop = true;
        _audioPlayer.Play();

        // 15000 ms is 15 s; AutoReset would repeat, but the handler stops the timer on its first
        // tick, so it fires once.
        var timer = new Timer
        {
            Interval = 15000,
            AutoReset = true
        };

        timer.Start();

        timer.Elapsed += (_, _) =>
        {
            StopSound();
            timer.Stop();
        };
    }

    /// <summary>
    /// PlaySound must have run first, since _audioPlayer is only assigned there.
    /// </summary>
    public static void StopSound()
    {
        _audioPlayer.Stop();
        DosimetryViewModel.Instance.IsSoundOn = false;
        DosimetryViewModel.Instance.UpdateSoundButton();

        // The checks are independent, so every view model whose sensor check succeeds is reset,
        // not just the first.
        if (SensorsChecker.IsRDetect())
        {
            CountingMeasureConformityVallatraLightsViewModel.Instance.IsSoundOn = false;
            CountingMeasureConformityVallatraLightsViewModel.Instance.UpdateSoundButton();
        }

        if (SensorsChecker.IsVallatraOp())
        {
            DosimetryConformityVallatraOpViewModel.Instance.IsSoundOn = false;
            DosimetryConformityVallatraOpViewModel.Instance.UpdateSoundButton();
        }

        if (SensorsChecker.IsVallatraBox())
        {
            DosimetryConformityVallatraBoxViewModel.Instance.IsSoundOn = false;
            DosimetryConformityVallatraBoxViewModel.Instance.UpdateSoundButton();
        }

        if (SensorsChecker.IsVallatraCrn())
        {
            CountRateViewModel.Instance.IsSoundOn = false;
            CountRateViewModel.Instance.UpdateSoundButton();
        }
    }
}
