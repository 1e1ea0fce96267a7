// Stand-in for MAUI's dispatching: Device (Controls), MainThread (Essentials), IDispatcher/Dispatcher, BindableObject.Dispatcher — all on the headless main loop.
using Microsoft.Maui.Controls.Headless;
using Microsoft.Maui.Dispatching;

namespace Microsoft.Maui.Dispatching
{
    public interface IDispatcher
    {
        bool IsDispatchRequired { get; }
        bool Dispatch(Action action);
        bool DispatchDelayed(TimeSpan delay, Action action);
    }

    public sealed class Dispatcher : IDispatcher
    {
        static readonly Dispatcher main = new();
        Dispatcher() { }
        /// <summary>The main loop's dispatcher (null on other threads, as in MAUI).</summary>
        public static IDispatcher GetForCurrentThread() => MainLoop.Instance?.IsLoopThread == true ? main : null;
        internal static IDispatcher Main => main;
        /// <summary>False while no main loop runs (plain unit tests): work then stays on the caller's thread.</summary>
        public bool IsDispatchRequired => MainLoop.Instance is { IsLoopThread: false };
        /// <summary>
        /// Unlike MAUI, Dispatch here always reports true: it posts to the headless loop, which
        /// MainLoop.Get supplies.
        /// </summary>
        public bool Dispatch(Action action) { Loop.Post(_ => action(), null); return true; }
        public bool DispatchDelayed(TimeSpan delay, Action action) { Loop.Schedule(delay, action); return true; }
        internal static MainLoop Loop => MainLoop.Get();
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class MainThread
    {
        public static bool IsMainThread => MainLoop.Instance?.IsLoopThread == true;
        public static void BeginInvokeOnMainThread(Action action) => Dispatcher.Loop.Post(_ => action(), null);
        public static Task InvokeOnMainThreadAsync(Action action) => IsMainThread ? Run(() => { action(); return true; }) : Dispatcher.Loop.Invoke(action);
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func) => IsMainThread ? Run(func) : Dispatcher.Loop.Invoke(func);
        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => InvokeOnMainThreadAsync<Task>(funcTask).Unwrap();
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask) => InvokeOnMainThreadAsync<Task<T>>(funcTask).Unwrap();
        static Task<T> Run<T>(Func<T> f) { try { return Task.FromResult(f()); } catch (Exception e) { return Task.FromException<T>(e); } }
    }
}

namespace Microsoft.Maui.Controls
{
    public static class Device
    {
        public static string RuntimePlatform => Microsoft.Maui.Devices.DeviceInfo.Platform.ToString();
        public static void BeginInvokeOnMainThread(Action action) => Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(action);
        public static Task InvokeOnMainThreadAsync(Action action) => Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(action);
        /// <summary>Calls <paramref name="callback"/> on the main loop every <paramref name="interval"/> while it returns true.</summary>
        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Tick() { if (callback()) Dispatcher.Loop.Schedule(interval, Tick); }
            Dispatcher.Loop.Schedule(interval, Tick);
        }
    }

    public partial class BindableObject
    {
        /// <summary>
        /// MAUI gives each object the dispatcher of the thread it belongs to. This stub always
        /// returns the main-loop dispatcher, whatever thread created or uses the object.
        /// </summary>
        public IDispatcher Dispatcher => Microsoft.Maui.Dispatching.Dispatcher.Main;
    }
}

namespace Microsoft.Maui.Devices
{
    public static class DeviceInfo
    {
        /// <summary>
        /// MAUI reports the real platform (Android, iOS and so on). This stub always reports a
        /// platform named "Headless", so RuntimePlatform never matches a real platform name.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Create("Headless");
    }
    public readonly record struct DevicePlatform(string Name)
    {
        public static DevicePlatform Create(string platform) => new(platform);
        public override string ToString() => Name;
    }
}
