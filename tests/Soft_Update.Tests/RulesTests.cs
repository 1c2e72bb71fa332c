using System;
using System.IO;
using SoftwareUpdater;
using Xunit;

namespace Soft_Update.Tests
{
    /// <summary>The rules that the update rests on: the manifest, the download and the unpacking.</summary>
    public class RulesTests
    {
        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "soft-update-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder + Path.DirectorySeparatorChar;
        }

        [Fact]
        public void ManifestKeepsMirrorsInOrderAndAnEmptySel()
        {
            string file = NewFolder() + "update.xml";
            File.WriteAllText(file, "<update><name>Demo</name><ver>2.0</ver><hist>fixes</hist><exec>demo.exe</exec>" +
                "<path>install</path><sel></sel><down>b|http://b/</down><down>a|http://a/</down></update>");
            var manifest = new UpdateManifest(file);
            Assert.Equal(new[] { "b|http://b/", "a|http://a/" }, manifest.Downloads);
            Assert.Equal("", manifest.DefaultIndex);
            Assert.Equal("Demo 2.0 fixes demo.exe install", string.Join(" ", manifest.SoftwareName, manifest.LatestVersion,
                manifest.Description, manifest.MainFile, manifest.InstallPath));
            Assert.Equal(file, manifest.ConfigFile);
        }

        [Fact]
        public void DownloaderSavesUnderTheUrlsNameOrReportsTheFailure()
        {
            byte[] package = TestServer.Package();
            using (var server = new TestServer(c =>
            {
                if (c.Request.Url.AbsolutePath == "/missing.zip") c.Response.StatusCode = 404;
                else TestServer.Write(c, package);
            }))
            {
                string folder = NewFolder();
                var downloader = new FileDownloader();
                long total = 0, received = 0;
                downloader.ProgressChanged += (t, r) => { total = t; received = r; };
                downloader.SetUrl(server.Url + "pkg.zip");
                var result = downloader.Download(folder);
                Assert.Equal(1, result.Status);
                Assert.Equal(folder + "pkg.zip", result.FilePath);
                Assert.Equal(package, File.ReadAllBytes(result.FilePath));
                Assert.Equal(package.Length, total);
                Assert.Equal(total, received);

                downloader.SetUrl(server.Url + "missing.zip");
                result = downloader.Download(folder);
                Assert.Equal(0, result.Status);
                Assert.StartsWith("错误", result.Message);
            }
        }

        [Fact]
        public void ApplierMakesSubfoldersAndReplacesFiles()
        {
            string folder = NewFolder();
            string zip = folder + "pkg.zip";
            File.WriteAllBytes(zip, TestServer.Package());
            string install = NewFolder();
            File.WriteAllText(install + "a.txt", "an older and longer file");
            new PatchApplier(zip, install).Apply();
            Assert.Equal("new", File.ReadAllText(install + "a.txt"));
            Assert.Equal("deep", File.ReadAllText(Path.Combine(install, "sub", "b.txt")));

            File.WriteAllText(zip, "no zip");
            Assert.ThrowsAny<Exception>(() => new PatchApplier(zip, install).Apply());
        }
    }
}
