/*
 * Downloads an XML feed into a SampleDataGroup and runs that download through a file cache whose
 * key is a hash of the feed URL. ExecuteCachedCallAsync chooses between the cache and a fresh
 * load. When offline, it serves a cached file up to three days old or throws WebException. When
 * online, it reuses a cache file younger than five minutes and otherwise deletes it, runs the
 * loader and writes the new result. GetImage picks a thumbnail URL out of each item's description
 * HTML.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using MyFirstApp.Data;
using Windows.Networking.Connectivity;
using Windows.Storage;
using Windows.Storage.FileProperties;

namespace MyFirstApp
{
    public class ServiceManager
    {
        internal static async Task<SampleDataGroup> LoadGroupAsync(Uri url, string title)
        {
            // The key is the uppercase hex SHA-256 of the URL text, always 64 characters, so any
            // URL gives a fixed-length file name and the same URL always reaches the same cache
            // file.
            var cacheId = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url.ToString())));
            return await ExecuteCachedCallAsync(async () =>
            {
                var group = new SampleDataGroup(url.ToString(), title, null, null, title);
                try
                {
                    using var httpClient = new HttpClient();
                    httpClient.DefaultRequestHeaders.Add("user-agent", "msie10"); // hack
                    var responseXml = await httpClient.GetStringAsync(url);
                    var xml = XDocument.Parse(responseXml);

                    // The id falls back from guid to link, and a missing element yields null
                    // instead of throwing. Select is lazy, so items are built during the foreach
                    // below.
                    var items =
                        xml.Descendants("item").Select((x) => new SampleDataItem(uniqueId: x.Element("guid")?.Value ?? x.Element("link")?.Value,
                            title: x.Element("title")?.Value, subtitle: null, imagePath: GetImage(x.Element("description")?.Value), description: x.Element("description")?.Value, content: x.Element("description")?.Value, group: group));
                    foreach (var item in items)
                    {
                        group.Items.Add(item);
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                    // Rethrowing means ExecuteCachedCallAsync writes no new cache file for a
                    // failed load.
                    throw;
                }

                return group;
            }, cacheId);
        }

        private static string GetImage(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;

            // Group 1 captures either the quoted contents or the unquoted run of non-whitespace
            // characters. The href pattern is tried before src, so a linked image wins over an
            // embedded one.
            var searches = new[]
                           {
                               "href\\s*=\\s*(?:\"(?<1>[^\"]*)\"|(?<1>\\S+))",
                               "src\\s*=\\s*(?:\"(?<1>[^\"]*)\"|(?<1>\\S+))"
                           };
            foreach (var search in searches)
            {
                var img = Regex.Matches(text, search)
                               .Cast<Match>()
                               .Where(m =>
                               {
                                   Uri uri;
                                   if (Uri.TryCreate(m.Groups[1].Value, UriKind.Absolute, out uri))
                                   {
                                       var ext = Path.GetExtension(uri.AbsolutePath).ToLower();
                                       if (ext == ".png" || ext == ".jpg")
                                           return true;
                                   }
                                   return false;
                               })
                               .Select(m => m.Groups[1].Value)
                               .FirstOrDefault();
                if (img != null)
                    return img;
            }
            return null;
        }

        public static bool CheckIsNetworkAvailable()
        {
            var profile = NetworkInformation.GetInternetConnectionProfile();
            // Only full internet access counts; limited or local-only connectivity is treated as
            // offline.
            return profile != null && profile.GetNetworkConnectivityLevel() == NetworkConnectivityLevel.InternetAccess;
        }

        public static async Task ClearCache(String cacheKey)
        {
            // Uses the same suffix as ExecuteCachedCallAsync so both address the same file.
            cacheKey = cacheKey + ".cache";
            var file = await Persister.GetFile(cacheKey, false);
            if (file != null)
            {
                await file.DeleteAsync();
            }
        }

        public static async Task<T> ExecuteCachedCallAsync<T>(Func<Task<T>> loadTask, String cacheKey = null, Boolean clearCache = false)
        {
            // Read previously cached file
            var fileName = cacheKey + ".cache";
            var file = await Persister.GetFile(fileName, false);

            if (clearCache)
            {
                await ClearCache(cacheKey);
                // Dropping the reference makes every later branch behave as if no cache exists.
                file = null;
            }

            if (!CheckIsNetworkAvailable())
            {
                // No network and no cached file - we must throw an exception
                // as we cannot succesfully execute
                if (file == null)
                    throw new WebException();

                // When offline, age is the only test. A file two days old is returned, while one
                // four days old is deleted and the call fails.
                var fileDetails = await file.GetBasicPropertiesAsync();

                // Check if the cached file has expired
                if (DateTime.Now - fileDetails.DateModified > TimeSpan.FromDays(3))
                {
                    // Delete the expired file - without network it cannot be refreshed
                    await file.DeleteAsync();
                    throw new WebException();
                }

                return await Persister.ReadFile<T>(file);
            }

            // Properties are read only when a file exists; the && below checks file first, so
            // currentDetails is never dereferenced while null.
            var currentDetails = (file != null ? await file.GetBasicPropertiesAsync() : null);

            // Use the previously cached file while it is recent
            if ((file != null) &&
                (DateTime.Now - currentDetails.DateModified < TimeSpan.FromMinutes(5)))
            {
                var returnObject = await Persister.ReadFile<T>(file);
                // A null read falls through to a fresh load instead of being returned.
                if (returnObject != null)
                    return returnObject;
            }

            // The cache is outdated or empty - delete
            if (file != null)
            {
                // The stale file is deleted before loading, so if loadTask throws, no cache
                // remains for later offline calls.
                await file.DeleteAsync();
            }

            // Loading new data
            var result = await loadTask();

            // Cache the details
            file = await Persister.GetFile(fileName, true);
            // The new file's modified time starts the next five-minute reuse window.
            await Persister.WriteFile<T>(result, file);

            return result;
        }
    }
}
