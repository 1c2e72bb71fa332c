using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using HttpRequests;

namespace SoftwareUpdater
{
	internal class UpdateForm : Form
	{
		private string commandLine = "";
		private string configFile = "";
		private string downloadDir = "";
		private bool finished;
		private UpdateManifest manifest;
		private List<string[]> downloadList = new List<string[]>();
		private bool patched;
		private IContainer components;
		private TextBox txtBody;
		private ProgressBar pbDef;
		private GroupBox gbDown;
		private ComboBox cboDown;
		private Button btnDown;
		private Label lTitle;
		private PictureBox pic;
		private Label lBody;
		private System.Windows.Forms.Timer tmrExit;

		internal UpdateForm()
		{
			InitializeComponent();
		}

		private void UpdateForm_Load(object sender, EventArgs e)
		{
			AppConfig.Current.AppPath = Application.StartupPath;
			if (AppConfig.Current.AppPath.Substring(AppConfig.Current.AppPath.Length - 1, 1) != "\\")
			{
				AppConfig.Current.AppPath = AppConfig.Current.AppPath + "\\";
			}
			commandLine = Environment.CommandLine;
			int runIndex = commandLine.IndexOf("-run ");
			if (runIndex <= -1)
			{
				return;
			}
			configFile = commandLine.Substring(runIndex + 5, commandLine.Length - runIndex - 5);
			if (configFile == "")
			{
				return;
			}
			if (configFile.IndexOf(":") == -1)
			{
				configFile = AppConfig.Current.AppPath + configFile;
			}
			FileInfo configInfo = new FileInfo(configFile);
			if (!configInfo.Exists)
			{
				lBody.Text = "更新配置文件没有找到哦。";
				return;
			}
			downloadDir = configInfo.Directory.ToString();
			if (downloadDir.Substring(downloadDir.Length - 1, 1) != "\\")
			{
				downloadDir += "\\";
			}
			manifest = new UpdateManifest(configFile);
			lTitle.Text = manifest.SoftwareName + " 最新版本:" + manifest.LatestVersion;
			txtBody.Text = "[以下为的最新升级信息]---------------------\r\n" + manifest.Description;
			for (int i = 0; i < manifest.Downloads.Count; i++)
			{
				string[] parts = manifest.Downloads[i].Split("|".ToCharArray());
				cboDown.Items.Add(parts[0]);
			}
			int selected = 0;
			if (manifest.DefaultIndex != "")
			{
				selected = Convert.ToInt32(manifest.DefaultIndex) - 1;
			}
			cboDown.SelectedIndex = selected;
			lBody.Visible = false;
			gbDown.Enabled = true;
		}

		private List<string[]> MoveToFront(List<string> sdown, int index)
		{
			List<string[]> list = new List<string[]>();
			for (int i = 0; i < sdown.Count; i++)
			{
				string[] array = sdown[i].Split("|".ToCharArray());
				list.Add(array);
			}
			string[] item = list[index];
			list.Remove(item);
			list.Insert(0, item);
			return list;
		}

		private void btnDown_Click(object sender, EventArgs e)
		{
			FileInfo fileInfo = new FileInfo(manifest.MainFile);
			if (fileInfo.Exists)
			{
				try
				{
					fileInfo.OpenWrite().Close();
				}
				catch
				{
					MessageBox.Show("当前要更新的内容正在使用中,请关闭那些程序后再开始更新.");
					return;
				}
			}
			txtBody.Enabled = false;
			gbDown.Enabled = false;
			downloadList = MoveToFront(manifest.Downloads, cboDown.SelectedIndex);
			Thread thread = new Thread(new ThreadStart(RunUpdate));
			thread.Priority = ThreadPriority.Highest;
			thread.IsBackground = false;
			thread.Start();
		}

		private void RunUpdate()
		{
			HttpScraper scraper = new HttpScraper();
			FileDownloader downloader = new FileDownloader();
			downloader.ProgressChanged += new FileDownloader.ProgressHandler(OnProgress);
			string text = "";
			string title = manifest.SoftwareName + " 最新版本:" + manifest.LatestVersion;
			UploadModels.DownloadResult result = new UploadModels.DownloadResult();
			while (downloadList.Count > 0)
			{
				string url = downloadList[0][1];
				downloadList.RemoveAt(0);
				if (scraper.SendHead(url).Status == 0)
				{
					continue;
				}
				downloader.SetUrl(url);
				result = downloader.Download(downloadDir);
				if (result.Status == 1)
				{
					SetProgress(100);
					try
					{
						new PatchApplier(result.FilePath, manifest.InstallPath).Apply();
						patched = true;
						text = "恭喜," + title + "已经升级成功。";
					}
					catch
					{
						text = "提示," + title + "已经升级完毕。 ";
					}
				}
				else
				{
					text = "下载失败," + result.Message;
				}
				break;
			}
			try
			{
				if (File.Exists(configFile))
				{
					File.Delete(configFile);
				}
				if (File.Exists(result.FilePath))
				{
					File.Delete(result.FilePath);
				}
			}
			catch
			{
			}
			ShowResult(text);
			finished = true;
		}

