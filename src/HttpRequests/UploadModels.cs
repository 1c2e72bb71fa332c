namespace HttpRequests
{
	/// <summary>
	/// Results of uploads and file downloads.
	/// </summary>
	public static class UploadModels
	{
		/// <summary>
		/// A CheckResult that also carries an address: the file saved, or where the response came from.
		/// </summary>
		public class DownloadResult : HttpModels.CheckResult
		{
			public string FilePath;
		}
	}
}
