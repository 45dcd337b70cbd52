namespace TorrentFeed2
{
	using System;
	using System.Xml;

	/// <summary>
	/// The feed URL of each Suprnova section and each other site, and the time of the last update.
	/// </summary>
	public class clSites
	{
		public string PanimeUrl;
		public string PappsUrl;
		public string PcomicsUrl;
		public string PgamesUrl;
		public string PmiscUrl;
		public string PmoviesUrl;
		public string PmusicUrl;
		public string PtvUrl;
		public string PtvtUrl;
		public string PdiggerUrl;
		public string PtorrentsUrl;
		public DateTime PlastUpdate;

		/// <summary>
		/// This is a relative path, resolved against the process's current directory, as Config.xml is.
		/// </summary>
		private string sitesFile = "Sites.xml";

		public void LoadSites()
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(sitesFile);
			XmlElement root = xmlDoc.DocumentElement;
			this.PanimeUrl = root["anime"].InnerText;
			this.PappsUrl = root["apps"].InnerText;
			this.PcomicsUrl = root["comics"].InnerText;
			this.PgamesUrl = root["games"].InnerText;
			this.PmiscUrl = root["misc"].InnerText;
			this.PmoviesUrl = root["movies"].InnerText;
			this.PmusicUrl = root["music"].InnerText;
			this.PtvUrl = root["tv"].InnerText;
			this.PtvtUrl = root["tvt"].InnerText;
			this.PdiggerUrl = root["digger"].InnerText;
			this.PtorrentsUrl = root["torrents"].InnerText;
			this.PlastUpdate = Convert.ToDateTime(root["lastupdate"].InnerText);
		}

		public void WriteSites()
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(sitesFile);
			xmlDoc.DocumentElement["lastupdate"].InnerText = this.PlastUpdate.ToString("yyyy-MM-dd HH:mm:ss");
			xmlDoc.Save(sitesFile);
		}
	}
}
