namespace SoftwareUpdater
{
	/// <summary>
	/// Settings shared by the update screen.
	/// </summary>
	public class AppConfig
	{
		public static AppConfig Current = new AppConfig();

		/// <summary>
		/// The program's folder, ending in a backslash; set by the form at load.
		/// </summary>
		public string AppPath = "";
	}
}
