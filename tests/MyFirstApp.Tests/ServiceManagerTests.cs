/*
 * Tests ServiceManager's loading and caching: a feed from FeedServer becomes a group cached in a
 * file named from the URL's hash, ExecuteCachedCallAsync picks the cache or the loader by the
 * file's age and the network state, and ClearCache removes a key's file. Tests that set
 * NetworkInformation.Offline reset it in finally, because the flag is static and shared by every
 * test.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using MyFirstApp.Data;
using Windows.Networking.Connectivity;
using Xunit;

namespace MyFirstApp.Tests
{
    public class ServiceManagerTests
    {
        [Fact]
        public async Task LoadGroupAsync_ReadsEveryItemWithItsImageAndCachesTheGroup()
        {
            using (var server = new FeedServer(FeedServer.News))
            {
                SampleDataGroup group = await ServiceManager.LoadGroupAsync(server.Url, "News");

                Assert.Equal(server.Url.ToString(), group.UniqueId);
                // The guid is the id when present; item three has none, so its link is used.
                Assert.Equal(new[] { "g1", "g2", "http://example.com/3" }, group.Items.Select(x => x.UniqueId));
                Assert.Equal(new[] { "First", "Second", "Third" }, group.Items.Select(x => x.Title));
                // In item one the .png link wins over the earlier .jpg image, item two skips the
                // page link and the relative image, and item three's .gif gives null.
                Assert.Equal(new[] { "http://example.com/a.png", "http://example.com/c.JPG", null }, group.Items.Select(x => x.ImageUrl));

                var cached = await Persister.ReadFile<SampleDataGroup>(await Persister.GetFile(server.CacheKey + ".cache", false));
                Assert.Equal("News", cached.Title);
                Assert.Equal(new[] { "First", "Second", "Third" }, cached.Items.Select(x => x.Title));
                // The same instance, not an equal copy: the reference-keeping data contracts bring
                // back the item's pointer to its group.
                Assert.Same(cached, cached.Items[0].Group);

                // The server answers any path with the same body, but the query string gives a new
                // cache key, so the title passed here is used rather than the cached one; its file
                // is deleted by hand because Dispose removes only the server's own key.
                var other = new Uri(server.Url + "?other");
                Assert.Equal("Other", (await ServiceManager.LoadGroupAsync(other, "Other")).Title);
                File.Delete(Local.PathOf(FeedServer.CacheKeyOf(other) + ".cache"));
            }
        }

        [Fact]
        public async Task LoadGroupAsync_FailsAndCachesNothingForAFeedThatCannotBeParsed()
        {
            using (var server = new FeedServer("<rss><channel><item><guid>g1</guid>"))
            {
                await Assert.ThrowsAsync<XmlException>(() => ServiceManager.LoadGroupAsync(server.Url, "Broken"));

                Assert.False(File.Exists(Local.PathOf(server.CacheKey + ".cache")));
            }
        }

        [Fact]
        public async Task ExecuteCachedCallAsync_ReadsACacheYoungerThanFiveMinutesAndReloadsAnOlderOne()
        {
            const string key = "cachedcalltest";
            await ServiceManager.ClearCache(key);

            Assert.Equal("first", await ServiceManager.ExecuteCachedCallAsync(() => Task.FromResult("first"), key));
            Assert.Equal("first", await ServiceManager.ExecuteCachedCallAsync(() => Task.FromResult("second"), key));
            // Backdating the file by six minutes puts it past the five-minute limit, so the loader
            // runs and its 'second' is cached, which the next call returns instead of 'third'.
            File.SetLastWriteTime(Local.PathOf(key + ".cache"), DateTime.Now.AddMinutes(-6));
            Assert.Equal("second", await ServiceManager.ExecuteCachedCallAsync(() => Task.FromResult("second"), key));
            Assert.Equal("second", await ServiceManager.ExecuteCachedCallAsync(() => Task.FromResult("third"), key));

            await ServiceManager.ClearCache(key);
        }

        [Fact]
        public async Task ExecuteCachedCallAsync_OfflineReadsTheCacheUntilItIsThreeDaysOld()
        {
            const string key = "offlinetest";
            await ServiceManager.ClearCache(key);
            await ServiceManager.ExecuteCachedCallAsync(() => Task.FromResult("cached"), key);
            NetworkInformation.Offline = true;
            try
            {
                Assert.Equal("cached", await ServiceManager.ExecuteCachedCallAsync(() => Task.FromResult("loaded"), key));

                // Four days old is past the three-day offline limit: the call throws, the stale
                // file is deleted, and with no file left the next offline call throws too.
                File.SetLastWriteTime(Local.PathOf(key + ".cache"), DateTime.Now.AddDays(-4));
                await Assert.ThrowsAsync<WebException>(() => ServiceManager.ExecuteCachedCallAsync(() => Task.FromResult("loaded"), key));
                Assert.False(File.Exists(Local.PathOf(key + ".cache")));

                await Assert.ThrowsAsync<WebException>(() => ServiceManager.ExecuteCachedCallAsync(() => Task.FromResult("loaded"), key));
            }
            finally
            {
                NetworkInformation.Offline = false;
            }
        }

        [Fact]
        public async Task ClearCache_DeletesTheKeysCacheFile()
        {
            await Persister.GetFile("cleartest.cache", true);

            await ServiceManager.ClearCache("cleartest");

            Assert.False(File.Exists(Local.PathOf("cleartest.cache")));
        }

        [Fact]
        public void CheckIsNetworkAvailable_FollowsTheNetworkAdapter()
        {
            Assert.True(ServiceManager.CheckIsNetworkAvailable());
            NetworkInformation.Offline = true;
            try
            {
                Assert.False(ServiceManager.CheckIsNetworkAvailable());
            }
            finally
            {
                NetworkInformation.Offline = false;
            }
        }
    }
}
