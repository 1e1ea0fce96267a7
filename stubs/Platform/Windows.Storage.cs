// Stand-in for Windows.Storage (StorageFile, FileIO, CachedFileManager, FileAccessMode), Windows.Storage.Provider (FileUpdateStatus),
// Windows.Storage.Streams (IBuffer, DataReader, IRandomAccessStream) and System.IO.WindowsRuntimeStreamExtensions.AsStream: plain files.
using System.Text;
using Windows.Storage.Provider;
using Windows.Storage.Streams;

namespace Windows.Storage
{
    public enum FileAccessMode { Read = 0, ReadWrite = 1 }

    public sealed class StorageFile
    {
        internal readonly List<Stream> Opened = new();
        internal StorageFile(string path) { Path = global::System.IO.Path.GetFullPath(path); }
        public string Path { get; }
        public string Name => global::System.IO.Path.GetFileName(Path);
        public string FileType => global::System.IO.Path.GetExtension(Path);

        public Task<IRandomAccessStream> OpenAsync(FileAccessMode mode)
        {
            var s = mode == FileAccessMode.Read
                ? new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)
                : new FileStream(Path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
            lock (Opened) Opened.Add(s);
            return Task.FromResult<IRandomAccessStream>(new RandomAccessStream(s));
        }

        public override string ToString() => Path;
    }

    public static class FileIO
    {
        public static async Task<IBuffer> ReadBufferAsync(StorageFile file) => new FileBuffer(await File.ReadAllBytesAsync(file.Path));
        public static Task WriteBytesAsync(StorageFile file, byte[] buffer) => File.WriteAllBytesAsync(file.Path, buffer);
        public static Task WriteTextAsync(StorageFile file, string contents) => File.WriteAllTextAsync(file.Path, contents, new UTF8Encoding(false));
    }

    public static class CachedFileManager
    {
        /// <summary>
        /// Empty in this stub; in WinRT it holds back the file provider's updates of the file until
        /// CompleteUpdatesAsync is called.
        /// </summary>
        public static void DeferUpdates(StorageFile file) { }

        // Closes what the app opened through the file (the app flushes but never disposes it) and reports the file written.
        public static Task<FileUpdateStatus> CompleteUpdatesAsync(StorageFile file)
        {
            lock (file.Opened) { foreach (var s in file.Opened) s.Dispose(); file.Opened.Clear(); }
            return Task.FromResult(File.Exists(file.Path) ? FileUpdateStatus.Complete : FileUpdateStatus.Failed);
        }
    }
}

namespace Windows.Storage.Provider
{
    public enum FileUpdateStatus { Incomplete = 0, Complete = 1, UserInputNeeded = 2, CurrentlyUnavailable = 3, Failed = 4, CompleteAndRenamed = 5 }
}

namespace Windows.Storage.Streams
{
    public interface IBuffer { uint Length { get; } }

    internal sealed class FileBuffer(byte[] bytes) : IBuffer
    {
        internal readonly byte[] Bytes = bytes;
        public uint Length => (uint)Bytes.Length;
    }

    // Reads UTF-8 (the WinRT default encoding); a code unit is a byte.
    public sealed class DataReader
    {
        private readonly byte[] _bytes;
        private int _pos;
        private DataReader(byte[] bytes) { _bytes = bytes; }
        /// <summary>
        /// Only a buffer made by FileIO.ReadBufferAsync is accepted here; any other IBuffer throws
        /// InvalidCastException, unlike WinRT, which reads from any buffer.
        /// </summary>
        public static DataReader FromBuffer(IBuffer buffer) => new(((FileBuffer)buffer).Bytes);
        public string ReadString(uint codeUnitCount)
        {
            if (_pos + codeUnitCount > _bytes.Length) throw new ArgumentOutOfRangeException(nameof(codeUnitCount));
            var s = Encoding.UTF8.GetString(_bytes, _pos, (int)codeUnitCount);
            _pos += (int)codeUnitCount;
            return s;
        }
    }

    public interface IRandomAccessStream : IDisposable { ulong Size { get; set; } }

    internal sealed class RandomAccessStream(Stream stream) : IRandomAccessStream
    {
        internal readonly Stream Stream = stream;
        public ulong Size { get => (ulong)Stream.Length; set => Stream.SetLength((long)value); }
        public void Dispose() => Stream.Dispose();
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStreamExtensions
    {
        /// <summary>
        /// Gives back the FileStream that StorageFile.OpenAsync opened, not a wrapper around it; an
        /// IRandomAccessStream made elsewhere throws InvalidCastException, unlike WinRT, which
        /// adapts any such stream.
        /// </summary>
        public static Stream AsStream(this IRandomAccessStream windowsRuntimeStream) => ((RandomAccessStream)windowsRuntimeStream).Stream;
    }
}
