namespace TorrentFeed2
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Text.RegularExpressions;
	using System.Xml;

	/// <summary>
	/// The items of the RSS 2.0 feeds, one row each: the date, the link, the title and the lines of
	/// the description, in unnamed columns Column1, Column2, ... after "Date".
	/// </summary>
	public class clTorrents
	{
		public DataTable description = new DataTable("description");

		public clTorrents()
		{
			this.description.Columns.Add("Date");
		}

		public void Load(string text)
		{
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.LoadXml(text);
			}
			catch(XmlException)
			{
				// GetURL hands on "false" after an error: no feed, nothing to add.
				return;
			}
			foreach (XmlNode item in xmlDoc.SelectNodes("/rss/channel/item"))
			{
				ArrayList values = new ArrayList();
				values.Add(Convert.ToDateTime(item["pubDate"].InnerText).ToString("yyyy-MM-dd HH:mm:ss"));
				values.Add(item["link"].InnerText);
				values.Add(item["title"].InnerText);
				values.AddRange(Regex.Split(item["description"].InnerText, "<br>", RegexOptions.IgnoreCase));
				while (this.description.Columns.Count < values.Count)
				{
					this.description.Columns.Add();
				}
				this.description.Rows.Add(values.ToArray());
			}
		}
	}
}
