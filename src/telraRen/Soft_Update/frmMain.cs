using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using telraRen.Cur;
using telraRen.Cur.FIL;
using telraRen.Cur.NET;

namespace telraRen.Soft_Update
{
    internal partial class frmMain : Form
    {
        internal frmMain() {
            InitializeComponent();
        }
        private UmXml umx;
        private bool odowned = false;
        private List<string[]> udown = new List<string[]>();
        private void frmMain_Load(object sender, EventArgs e) {
            Pub.AppPath = Application.StartupPath;
            if (Pub.AppPath.Substring(Pub.AppPath.Length - 1, 1) != "\\") Pub.AppPath += "\\";
            string str = System.Environment.CommandLine;
            int ist = str.IndexOf("-run ");
            if (ist > -1) {
                string lfile = str.Substring(ist + 5, str.Length - ist - 5);
                if (lfile != "") {
                    if (lfile.IndexOf(":") == -1) lfile = Pub.AppPath + lfile;
                    if (File.Exists(lfile) == false) { lNoRun.Text = "更新配置文件没有找到!"; return; }
                    umx = new UmXml(lfile);
                    lTitle.Text = umx.name + " 最新版本:" + umx.ver;
                    txtBody.Text = "[以下为的最新升级信息]---------------------\r\n" + umx.hist;
                    for (int uxl = 0; uxl < umx.downs.Count; uxl++) {
                        string[] tds = umx.downs[uxl].Split("|".ToCharArray());
                        cboDown.Items.Add(tds[0]);
                    }
                    int dxl = 0;
                    if (umx.sel != "") dxl = Convert.ToInt32(umx.sel) - 1;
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
            FileInfo fmif = new FileInfo(umx.exec);
            if(fmif.Exists) {
                try {
                    FileStream ofs = fmif.OpenWrite(); ofs.Close();
                } catch {
                    MessageBox.Show("当前要更新的内容正在使用中,请关闭那些程序后再开始更新."); return;
                }
            }
            #endregion
            txtBody.Enabled = false; gbDown.Enabled = false;
            udown = getOrderList(umx.downs, cboDown.SelectedIndex);
            Thread t = new Thread(new ThreadStart(Thread_Download));
            t.Priority = ThreadPriority.Highest; t.IsBackground = false; t.Start();
        }

        private void Thread_Download() {
            HttpEx XX = new HttpEx();
            HttpFile ft = new HttpFile(); ft.OnDown += new HttpFile.Event_OnDown(odown);
            string msg = ""; 
            #region downloadfile
            UA_RetStr u = new UA_RetStr();
            while (udown.Count > 0) { 
                string x = udown[0][1]; udown.RemoveAt(0);
                if (XX.httpGet(x).State == 0) continue;
                ft.FileUrl = x; u = ft.downToPath(Pub.AppPath); if (u.State == 1) {
                    //强制结束进度
                    if (this.InvokeRequired) { Invoke((MethodInvoker)delegate() { pbDef.Value = 100; }); }
                    //解压数据
                    PackFileDec pfd = new PackFileDec(u.Str, umx.path); pfd.Dec();
                    odowned = true;
                    msg = lTitle.Text + "\r\n\r\n已经升级成功,请重新打开此软件......";
                    break;
                } else {
                    msg = u.Message;
                }
            }
            #endregion
            #region finally
            bool flag = true;
            if (flag) {
                if (File.Exists(u.Str)) File.Delete(u.Str);
                if (File.Exists(umx.xfile)) File.Delete(umx.xfile);
            }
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
