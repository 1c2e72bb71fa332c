/*
 * Wraps HttpWebRequest for simple scraping: the public fields hold settings that ConfigureRequest
 * copies onto every request, and one CookieContainer is shared by all calls, so cookies a server
 * sets carry over to later requests from the same instance. SendHead, Get, Post, Upload and
 * DownloadFile catch exceptions and report the outcome through a Status code and Message, with the
 * exception text behind a fixed prefix. DownloadBytes swallows errors instead and returns whatever
 * bytes it received.
 */
namespace HttpRequests
{
	using System;
	using System.Text;
	using System.Net;
	public class HttpScraper
	{
		public string UserAgent;
		public int Timeout;
		public Encoding TextEncoding;
		/// <summary>
		/// Shared by every request this instance sends, so it acts as the session's cookie jar.
		/// </summary>
		public CookieContainer Cookies;
		public WebProxy Proxy;
		public string Referer;
		public string Accept;
		public string AcceptLanguage;
		public bool KeepAlive;
		/// <summary>
		/// Timeout is in milliseconds, so 30000 gives each request 30 seconds.
		/// </summary>
		public HttpScraper ()
		{
			UserAgent = "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; Trident/5.0)";
			Timeout = 30000;
			TextEncoding = Encoding.Default;
			// CookieContainer capacity arguments: at most 600 cookies in total, 40 per domain and
			// 8192 bytes per cookie.
			Cookies = new CookieContainer(600, 40, 8192);
			KeepAlive = true;
		}
		/// <summary>
		/// Identical to the parameterless constructor except for the encoding, which is used to
		/// encode POST bodies and decode responses.
		/// </summary>
		public HttpScraper (Encoding encoding)
		{
			UserAgent = "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; Trident/5.0)";
			Timeout = 30000;
			Cookies = new CookieContainer(600, 40, 8192);
			KeepAlive = true;
			TextEncoding = encoding;
		}
		/// <summary>
		/// Must run before a request is sent. Null optional fields are skipped, so the request
		/// keeps HttpWebRequest's own defaults for those headers and the proxy.
		/// </summary>
		private void ConfigureRequest (System.Net.HttpWebRequest request)
		{
			request.CookieContainer = Cookies;
			request.UserAgent = UserAgent;
			request.Timeout = Timeout;
			if (Referer != null) {
				request.Referer = Referer;
			}
			if (Accept != null) {
				request.Accept = Accept;
			}
			if (AcceptLanguage != null) {
				request.Headers.Add ("Accept-Language", AcceptLanguage);
			}
			if (Proxy != null) {
				request.Proxy = Proxy;
			}
			request.KeepAlive = KeepAlive;
		}
		/// <summary>
		/// Status is 1 when any response arrives and 0 on an exception. A HEAD response normally
		/// has no body, so on success Message is usually empty.
		/// </summary>
		public HttpModels.CheckResult SendHead (string url)
		{
			HttpModels.CheckResult result;
			var request = default(HttpWebRequest);
			result = new HttpModels.CheckResult ();
			request = (HttpWebRequest)WebRequest.Create (url);
			ConfigureRequest (request);
			request.Method = "HEAD";
			try {
				// An HTTP error status such as 404 makes GetResponse throw a WebException, so it
				// ends up in the catch branch.
				var reader = new System.IO.StreamReader (request.GetResponse ().GetResponseStream (), TextEncoding);
				result.Message = reader.ReadToEnd ();
				reader.Close ();
				result.Status = 1;
			} catch (Exception ex) {
				result.Status = 0;
				result.Message = "错误:" + ex.Message;
			}
			return result;
		}
		public HttpModels.CheckResult Get (string url)
		{
			HttpModels.CheckResult result;
			var request = default(HttpWebRequest);
			var reader = default(System.IO.StreamReader);
			result = new HttpModels.CheckResult ();
			request = (HttpWebRequest)WebRequest.Create (url);
			ConfigureRequest (request);
			request.Method = "GET";
			try {
				reader = new System.IO.StreamReader (request.GetResponse ().GetResponseStream (), TextEncoding);
				result.Message = reader.ReadToEnd ();
				reader.Close ();
				result.Status = 1;
			} catch (Exception ex) {
				if (reader != null) {
					reader.Close ();
				}
				result.Status = 0;
				result.Message = "错误:" + ex.Message;
			}
			return result;
		}
		/// <summary>
		/// postData must already be URL-encoded form text, because it is sent as-is with the form
		/// content type.
		/// </summary>
		public HttpModels.CheckResult Post (string url, string postData)
		{
			HttpModels.CheckResult result;
			var data = default(byte[]);
			var request = default(HttpWebRequest);
			var reader = default(System.IO.StreamReader);
			result = new HttpModels.CheckResult ();
			// Encoded before the request is created, so a null postData throws here, outside the
			// try.
			data = TextEncoding.GetBytes (postData);
			request = (HttpWebRequest)WebRequest.Create (url);
			ConfigureRequest (request);
			request.Method = "POST";
			request.ContentType = "application/x-www-form-urlencoded";
			try {
				System.IO.Stream requestStream = request.GetRequestStream ();
				requestStream.Write (data, 0, data.Length);
				requestStream.Close ();
				reader = new System.IO.StreamReader (request.GetResponse ().GetResponseStream (), TextEncoding);
				result.Message = reader.ReadToEnd ();
				reader.Close ();
				result.Status = 1;
			} catch (Exception ex) {
				if (reader != null) {
					reader.Close ();
				}
				result.Status = 0;
				result.Message = "错误:" + ex.Message;
			}
			return result;
		}
		/// <summary>
		/// data must already be a complete multipart body that uses the exact boundary named in
		/// ContentType, because nothing here adds part headers or delimiters.
		/// </summary>
		public UploadModels.DownloadResult Upload (string url, byte[] data)
		{
			UploadModels.DownloadResult result;
			var request = default(HttpWebRequest);
			var response = default(HttpWebResponse);
			var reader = default(System.IO.StreamReader);
			result = new UploadModels.DownloadResult ();
			request = (HttpWebRequest)WebRequest.Create (url);
			ConfigureRequest (request);
			request.Method = "POST";
			request.ContentType = "multipart/form-data; boundary=---------------------------7d82af228002fc";
			request.ContentLength = data.Length;
			try {
				System.IO.Stream requestStream = request.GetRequestStream ();
				requestStream.Write (data, 0, data.Length);
				requestStream.Close ();
				response = (HttpWebResponse)request.GetResponse ();
				// ResponseUri is the final address after any redirects, not necessarily the url
				// passed in.
				result.FilePath = response.ResponseUri.ToString ();
				reader = new System.IO.StreamReader (response.GetResponseStream (), TextEncoding);
				result.Message = reader.ReadToEnd ();
				reader.Close ();
				result.Status = 1;
			} catch (Exception ex) {
				if (response != null) {
					response.Close ();
				}
				result.Status = 0;
				result.Message = "错误:" + ex.Message;
			}
			return result;
		}
		/// <summary>
		/// Returns an empty or partly filled stream on failure, without signalling the error.
		/// Position is left at the end of the written bytes, so callers must rewind before reading.
		/// </summary>
		public System.IO.MemoryStream DownloadBytes (string url)
		{
			System.IO.MemoryStream memory;
			var buffer = default(byte[]);
			var responseStream = default(System.IO.Stream);
			var count = default(int);
			memory = new System.IO.MemoryStream ();
			try {
				var request = (HttpWebRequest)WebRequest.Create (url);
				ConfigureRequest (request);
				request.Timeout = Timeout;
				responseStream = request.GetResponse ().GetResponseStream ();
				buffer = new byte[10240];
				// Read returns 0 only at end of stream, so the loop copies chunks of up to 10240
				// bytes until then.
				count = responseStream.Read (buffer, 0, buffer.Length);
				while (count > 0) {
					memory.Write (buffer, 0, count);
					count = responseStream.Read (buffer, 0, buffer.Length);
				}
				responseStream.Close ();
			} catch {
				if (responseStream != null) {
					responseStream.Close ();
				}
			}
			return memory;
		}
		public HttpModels.CheckResult DownloadFile (string url, string path)
		{
			var request = default(HttpWebRequest);
			var responseStream = default(System.IO.Stream);
			var fileStream = default(System.IO.Stream);
			var buffer = default(byte[]);
			var count = default(int);
			var result = new HttpModels.CheckResult ();
			try {
				// The old file is deleted before the request is made, so it is gone even if the
				// download then fails.
				if (System.IO.File.Exists (path)) {
					System.IO.File.Delete (path);
				}
				request = (HttpWebRequest)WebRequest.Create (url);
				ConfigureRequest (request);
				responseStream = request.GetResponse ().GetResponseStream ();
				fileStream = new System.IO.FileStream (path, System.IO.FileMode.Create);
				buffer = new byte[10240];
				count = responseStream.Read (buffer, 0, buffer.Length);
				while (count > 0) {
					fileStream.Write (buffer, 0, count);
					count = responseStream.Read (buffer, 0, buffer.Length);
				}
				fileStream.Close ();
				responseStream.Close ();
				// On failure Status keeps its default value, and only the message is set.
				result.Status = 1;
			} catch (Exception ex) {
				if (fileStream != null) {
					fileStream.Close ();
				}
				if (responseStream != null) {
					responseStream.Close ();
				}
				result.Message = "错误：" + ex.Message;
			}
			return result;
		}
	}
}
