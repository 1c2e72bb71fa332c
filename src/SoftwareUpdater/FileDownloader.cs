using System;
using System.IO;
using System.Net;
using HttpRequests;

namespace SoftwareUpdater
{
	/// <summary>
	/// Fetches one URL into a folder, under the URL's file name, reporting progress as the bytes come.
	/// </summary>
	public class FileDownloader
	{
		public delegate void ProgressHandler(long total, long received);

		public event ProgressHandler ProgressChanged;

		private string url = "";

		public void SetUrl(string url)
		{
			this.url = url;
		}

		/// <summary>
		/// folder ends in a separator, as the callers' paths do. Status is 1 and FilePath the saved
		/// file on success; Status 0 and Message on failure.
		/// </summary>
		public UploadModels.DownloadResult Download(string folder)
		{
			UploadModels.DownloadResult result = new UploadModels.DownloadResult();
			try
			{
				result.FilePath = folder + Path.GetFileName(new Uri(url).LocalPath);
				using (WebResponse response = WebRequest.Create(url).GetResponse())
				using (Stream responseStream = response.GetResponseStream())
				using (FileStream fileStream = new FileStream(result.FilePath, FileMode.Create))
				{
					long total = response.ContentLength;
					long received = 0;
					byte[] buffer = new byte[10240];
					int count;
					while ((count = responseStream.Read(buffer, 0, buffer.Length)) > 0)
					{
						fileStream.Write(buffer, 0, count);
						received += count;
						if (total > 0 && ProgressChanged != null)
						{
							ProgressChanged(total, received);
						}
					}
				}
				result.Status = 1;
			}
			catch (Exception ex)
			{
				result.Status = 0;
				result.Message = "错误:" + ex.Message;
			}
			return result;
		}
	}
}
