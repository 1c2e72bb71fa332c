using System.Collections.Generic;
using System.Xml;

namespace SoftwareUpdater
{
	/// <summary>
	/// The update's description, written by the software being updated:
	/// a root element holding name, ver, hist, exec, path, sel and one down element a mirror ("label|url").
	/// </summary>
	public class UpdateManifest
	{
		public string ConfigFile;
		public XmlDocument Document = new XmlDocument();
		public string SoftwareName;
		public string LatestVersion;
		public string Description;
		public List<string> Downloads = new List<string>();
		public string DefaultIndex;
		public string MainFile;
		public string InstallPath;

		public UpdateManifest(string file)
		{
			ConfigFile = file;
			Document.Load(file);
			SoftwareName = Read("name");
			LatestVersion = Read("ver");
			Description = Read("hist");
			MainFile = Read("exec");
			InstallPath = Read("path");
			DefaultIndex = Read("sel");
			foreach (XmlNode node in Document.DocumentElement.SelectNodes("down"))
			{
				Downloads.Add(node.InnerText);
			}
		}

		private string Read(string name)
		{
			XmlNode node = Document.DocumentElement.SelectSingleNode(name);
			return node == null ? "" : node.InnerText;
		}
	}
}
