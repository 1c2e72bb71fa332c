using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Soft_Update.Tests
{
    /// <summary>
    /// An HttpListener on 127.0.0.1 that answers each request through the given handler.
    /// </summary>
    internal sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly string Url;

        public TestServer(Action<HttpListenerContext> handle)
        {
            Url = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch { return; }
                    handle(context);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Answers with body; a HEAD request gets its length alone, as from a real server.</summary>
        public static void Write(HttpListenerContext context, byte[] body)
        {
            context.Response.ContentLength64 = body.Length;
            if (context.Request.HttpMethod != "HEAD")
                context.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>A package: a.txt ("new") and sub/b.txt ("deep").</summary>
        public static byte[] Package()
        {
            var memory = new MemoryStream();
            using (var archive = new ZipArchive(memory, ZipArchiveMode.Create))
            {
                foreach (var file in new[] { "a.txt|new", "sub/b.txt|deep" })
                {
                    string[] parts = file.Split('|');
                    using (var writer = new StreamWriter(archive.CreateEntry(parts[0]).Open(), Encoding.ASCII))
                        writer.Write(parts[1]);
                }
            }
            return memory.ToArray();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
