using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Windows.Storage;
using Xunit;

// Tests switch the network off, capture standard output and share the local folder: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyFirstApp.Tests
{
    /// <summary>Serves one RSS body from 127.0.0.1 at a free port; on dispose, stops and removes the feed's cache.</summary>
    sealed class FeedServer : IDisposable
    {
        /// <summary>Item 1: href .png before an earlier src .jpg. Item 2: a page, a relative image, then .JPG. Item 3: no guid, a .gif only.</summary>
        public const string News = @"<rss version=""2.0""><channel><title>News</title>
<item><guid>g1</guid><title>First</title><description>&lt;img src=""http://example.com/b.jpg""/&gt;&lt;a href=""http://example.com/a.png""&gt;a&lt;/a&gt;</description></item>
<item><guid>g2</guid><title>Second</title><description>&lt;a href=""http://example.com/page.html""&gt;p&lt;/a&gt;&lt;img src=""rel.png""/&gt;&lt;img src=""http://example.com/c.JPG""/&gt;</description></item>
<item><link>http://example.com/3</link><title>Third</title><description>&lt;img src=""http://example.com/d.gif""/&gt;</description></item>
</channel></rss>";

        private readonly HttpListener listener = new HttpListener();

        public FeedServer(string body)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = new Uri("http://127.0.0.1:" + port + "/news.xml");
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(async () =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = await listener.GetContextAsync();
                        byte[] bytes = Encoding.UTF8.GetBytes(body);
                        await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // The listener was closed.
                }
            });
        }

        public Uri Url { get; }

        /// <summary>The SHA-256 of the URL, under which LoadGroupAsync caches the group.</summary>
        public string CacheKey => CacheKeyOf(Url);

        public static string CacheKeyOf(Uri url) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url.ToString())));

        public void Dispose()
        {
            listener.Close();
            File.Delete(Local.PathOf(CacheKey + ".cache"));
        }
    }

    static class Local
    {
        public static string PathOf(string fileName)
        {
            return Path.Combine(ApplicationData.Current.LocalFolder.Path, fileName);
        }

        public static async Task<string> CaptureOutput(Func<Task> action)
        {
            TextWriter console = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                await action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return writer.ToString();
        }
    }
}
