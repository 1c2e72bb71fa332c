namespace HttpRequests
{
	/// <summary>
	/// Results of HttpScraper's text calls.
	/// </summary>
	public static class HttpModels
	{
		/// <summary>
		/// Status is 1 on success and 0 on failure; Message holds the response text on
		/// success and the error on failure.
		/// </summary>
		public class CheckResult
		{
			public int Status;
			public string Message;
		}
	}
}