		private void OnProgress(long total, long received)
		{
			if (patched)
			{
				return;
			}
			int rate = Convert.ToInt32(received * 100L / total);
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(() => pbDef.Value = rate));
			}
		}

		private void SetProgress(int value)
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(() => pbDef.Value = value));
			}
		}

		private void ShowResult(string message)
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(() => MessageBox.Show(message, "更新情况", MessageBoxButtons.OK, MessageBoxIcon.Asterisk)));
			}
			else
			{
				MessageBox.Show(message, "更新情况", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		private void tmrExit_Tick(object sender, EventArgs e)
		{
			if (finished)
			{
				tmrExit.Enabled = false;
				tmrExit.Stop();
				Application.Exit();
			}
		}

		private void pic_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
			{
				return;
			}
			if (Control.ModifierKeys != Keys.Control)
			{
				return;
			}
			string separator = "----------------------------------------------\r\n";
			string text = "";
			text += separator;
			text = text + "xcmd:" + commandLine + "\r\n";
			text = text + "xfile:" + configFile + "\r\n";
			text = text + "xpath:" + downloadDir + "\r\n";
			text += separator;
			if (manifest != null)
			{
				text += manifest.Document.DocumentElement.InnerXml;
			}
			lBody.Visible = false;
			txtBody.Text = text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(UpdateForm));
			txtBody = new TextBox();
			pbDef = new ProgressBar();
			gbDown = new GroupBox();
			cboDown = new ComboBox();
			lTitle = new Label();
			btnDown = new Button();
			pic = new PictureBox();
			lBody = new Label();
			tmrExit = new System.Windows.Forms.Timer(components);
			gbDown.SuspendLayout();
			((ISupportInitialize)pic).BeginInit();
			SuspendLayout();
			txtBody.BackColor = Color.FromArgb(240, 240, 240);
			txtBody.ForeColor = Color.FromArgb(64, 64, 64);
			txtBody.Location = new Point(189, 29);
			txtBody.Multiline = true;
			txtBody.Name = "txtBody";
			txtBody.ReadOnly = true;
			txtBody.ScrollBars = ScrollBars.Both;
			txtBody.Size = new Size(510, 160);
			txtBody.TabIndex = 0;
			txtBody.TabStop = false;
			pbDef.Location = new Point(34, 206);
			pbDef.Name = "pbDef";
			pbDef.Size = new Size(665, 11);
			pbDef.TabIndex = 1;
			gbDown.Controls.Add(cboDown);
			gbDown.Controls.Add(lTitle);
			gbDown.Controls.Add(btnDown);
			gbDown.Enabled = false;
			gbDown.Location = new Point(34, 223);
			gbDown.Name = "gbDown";
			gbDown.Size = new Size(665, 56);
			gbDown.TabIndex = 6;
			gbDown.TabStop = false;
			cboDown.DropDownStyle = ComboBoxStyle.DropDownList;
			cboDown.FormattingEnabled = true;
			cboDown.Location = new Point(325, 22);
			cboDown.Name = "cboDown";
			cboDown.Size = new Size(167, 20);
			cboDown.TabIndex = 2;
			lTitle.ForeColor = Color.FromArgb(97, 1, 1);
			lTitle.Location = new Point(31, 22);
			lTitle.Name = "lTitle";
			lTitle.Size = new Size(255, 21);
			lTitle.TabIndex = 6;
			lTitle.Text = ".........................";
			lTitle.TextAlign = ContentAlignment.MiddleCenter;
			btnDown.Location = new Point(513, 17);
			btnDown.Name = "btnDown";
			btnDown.Size = new Size(136, 29);
			btnDown.TabIndex = 1;
			btnDown.Text = "开始升级";
			btnDown.UseVisualStyleBackColor = true;
			btnDown.Click += new EventHandler(btnDown_Click);
			pic.Image = (Image)resources.GetObject("pic.Image");
			pic.Location = new Point(34, 44);
			pic.Name = "pic";
			pic.Size = new Size(129, 129);
			pic.SizeMode = PictureBoxSizeMode.StretchImage;
			pic.TabIndex = 7;
			pic.TabStop = false;
			pic.MouseDown += new MouseEventHandler(pic_MouseDown);
			lBody.BorderStyle = BorderStyle.FixedSingle;
			lBody.Enabled = false;
			lBody.Location = new Point(189, 29);
			lBody.Name = "lBody";
			lBody.Size = new Size(510, 160);
			lBody.TabIndex = 8;
			lBody.Text = "在线更新程序，请不要手动执行。\r\n\r\n此程序只能由软件自动调用执行。";
			lBody.TextAlign = ContentAlignment.MiddleCenter;
			tmrExit.Enabled = true;
			tmrExit.Interval = 500;
			tmrExit.Tick += new EventHandler(tmrExit_Tick);
			AutoScaleDimensions = new SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(732, 299);
			Controls.Add(lBody);
			Controls.Add(pic);
			Controls.Add(gbDown);
			Controls.Add(pbDef);
			Controls.Add(txtBody);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = (Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "frmMain";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "软件在线更新";
			Load += new EventHandler(UpdateForm_Load);
			gbDown.ResumeLayout(false);
			((ISupportInitialize)pic).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
