using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Windows.Storage;

namespace MyFirstApp
{
    /// <summary>
    /// Provides methods to save/retrieve objects from an underyling persistant store
    /// by using XML to read/write objects on-disk
    /// </summary>
    public class Persister
    {
        /// <summary>
        /// Shared by every serializer built here, so writing and reading use the same known types
        /// and written XML can be read back.
        /// </summary>
        static List<Type> knownTypes;

        static Persister()
        {
            knownTypes = new List<Type>();
            knownTypes.Add(typeof(string[]));
            knownTypes.Add(typeof(Uri[]));
            knownTypes.Add(typeof(string[][]));
            knownTypes.Add(typeof(int[]));
            knownTypes.Add(typeof(Int16[]));
            knownTypes.Add(typeof(Byte[]));
            knownTypes.Add(typeof(float[]));
            knownTypes.Add(typeof(double[]));
            knownTypes.Add(typeof(DateTime));
        }


        /// <summary>
        /// Retrieves a File from Local Storage.  If the File was not found and <param name="createIfNotFound" />
        /// is true, the File will be created
        /// </summary>
        public async static Task<IStorageFile> GetFile(string fileName, bool createIfNotFound)
        {
            // Get Local folder
            StorageFolder localFolder = ApplicationData.Current.LocalFolder;
            try
            {
                // GetFileAsync throws FileNotFoundException when the file is absent. Only that
                // exception is caught; any other one reaches the caller.
                return await localFolder.GetFileAsync(fileName);
            }
            catch (FileNotFoundException)
            {
                if (createIfNotFound)
                {
                    return await localFolder.CreateFileAsync(fileName);
                }
                else
                {
                    // Null means the file is missing and creation was not asked for. WriteFile and
                    // ReadFile both accept a null file and do nothing.
                    return null;
                }
            }
        }


        public static void WriteObject<T>(Stream stream, T obj)
        {
            // Use DataContractSerializer to obtain the underlying XML payload
            DataContractSerializerSettings settings = new DataContractSerializerSettings();
            settings.KnownTypes = Persister.knownTypes;
            GenericTypeResolver resolver = new GenericTypeResolver();
            settings.DataContractResolver = resolver;
            // ReadObject must build its serializer with the same root type T and the same
            // settings, or the written root element will not match on read.
            DataContractSerializer serializer = new DataContractSerializer(typeof(T), settings);
            // Write the object to the specfied stream (XML Content)
            serializer.WriteObject(stream, obj);
        }

        public static T ReadObject<T>(Stream stream)
        {
            try
            {
                // Use DataContractSerializer to obtain the underlying XML payload
                DataContractSerializerSettings settings = new DataContractSerializerSettings();
                settings.KnownTypes = Persister.knownTypes;
                GenericTypeResolver resolver = new GenericTypeResolver();
                settings.DataContractResolver = resolver;
                DataContractSerializer deserializer = new DataContractSerializer(typeof(T), settings);                
                // Read the object from the specficied Stream (XML Content)
                return (T)deserializer.ReadObject(stream);
            }
            catch
            {
                // Any failure, including malformed XML or a type name that cannot be resolved,
                // gives default(T). A bad cache file therefore reads as null for reference types
                // and zero for value types.
                return default(T);
            }
        }

          /// <summary>
        /// Serialize the specified object to the cache file
        /// </summary>
        internal async static Task WriteFile<T>(T item, IStorageFile cacheFile)
        {            
            // Serialize the item to the stream
            try
            {               
                if (cacheFile != null)
                {
                    using (Stream stream = await cacheFile.OpenStreamForWriteAsync())
                    {
                        WriteObject(stream, item);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are only logged, so the caller cannot tell whether the write succeeded.
                Debug.WriteLine(e);
            }
        }


        /// <summary>
        /// Deserialize a cache file back into specified object
        /// </summary>
        internal async static Task<T> ReadFile<T>(IStorageFile cacheFile)
        {
            
            // Deserialize the stream into the item
            try
            {
            
                if (cacheFile != null)
                {
                    using (Stream stream = (await cacheFile.OpenSequentialReadAsync()).AsStreamForRead())
                    {
                        return ReadObject<T>(stream);
                    }                    
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
            }
            // Reached when cacheFile is null or when opening the stream throws.
            return default(T);
        }
    }
}
