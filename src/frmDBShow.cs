/*
 * Holds a read-only grid that fills the window, and loads and saves the torrent DataSet as an XML
 * file in the current directory. Both calls carry the schema inside the file, so column names and
 * types come back as they were written.
 */
namespace TorrentFeed2
{
	using System;
	using System.Data;
	using System.IO;
	using System.Windows.Forms;

	/// <summary>
	/// The torrent database: a grid of the stored torrents, and the file it is kept in.
	/// </summary>
	public class frmDBShow : System.Windows.Forms.Form
	{
		public System.Windows.Forms.DataGrid dataGrid1;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// This is a relative path, resolved against the process's current directory, as Config.xml is.
		/// </summary>
		private string databaseFile = "Torrents.xml";

		public frmDBShow()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGrid1
			// 
			this.dataGrid1.AccessibleDescription = "a grid of the stored torrents";
			this.dataGrid1.AccessibleName = "torrents";
			this.dataGrid1.DataMember = "";
			this.dataGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.ReadOnly = true;
			this.dataGrid1.TabIndex = 0;
			// 
			// frmDBShow
			// 
			this.AccessibleDescription = "the torrent database window";
			this.AccessibleName = "torrent database";
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(912, 373);
			this.Controls.Add(this.dataGrid1);
			this.Name = "frmDBShow";
			this.Text = "TorrentFeed 2.0 - Torrent database";
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.ResumeLayout(false);
		}

		public DataSet LoadDatabase()
		{
			DataSet dsTorrents = new DataSet();
			// With no file yet, an empty DataSet with no tables is returned, and callers take that
			// as nothing stored.
			if (File.Exists(databaseFile))
			{
				dsTorrents.ReadXml(databaseFile, XmlReadMode.ReadSchema);
			}
			return dsTorrents;
		}

		public bool SaveDatabase(DataSet dsTorrents)
		{
			try
			{
				dsTorrents.WriteXml(databaseFile, XmlWriteMode.WriteSchema);
				return true;
			}
			catch(Exception ex)
			{
				// Any write error is shown in a message box and becomes false, so the caller
				// decides whether to go on.
				MessageBox.Show(databaseFile + " could not be written." + "\n\nThe following error occured: " + ex.Message, "TorrentFeed 2.0", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}
	}
}
