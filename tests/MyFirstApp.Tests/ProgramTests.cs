/*
 * Runs Main end to end against a local feed server with standard output captured, and checks that
 * fewer than two arguments give exit code 1.
 */
using System.Threading.Tasks;
using Xunit;

namespace MyFirstApp.Tests
{
    public class ProgramTests
    {
        [Fact]
        public async Task Main_ListsTheFeedsItemsThenPinsAndUnpinsTheFirst()
        {
            using (var server = new FeedServer(FeedServer.News))
            {
                int exitCode = -1;

                string output = await Local.CaptureOutput(async () => exitCode = await Program.Main(new[] { server.Url.ToString(), "News" }));

                Assert.Equal(0, exitCode);
                Assert.Contains("News: 3 items", output);
                Assert.Contains("First http://example.com/a.png", output);
                // Item three has no image, so Main joins its title, a space and a null ImageUrl,
                // which prints as just the title and the space.
                Assert.Contains("Third ", output);
                Assert.Contains("Pin OK!", output);
                Assert.Contains("Pinned: True", output);
                Assert.EndsWith("Pinned: False\n", output.Replace("\r", ""));
            }
        }

        [Fact]
        public async Task Main_WithoutAFeedAndATitleFails()
        {
            Assert.Equal(1, await Program.Main(new[] { "http://127.0.0.1/news.xml" }));
        }
    }
}
