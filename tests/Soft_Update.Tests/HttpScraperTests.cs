using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using HttpRequests;
using Xunit;

namespace Soft_Update.Tests
{
    public class HttpScraperTests
    {
        /// <summary>Answers "METHOD content-type body" on any path but /missing, which is a 404.</summary>
        private static TestServer EchoServer()
        {
            return new TestServer(c =>
            {
                if (c.Request.Url.AbsolutePath == "/missing")
                {
                    c.Response.StatusCode = 404;
                    return;
                }
                string body = new StreamReader(c.Request.InputStream).ReadToEnd();
                TestServer.Write(c, Encoding.ASCII.GetBytes(c.Request.HttpMethod + " " + c.Request.ContentType + " " + body));
            });
        }

        [Fact]
        public void TextCallsSendTheirRequestAndReturnTheResponse()
        {
            using (TestServer server = EchoServer())
            {
                var scraper = new HttpScraper(Encoding.ASCII) { Timeout = 5000 };
                HttpModels.CheckResult head = scraper.SendHead(server.Url);
                Assert.Equal(1, head.Status);
                Assert.Equal("", head.Message);
                HttpModels.CheckResult get = scraper.Get(server.Url);
                Assert.Equal(1, get.Status);
                Assert.Equal("GET  ", get.Message);
                Assert.Equal("POST application/x-www-form-urlencoded a=1&b=2", scraper.Post(server.Url, "a=1&b=2").Message);
                UploadModels.DownloadResult upload = scraper.Upload(server.Url + "up", Encoding.ASCII.GetBytes("part"));
                Assert.Equal(1, upload.Status);
                Assert.Equal("POST multipart/form-data; boundary=---------------------------7d82af228002fc part", upload.Message);
                Assert.Equal(server.Url + "up", upload.FilePath);
            }
        }

        [Fact]
        public void DownloadsReturnTheBodyAndReplaceTheFile()
        {
            using (TestServer server = EchoServer())
            {
                var scraper = new HttpScraper();
                Assert.Equal("GET  ", Encoding.ASCII.GetString(scraper.DownloadBytes(server.Url).ToArray()));
                string path = Path.GetTempFileName();
                File.WriteAllText(path, "an older and longer file");
                Assert.Equal(1, scraper.DownloadFile(server.Url, path).Status);
                Assert.Equal("GET  ", File.ReadAllText(path));
            }
        }

        [Fact]
        public void AnErrorGivesStatusZeroAndAMessage()
        {
            using (TestServer server = EchoServer())
            {
                var scraper = new HttpScraper();
                HttpModels.CheckResult get = scraper.Get(server.Url + "missing");
                Assert.Equal(0, get.Status);
                Assert.StartsWith("错误", get.Message);
                Assert.StartsWith("错误", scraper.Post(server.Url + "missing", "a=1").Message);
                string path = Path.GetTempFileName();
                HttpModels.CheckResult file = scraper.DownloadFile(server.Url + "missing", path);
                Assert.Equal(0, file.Status);
                Assert.StartsWith("错误", file.Message);
                Assert.False(File.Exists(path));
                Assert.Equal(0, scraper.DownloadBytes(server.Url + "missing").Length);
            }
        }

        [Fact]
        public void ADownloadCutOffMidwayFailsAndLeavesTheFileFree()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                // Sends part of a 100-byte chunk, then closes the connection.
                using (Socket client = listener.AcceptSocket())
                {
                    client.Receive(new byte[4096]);
                    client.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\n\r\n64\r\npart"));
                }
            }) { IsBackground = true }.Start();
            string path = Path.GetTempFileName();
            HttpModels.CheckResult file = new HttpScraper().DownloadFile("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/", path);
            listener.Stop();
            Assert.Equal(0, file.Status);
            File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }
    }
}
