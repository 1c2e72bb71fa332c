using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Soft_Update.Tests
{
    /// <summary>
    /// The built Soft_Update.exe under mono, started as the software being updated starts it.
    /// Needs an X display (xvfb-run) and xdotool.
    /// </summary>
    public class UpdateTests
    {
        [Fact]
        public void StartUpgradeUnpacksThePackageAndCleansUp()
        {
            string appPath = AppDomain.CurrentDomain.BaseDirectory;
            string install = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(install);
            File.WriteAllText(Path.Combine(install, "a.txt"), "old");
            byte[] package = TestServer.Package();
            using (var server = new TestServer(c => TestServer.Write(c, package)))
            {
                string manifestName = "update-" + Guid.NewGuid().ToString("N") + ".xml";
                string manifest = Path.Combine(appPath, manifestName);
                string zip = Path.Combine(appPath, "pkg.zip");
                File.WriteAllText(manifest,
                    "<update><name>Demo</name><ver>2.0</ver><hist>fixes</hist>" +
                    "<exec>" + Path.Combine(install, "demo.exe") + "</exec><path>" + install + "</path><sel></sel>" +
                    "<down>dead|http://127.0.0.1:" + TestServer.FreePort() + "/pkg.zip</down>" +
                    "<down>local|" + server.Url + "pkg.zip</down></update>");
                var start = new ProcessStartInfo("mono", "Soft_Update.exe -run " + manifestName)
                {
                    WorkingDirectory = appPath,
                    UseShellExecute = false,
                };
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                using (Process process = Process.Start(start))
                {
                    try
                    {
                        string button = null;
                        for (int i = 0; i < 60 && button == null; i++)
                        {
                            Thread.Sleep(500);
                            button = Xdotool("search --onlyvisible --name \"\"").Split('\n')
                                .FirstOrDefault(id => id != "" && Xdotool("getwindowname " + id) == "开始升级");
                        }
                        Assert.NotNull(button);
                        Xdotool("mousemove --window " + button + " 10 10 click 1");
                        for (int i = 0; i < 60 && (File.Exists(manifest) || File.Exists(zip)); i++)
                        {
                            Thread.Sleep(500);
                        }
                        Assert.False(File.Exists(manifest));
                        Assert.False(File.Exists(zip));
                        Assert.Equal("new", File.ReadAllText(Path.Combine(install, "a.txt")));
                        Assert.Equal("deep", File.ReadAllText(Path.Combine(install, "sub", "b.txt")));
                    }
                    finally
                    {
                        process.Kill();
                        process.WaitForExit(10000);
                    }
                }
            }
        }

        private static string Xdotool(string arguments)
        {
            var start = new ProcessStartInfo("xdotool", arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit(10000);
                return output.Trim();
            }
        }
    }
}
