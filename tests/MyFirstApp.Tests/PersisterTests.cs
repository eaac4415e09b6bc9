/*
 * Checks Persister against files in the local folder and against memory streams: finding or
 * creating a file, writing a value under its declared type and reading it back, falling back to a
 * default on bad XML, and doing nothing without a file.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using Windows.Storage;
using Xunit;

namespace MyFirstApp.Tests
{
    public class PersisterTests
    {
        /// <summary>A type that the serializer does not know when the declared type is object.</summary>
        [DataContract]
        public class Note
        {
            [DataMember]
            public string Text;
        }

        [Fact]
        public async Task GetFile_FindsOrCreatesTheFileOrGivesNull()
        {
            const string name = "getfiletest.xml";
            // File.Delete does nothing for a missing file, so this clears a leftover from an
            // earlier run without failing, and the first lookup without create must then give
            // null.
            File.Delete(Local.PathOf(name));

            Assert.Null(await Persister.GetFile(name, false));
            IStorageFile created = await Persister.GetFile(name, true);
            Assert.True(File.Exists(created.Path));
            Assert.Equal(created.Path, (await Persister.GetFile(name, false)).Path);

            await created.DeleteAsync();
        }

        [Fact]
        public void WriteObject_WritesAnUnknownTypeUnderItsAssemblyQualifiedNameAndReadsItBack()
        {
            var stream = new MemoryStream();

            // With object as the declared type, the test expects the XML to carry Note's
            // assembly-qualified name, and reading as object to give back a Note.
            Persister.WriteObject<object>(stream, new Note { Text = "hello" });

            Assert.Contains(typeof(Note).AssemblyQualifiedName, Encoding.UTF8.GetString(stream.ToArray()));
            stream.Position = 0;
            Assert.Equal("hello", Assert.IsType<Note>(Persister.ReadObject<object>(stream)).Text);
        }

        [Fact]
        public void ReadObject_GivesDefaultForUnreadableXml()
        {
            // An unclosed tag and plain text both give the type's default: null for string, 0 for
            // int.
            Assert.Null(Persister.ReadObject<string>(new MemoryStream(Encoding.UTF8.GetBytes("<string"))));
            Assert.Equal(0, Persister.ReadObject<int>(new MemoryStream(Encoding.UTF8.GetBytes("not xml"))));
        }

        [Fact]
        public async Task WriteFile_ReadFile_GoThroughTheStorageFileOrDoNothingWithoutOne()
        {
            const string name = "writefiletest.xml";
            File.Delete(Local.PathOf(name));
            IStorageFile file = await Persister.GetFile(name, true);

            await Persister.WriteFile(new[] { "a", "b" }, file);
            Assert.Equal(new[] { "a", "b" }, await Persister.ReadFile<string[]>(file));
            // With a null file, writing is expected to do nothing and reading to give null.
            await Persister.WriteFile(new[] { "c" }, null);
            Assert.Null(await Persister.ReadFile<string[]>(null));

            await file.DeleteAsync();
        }
    }
}
