// Stand-in for Plugin.Maui.Audio (AudioManager.Current.CreatePlayer, IAudioPlayer): reads the sound and reports through the headless host (stdout) that it plays.
using Microsoft.Maui.Controls.Headless;
namespace Plugin.Maui.Audio
{
    public interface IAudioManager { IAudioPlayer CreatePlayer(Stream audioStream); }

    public interface IAudioPlayer : IDisposable
    {
        bool Loop { get; set; }
        void Play();
        void Stop();
    }

    public sealed class AudioManager : IAudioManager
    {
        public static IAudioManager Current { get; } = new AudioManager();
        public IAudioPlayer CreatePlayer(Stream audioStream) => new Player(audioStream);

        private sealed class Player : IAudioPlayer
        {
            private readonly long _bytes;
            /// <summary>
            /// Keeps only the stream's length: no sound is decoded, so a stream of any content
            /// gives a player.
            /// </summary>
            public Player(Stream s) { using var m = new MemoryStream(); s.CopyTo(m); _bytes = m.Length; }
            public bool Loop { get; set; }
            private bool _playing;
            public void Play() { _playing = true; HeadlessHost.Print($"[audio] playing sound ({_bytes} bytes{(Loop ? ", looped" : "")})"); }
            public void Stop() { if (_playing) HeadlessHost.Print("[audio] sound stopped"); _playing = false; }
            public void Dispose() => _playing = false;
        }
    }
}
