/*
 * Runs a software update that another program starts with "-run <manifest path>" on the command
 * line. On load, the form reads the manifest, lists its download sources in the combo box and
 * unlocks the download group. Clicking the button checks that the main file is not locked, then
 * orders the sources with the chosen one first. A foreground worker thread then tries each source,
 * applies the first successful download, deletes the temporary files, reports the result and exits
 * the application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using HttpRequests;
using SoftwareUpdater;

namespace telraRen.Soft_Update
{
    internal partial class frmMain : Form
    {
        internal frmMain() {
            InitializeComponent();
        }
        private UpdateManifest manifest;
        /// <summary>
        /// Set once a patch has been applied, so OnProgress stops moving the bar off 100.
        /// </summary>
        private bool patched = false;
        /// <summary>
        /// Each entry is one manifest download split on '|': [0] is the label shown in the combo
        /// box and [1] is the URL. The worker thread removes entries as it tries them.
        /// </summary>
        private List<string[]> downloadList = new List<string[]>();
        private void frmMain_Load(object sender, EventArgs e) {
            AppConfig.Current.AppPath = Application.StartupPath;
            if (AppConfig.Current.AppPath.Substring(AppConfig.Current.AppPath.Length - 1, 1) != "\\") AppConfig.Current.AppPath += "\\";
            string str = System.Environment.CommandLine;
            int ist = str.IndexOf("-run ");
            if (ist > -1) {
                // Everything after "-run " is the manifest path. A path with no ':' is treated as
                // relative, so "-run upd.xml" becomes AppPath + "upd.xml".
                string configFile = str.Substring(ist + 5, str.Length - ist - 5);
                if (configFile != "") {
                    if (configFile.IndexOf(":") == -1) configFile = AppConfig.Current.AppPath + configFile;
                    if (File.Exists(configFile) == false) { lNoRun.Text = "更新配置文件没有找到!"; return; }
                    manifest = new UpdateManifest(configFile);
                    lTitle.Text = manifest.SoftwareName + " 最新版本:" + manifest.LatestVersion;
                    txtBody.Text = "[以下为的最新升级信息]---------------------\r\n" + manifest.Description;
                    for (int uxl = 0; uxl < manifest.Downloads.Count; uxl++) {
                        string[] tds = manifest.Downloads[uxl].Split("|".ToCharArray());
                        cboDown.Items.Add(tds[0]);
                    }
                    int dxl = 0;
                    // DefaultIndex is 1-based, so "2" selects combo item 1. An empty value selects
                    // the first item.
                    if (manifest.DefaultIndex != "") dxl = Convert.ToInt32(manifest.DefaultIndex) - 1;
                    cboDown.SelectedIndex = dxl;
                    lNoRun.Visible = false; gbDown.Enabled = true;
                }
            }
        }
        /// <summary>
        /// Splits every entry and moves the selected one to the front. With entries A,B,C and sel 2
        /// the result is C,A,B.
        /// </summary>
        private List<string[]> getOrderList(List<string> sdown, int sel) {
            List<string[]> list = new List<string[]>();
            for (int i = 0; i < sdown.Count; i++) {
                string[] parts = sdown[i].Split("|".ToCharArray());
                list.Add(parts);
            }
            string[] item = list[sel];
            list.Remove(item);
            list.Insert(0, item);
            return list;
        }
        private void btnDown_Click(object sender, EventArgs e) {
            #region exec是否被占用
            FileInfo fileInfo = new FileInfo(manifest.MainFile);
            if(fileInfo.Exists) {
                try {
                    // Opening the file for writing and closing it again tests whether another
                    // process holds it. A failure stops the update before anything is downloaded.
                    fileInfo.OpenWrite().Close();
                } catch {
                    MessageBox.Show("当前要更新的内容正在使用中,请关闭那些程序后再开始更新."); return;
                }
            }
            #endregion
            txtBody.Enabled = false; gbDown.Enabled = false;
            downloadList = getOrderList(manifest.Downloads, cboDown.SelectedIndex);
            Thread t = new Thread(new ThreadStart(Thread_Download));
            t.Priority = ThreadPriority.Highest; t.IsBackground = false; t.Start();
        }

        private void Thread_Download() {
            HttpScraper scraper = new HttpScraper();
            FileDownloader downloader = new FileDownloader(); downloader.ProgressChanged += new FileDownloader.ProgressHandler(OnProgress);
            string msg = ""; 
            #region downloadfile
            UploadModels.DownloadResult result = new UploadModels.DownloadResult();
            // Tries sources in order. A URL whose Get status is 0 is skipped, and a failed
            // download keeps its message as msg. The loop ends at the first download with status
            // 1.
            while (downloadList.Count > 0) { 
                string url = downloadList[0][1]; downloadList.RemoveAt(0);
                if (scraper.Get(url).Status == 0) continue;
                downloader.SetUrl(url); result = downloader.Download(AppConfig.Current.AppPath); if (result.Status == 1) {
                    //强制结束进度
                    if (this.InvokeRequired) { Invoke((MethodInvoker)delegate() { pbDef.Value = 100; }); }
                    //解压数据
                    PatchApplier applier = new PatchApplier(result.FilePath, manifest.InstallPath); applier.Apply();
                    patched = true;
                    msg = manifest.SoftwareName + " 最新版本:" + manifest.LatestVersion + "\r\n\r\n已经升级成功,请重新打开此软件......";
                    break;
                } else {
                    msg = result.Message;
                }
            }
            #endregion
            #region finally
            // Runs whether or not a source succeeded, then the application closes.
            if (File.Exists(result.FilePath)) File.Delete(result.FilePath);
            if (File.Exists(manifest.ConfigFile)) File.Delete(manifest.ConfigFile);
            MessageBox.Show(msg, "更新情况", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            Application.Exit();
            #endregion
        }
        private void OnProgress(long filebyte, long downbyte) {
            if (patched == false) {
                // Percent of the file received, for example 512 of 2048 bytes gives 25.
                int rate = Convert.ToInt32(downbyte * 100 / filebyte);
                if (this.InvokeRequired) {
                    Invoke((MethodInvoker)delegate() { pbDef.Value = rate; });
                }
            }
        }

    }
}
