using System.IO;
using System.IO.Compression;

namespace SoftwareUpdater
{
	/// <summary>
	/// Unpacks an update package, a zip archive, into the install folder, replacing the files that are there.
	/// </summary>
	public class PatchApplier
	{
		private string file;
		private string installPath;

		public PatchApplier(string file, string installPath)
		{
			this.file = file;
			this.installPath = installPath;
		}

		/// <summary>
		/// Throws where the file is no zip archive.
		/// </summary>
		public void Apply()
		{
			using (ZipArchive archive = ZipFile.OpenRead(file))
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					string target = Path.Combine(installPath, entry.FullName);
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					if (entry.Name != "")
					{
						entry.ExtractToFile(target, true);
					}
				}
			}
		}
	}
}
