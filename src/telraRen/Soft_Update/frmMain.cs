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
        private UpdateManifest umx;
        private bool odowned = false;
        private List<string[]> udown = new List<string[]>();
        private void frmMain_Load(object sender, EventArgs e) {
            AppConfig.Current.AppPath = Application.StartupPath;
            if (AppConfig.Current.AppPath.Substring(AppConfig.Current.AppPath.Length - 1, 1) != "\\") AppConfig.Current.AppPath += "\\";
            string str = System.Environment.CommandLine;
            int ist = str.IndexOf("-run ");
            if (ist > -1) {
                string lfile = str.Substring(ist + 5, str.Length - ist - 5);
                if (lfile != "") {
                    if (lfile.IndexOf(":") == -1) lfile = AppConfig.Current.AppPath + lfile;
                    if (File.Exists(lfile) == false) { lNoRun.Text = "更新配置文件没有找到!"; return; }
                    umx = new UpdateManifest(lfile);
                    lTitle.Text = umx.SoftwareName + " 最新版本:" + umx.LatestVersion;
                    txtBody.Text = "[以下为的最新升级信息]---------------------\r\n" + umx.Description;
                    for (int uxl = 0; uxl < umx.Downloads.Count; uxl++) {
                        string[] tds = umx.Downloads[uxl].Split("|".ToCharArray());
                        cboDown.Items.Add(tds[0]);
                    }
                    int dxl = 0;
                    if (umx.DefaultIndex != "") dxl = Convert.ToInt32(umx.DefaultIndex) - 1;
                    cboDown.SelectedIndex = dxl;
                    lNoRun.Visible = false; gbDown.Enabled = true;
                }
            }
        }
        private List<string[]> getOrderList(List<string> sdown, int sel) {
            List<string[]> ok = new List<string[]>();
            for (int i = 0; i < sdown.Count; i++) {
                string[] zs = sdown[i].Split("|".ToCharArray());
                ok.Add(zs);
            }
            string[] alem = ok[sel];
            ok.Remove(alem);
            ok.Insert(0, alem);
            return ok;
        }
        private void btnDown_Click(object sender, EventArgs e) {
            #region exec是否被占用
            FileInfo fmif = new FileInfo(umx.MainFile);
            if(fmif.Exists) {
                try {
                    fmif.OpenWrite().Close();
                } catch {
                    MessageBox.Show("当前要更新的内容正在使用中,请关闭那些程序后再开始更新."); return;
                }
            }
            #endregion
            txtBody.Enabled = false; gbDown.Enabled = false;
            udown = getOrderList(umx.Downloads, cboDown.SelectedIndex);
            Thread t = new Thread(new ThreadStart(Thread_Download));
            t.Priority = ThreadPriority.Highest; t.IsBackground = false; t.Start();
        }

        private void Thread_Download() {
            HttpScraper XX = new HttpScraper();
            FileDownloader ft = new FileDownloader(); ft.ProgressChanged += new FileDownloader.ProgressHandler(odown);
            string msg = ""; 
            #region downloadfile
            UploadModels.DownloadResult u = new UploadModels.DownloadResult();
            while (udown.Count > 0) { 
                string x = udown[0][1]; udown.RemoveAt(0);
                if (XX.Get(x).Status == 0) continue;
                ft.SetUrl(x); u = ft.Download(AppConfig.Current.AppPath); if (u.Status == 1) {
                    //强制结束进度
                    if (this.InvokeRequired) { Invoke((MethodInvoker)delegate() { pbDef.Value = 100; }); }
                    //解压数据
                    PatchApplier pfd = new PatchApplier(u.FilePath, umx.InstallPath); pfd.Apply();
                    odowned = true;
                    msg = umx.SoftwareName + " 最新版本:" + umx.LatestVersion + "\r\n\r\n已经升级成功,请重新打开此软件......";
                    break;
                } else {
                    msg = u.Message;
                }
            }
            #endregion
            #region finally
            if (File.Exists(u.FilePath)) File.Delete(u.FilePath);
            if (File.Exists(umx.ConfigFile)) File.Delete(umx.ConfigFile);
            MessageBox.Show(msg, "更新情况", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            Application.Exit();
            #endregion
        }
        private void odown(long filebyte, long downbyte) {
            if (odowned == false) {
                int rate = Convert.ToInt32(downbyte * 100 / filebyte);
                if (this.InvokeRequired) {
                    Invoke((MethodInvoker)delegate() { pbDef.Value = rate; });
                }
            }
        }

    }
}
