// Stand-in for the Windows Runtime's storage: the app's local folder is a real directory, its files real files.
using System;
using System.Threading.Tasks;
using Windows.Storage.FileProperties;
using Windows.Storage.Streams;
using IOFile = System.IO.File;

namespace Windows.Storage
{
    public class ApplicationData
    {
        public static ApplicationData Current { get; } = new ApplicationData();

        /// <summary>The user's local application data folder + MyFirstApp/LocalState, created on first use.</summary>
        public StorageFolder LocalFolder
        {
            get
            {
                // Unlike the Windows Runtime, where the local folder belongs to the app package,
                // this stub uses one folder under the user's local application data, shared by the
                // app and every test run.
                string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MyFirstApp", "LocalState");
                System.IO.Directory.CreateDirectory(path);
                return new StorageFolder(path);
            }
        }
    }

    public class StorageFolder
    {
        public StorageFolder(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Task<StorageFile> GetFileAsync(string name)
        {
            string path = System.IO.Path.Combine(Path, name);
            if (!IOFile.Exists(path))
                throw new System.IO.FileNotFoundException("File not found", path);
            return Task.FromResult(new StorageFile(path));
        }

        public Task<StorageFile> CreateFileAsync(string name)
        {
            string path = System.IO.Path.Combine(Path, name);
            IOFile.Open(path, System.IO.FileMode.CreateNew).Dispose();
            return Task.FromResult(new StorageFile(path));
        }
    }

    public interface IStorageFile
    {
        string Path { get; }
        Task<IInputStream> OpenSequentialReadAsync();
        Task<BasicProperties> GetBasicPropertiesAsync();
        Task DeleteAsync();
    }

    public class StorageFile : IStorageFile
    {
        public StorageFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Task<IInputStream> OpenSequentialReadAsync()
        {
            return Task.FromResult<IInputStream>(new StreamAdapter(IOFile.OpenRead(Path)));
        }

        public Task<BasicProperties> GetBasicPropertiesAsync()
        {
            return Task.FromResult(new BasicProperties(IOFile.GetLastWriteTime(Path)));
        }

        /// <summary>The file is gone when the call returns.</summary>
        public Task DeleteAsync()
        {
            IOFile.Delete(Path);
            return Task.CompletedTask;
        }
    }
}

namespace Windows.Storage.FileProperties
{
    public class BasicProperties
    {
        public BasicProperties(DateTimeOffset dateModified)
        {
            DateModified = dateModified;
        }

        public DateTimeOffset DateModified { get; }
    }
}

namespace Windows.Storage.Streams
{
    public interface IInputStream
    {
    }

    /// <summary>A Windows Runtime stream over a .NET stream.</summary>
    internal class StreamAdapter : IInputStream
    {
        internal StreamAdapter(System.IO.Stream stream)
        {
            Stream = stream;
        }

        internal System.IO.Stream Stream { get; }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStreamExtensions
    {
        public static Stream AsStreamForRead(this IInputStream stream)
        {
            return ((StreamAdapter)stream).Stream;
        }
    }

    public static class WindowsRuntimeStorageExtensions
    {
        /// <summary>Opens the file for writing from its start, without truncating it.</summary>
        public static Task<Stream> OpenStreamForWriteAsync(this global::Windows.Storage.IStorageFile file)
        {
            return Task.FromResult<Stream>(new FileStream(file.Path, FileMode.Open, FileAccess.ReadWrite));
        }
    }
}
