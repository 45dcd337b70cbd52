/*
 * Holds the program's settings and edits them in an options window, keeping them in the XML file
 * Config.xml. LoadOptions streams the file into the public fields. When the form first loads,
 * those fields fill the checkboxes, text boxes and trackbars. Save checks the proxy input, copies
 * the controls back into the fields, sets the per-user Windows Run entry and hides the form.
 * WriteOptions, a separate call, walks the file's element tree and overwrites matching elements
 * from the fields, which are public so code outside the form can read and set them.
 */
namespace TorrentFeed2
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;
	using Microsoft.Win32;

	/// <summary>
	/// Zusammenfassung für frmOptions.
	/// </summary>
	public class frmOptions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.GroupBox grpOtherSites;
		private System.Windows.Forms.CheckBox chkTorrents;
		private System.Windows.Forms.CheckBox chkDigger;
		private System.Windows.Forms.CheckBox chkTvt;
		private System.Windows.Forms.CheckBox chkIE;
		private System.Windows.Forms.GroupBox grpInternet;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtProxyPass;
		private System.Windows.Forms.TextBox txtProxyUser;
		private System.Windows.Forms.TextBox txtProxy;
		private System.Windows.Forms.TextBox txtProxyPort;
		private System.Windows.Forms.GroupBox grpSupranova;
		private System.Windows.Forms.CheckBox chkTV;
		private System.Windows.Forms.CheckBox chkComics;
		private System.Windows.Forms.CheckBox chkApps;
		private System.Windows.Forms.CheckBox chkMisc;
		private System.Windows.Forms.CheckBox chkAnime;
		private System.Windows.Forms.CheckBox chkMusic;
		private System.Windows.Forms.CheckBox chkGames;
		private System.Windows.Forms.CheckBox chkMovies;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.GroupBox grpAdvanced;
		private System.Windows.Forms.CheckBox chkStartTorrent;
		private System.Windows.Forms.TrackBar trkShowtime;
		private System.Windows.Forms.Label lblShowtime;
		private System.Windows.Forms.TrackBar trkTransparancy;
		private System.Windows.Forms.Label lblTransparancy;
		private System.Windows.Forms.CheckBox chkAutostart;
		private System.Windows.Forms.TextBox txtRegex;
		private System.Windows.Forms.Label lblRegex;
		private System.Windows.Forms.GroupBox groupBox1;
		//used for other sites
		public string suprnova_name;
		/// <summary>
		/// The name fields are only read from the file. ChangeSettings has no case for sname,
		/// sused, tname, dname or torrentsname, so those elements keep whatever text they had.
		/// </summary>
		public string tvt_name;
		public string digger_name;
		public string torrents_name;
		/// <summary>
		/// server, user and pass come back as an empty string where the file holds the word none,
		/// which ChangeSettings writes for them whenever the system proxy is chosen.
		/// </summary>
		public string server;
		public string user;
		public string pass;
		public string regex;
		public bool suprnova_used;
		public bool tvt_used;
		public bool digger_used;
		public bool torrents_used;
		public bool movies;
		public bool games;
		public bool tv;
		public bool anime;
		public bool music;
		public bool apps;
		public bool misc;
		public bool comics;
		public bool useIE;
		public bool autoStart;
		public bool StartTorrent;
		/// <summary>
		/// Seconds to show torrents. It must lie in 1..60, the trackbar range, because
		/// frmOptions_Load assigns it to trkShowtime.Value, and the setter throws for values
		/// outside that range.
		/// </summary>
		public int show;
		/// <summary>
		/// 0 is what the file holds when the system proxy is chosen, and what a port text that is
		/// not a number gives on save.
		/// </summary>
		public int port;
		/// <summary>
		/// Opacity as a fraction from 0 to 1. The file and the trackbar use percent, so 75 in the
		/// file becomes 0.75 here and 75 again on the trackbar.
		/// </summary>
		public double transparancy;

		/// <summary>
		/// Benötigte Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// A relative path, so reading and writing both resolve it against the process's current
		/// directory.
		/// </summary>
		private string settingsFile = "Config.xml";


		/// <summary>
		/// Only builds the controls. The public fields keep their defaults until LoadOptions or the
		/// caller sets them, and they must be set before the form is first shown because the Load
		/// handler copies them into the controls.
		/// </summary>
		public frmOptions()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
		}

		/// <summary>
		/// Bereinigen, nach oben gebrachte Ressourcen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmOptions));
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.grpOtherSites = new System.Windows.Forms.GroupBox();
			this.chkTorrents = new System.Windows.Forms.CheckBox();
			this.chkDigger = new System.Windows.Forms.CheckBox();
			this.chkTvt = new System.Windows.Forms.CheckBox();
			this.chkIE = new System.Windows.Forms.CheckBox();
			this.grpInternet = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.txtProxyPass = new System.Windows.Forms.TextBox();
			this.txtProxyUser = new System.Windows.Forms.TextBox();
			this.txtProxy = new System.Windows.Forms.TextBox();
			this.txtProxyPort = new System.Windows.Forms.TextBox();
			this.grpSupranova = new System.Windows.Forms.GroupBox();
			this.chkTV = new System.Windows.Forms.CheckBox();
			this.chkComics = new System.Windows.Forms.CheckBox();
			this.chkApps = new System.Windows.Forms.CheckBox();
			this.chkMisc = new System.Windows.Forms.CheckBox();
			this.chkAnime = new System.Windows.Forms.CheckBox();
			this.chkMusic = new System.Windows.Forms.CheckBox();
			this.chkGames = new System.Windows.Forms.CheckBox();
			this.chkMovies = new System.Windows.Forms.CheckBox();
			this.grpAdvanced = new System.Windows.Forms.GroupBox();
			this.chkStartTorrent = new System.Windows.Forms.CheckBox();
			this.trkShowtime = new System.Windows.Forms.TrackBar();
			this.lblShowtime = new System.Windows.Forms.Label();
			this.trkTransparancy = new System.Windows.Forms.TrackBar();
			this.lblTransparancy = new System.Windows.Forms.Label();
			this.chkAutostart = new System.Windows.Forms.CheckBox();
			this.txtRegex = new System.Windows.Forms.TextBox();
			this.lblRegex = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.panel1.SuspendLayout();
			this.grpOtherSites.SuspendLayout();
			this.grpInternet.SuspendLayout();
			this.grpSupranova.SuspendLayout();
			this.grpAdvanced.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trkShowtime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trkTransparancy)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Controls.Add(this.grpOtherSites);
			this.panel1.Controls.Add(this.chkIE);
			this.panel1.Controls.Add(this.grpInternet);
			this.panel1.Controls.Add(this.grpSupranova);
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Controls.Add(this.btnSave);
			this.panel1.Controls.Add(this.grpAdvanced);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(442, 640);
			this.panel1.TabIndex = 2;
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleDescription = "a button to cancel and close this window";
			this.btnCancel.AccessibleName = "cancel";
			this.btnCancel.Location = new System.Drawing.Point(336, 600);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnSave
			// 
			this.btnSave.AccessibleDescription = "a button to save the options";
			this.btnSave.AccessibleName = "save";
			this.btnSave.Location = new System.Drawing.Point(240, 600);
			this.btnSave.Name = "btnSave";
			this.btnSave.TabIndex = 6;
			this.btnSave.Text = "Save";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// grpOtherSites
			// 
			this.grpOtherSites.Controls.Add(this.chkTorrents);
			this.grpOtherSites.Controls.Add(this.chkDigger);
			this.grpOtherSites.Controls.Add(this.chkTvt);
			this.grpOtherSites.Location = new System.Drawing.Point(16, 112);
			this.grpOtherSites.Name = "grpOtherSites";
			this.grpOtherSites.Size = new System.Drawing.Size(400, 48);
			this.grpOtherSites.TabIndex = 12;
			this.grpOtherSites.TabStop = false;
			this.grpOtherSites.Text = "Other Sites";
			// 
			// chkTorrents
			// 
			this.chkTorrents.Location = new System.Drawing.Point(216, 16);
			this.chkTorrents.Name = "chkTorrents";
			this.chkTorrents.TabIndex = 2;
			this.chkTorrents.Text = "Torrents.co.uk";
			// 
			// chkDigger
			// 
			this.chkDigger.Location = new System.Drawing.Point(112, 16);
			this.chkDigger.Name = "chkDigger";
			this.chkDigger.TabIndex = 1;
			this.chkDigger.Text = "Blogdigger";
			// 
			// chkTvt
			// 
			this.chkTvt.Location = new System.Drawing.Point(8, 16);
			this.chkTvt.Name = "chkTvt";
			this.chkTvt.TabIndex = 0;
			this.chkTvt.Text = "TVTorrents";
			// 
			// chkIE
			// 
			this.chkIE.AccessibleDescription = "A chechbox to set if ie proxy settings shall be used";
			this.chkIE.AccessibleName = "use internet explorer proxy settings";
			this.chkIE.Location = new System.Drawing.Point(24, 160);
			this.chkIE.Name = "chkIE";
			this.chkIE.Size = new System.Drawing.Size(208, 24);
			this.chkIE.TabIndex = 11;
			this.chkIE.Text = "use Internet Explorer Proxy Settings";
			this.chkIE.CheckedChanged += new System.EventHandler(this.chkIE_CheckedChanged);
			// 
			// grpInternet
			// 
			this.grpInternet.Controls.Add(this.label4);
			this.grpInternet.Controls.Add(this.label3);
			this.grpInternet.Controls.Add(this.label2);
			this.grpInternet.Controls.Add(this.label1);
			this.grpInternet.Controls.Add(this.txtProxyPass);
			this.grpInternet.Controls.Add(this.txtProxyUser);
			this.grpInternet.Controls.Add(this.txtProxy);
			this.grpInternet.Controls.Add(this.txtProxyPort);
			this.grpInternet.Location = new System.Drawing.Point(16, 168);
			this.grpInternet.Name = "grpInternet";
			this.grpInternet.Size = new System.Drawing.Size(400, 100);
			this.grpInternet.TabIndex = 10;
			this.grpInternet.TabStop = false;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(24, 28);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(56, 23);
			this.label4.TabIndex = 7;
			this.label4.Text = "Server";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(24, 68);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 23);
			this.label3.TabIndex = 6;
			this.label3.Text = "Username";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(216, 68);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 23);
			this.label2.TabIndex = 5;
			this.label2.Text = "Password";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(240, 28);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(32, 23);
			this.label1.TabIndex = 4;
			this.label1.Text = "Port";
			// 
			// txtProxyPass
			// 
			this.txtProxyPass.AccessibleDescription = "a textbox to set the proxy password";
			this.txtProxyPass.AccessibleName = "password";
			this.txtProxyPass.Location = new System.Drawing.Point(280, 64);
			this.txtProxyPass.Name = "txtProxyPass";
			this.txtProxyPass.TabIndex = 3;
			this.txtProxyPass.Text = "";
			// 
			// txtProxyUser
			// 
			this.txtProxyUser.AccessibleDescription = "a textbox to set the proxy username";
			this.txtProxyUser.AccessibleName = "username";
			this.txtProxyUser.Location = new System.Drawing.Point(88, 64);
			this.txtProxyUser.Name = "txtProxyUser";
			this.txtProxyUser.TabIndex = 2;
			this.txtProxyUser.Text = "";
			// 
			// txtProxy
			// 
			this.txtProxy.AccessibleDescription = "a textbox to set the ip of the proxy";
			this.txtProxy.AccessibleName = "server";
			this.txtProxy.Location = new System.Drawing.Point(88, 24);
			this.txtProxy.Name = "txtProxy";
			this.txtProxy.TabIndex = 1;
			this.txtProxy.Text = "";
			// 
			// txtProxyPort
			// 
			this.txtProxyPort.AccessibleDescription = "a textbox to set the proxy port";
			this.txtProxyPort.AccessibleName = "port";
			this.txtProxyPort.Location = new System.Drawing.Point(280, 24);
			this.txtProxyPort.Name = "txtProxyPort";
			this.txtProxyPort.TabIndex = 0;
			this.txtProxyPort.Text = "";
			// 
			// grpSupranova
			// 
			this.grpSupranova.Controls.Add(this.chkTV);
			this.grpSupranova.Controls.Add(this.chkComics);
			this.grpSupranova.Controls.Add(this.chkApps);
			this.grpSupranova.Controls.Add(this.chkMisc);
			this.grpSupranova.Controls.Add(this.chkAnime);
			this.grpSupranova.Controls.Add(this.chkMusic);
			this.grpSupranova.Controls.Add(this.chkGames);
			this.grpSupranova.Controls.Add(this.chkMovies);
			this.grpSupranova.Location = new System.Drawing.Point(16, 8);
			this.grpSupranova.Name = "grpSupranova";
			this.grpSupranova.Size = new System.Drawing.Size(400, 100);
			this.grpSupranova.TabIndex = 9;
			this.grpSupranova.TabStop = false;
			this.grpSupranova.Text = "Suprnova sections to get:";
			// 
			// chkTV
			// 
			this.chkTV.AccessibleDescription = "A checkbox to get new tvshows or not";
			this.chkTV.AccessibleName = "tv shows";
			this.chkTV.Location = new System.Drawing.Point(288, 24);
			this.chkTV.Name = "chkTV";
			this.chkTV.TabIndex = 10;
			this.chkTV.Text = "TV-Shows";
			// 
			// chkComics
			// 
			this.chkComics.AccessibleDescription = "A checkbox to get new comics or not";
			this.chkComics.AccessibleName = "comics";
			this.chkComics.Location = new System.Drawing.Point(288, 64);
			this.chkComics.Name = "chkComics";
			this.chkComics.TabIndex = 11;
			this.chkComics.Text = "Comics";
			// 
			// chkApps
			// 
			this.chkApps.AccessibleDescription = "A checkbox to get new apps or not";
			this.chkApps.AccessibleName = "apps";
			this.chkApps.Location = new System.Drawing.Point(200, 64);
			this.chkApps.Name = "chkApps";
			this.chkApps.TabIndex = 9;
			this.chkApps.Text = "Apps";
			// 
			// chkMisc
			// 
			this.chkMisc.AccessibleDescription = "A checkbox to get new misc stuff or not";
			this.chkMisc.AccessibleName = "misc stuff";
			this.chkMisc.Location = new System.Drawing.Point(112, 64);
			this.chkMisc.Name = "chkMisc";
			this.chkMisc.TabIndex = 7;
			this.chkMisc.Text = "Misc";
			// 
			// chkAnime
			// 
			this.chkAnime.AccessibleDescription = "A checkbox to get new anime or not";
			this.chkAnime.AccessibleName = "anime";
			this.chkAnime.Location = new System.Drawing.Point(16, 64);
			this.chkAnime.Name = "chkAnime";
			this.chkAnime.TabIndex = 12;
			this.chkAnime.Text = "Anime";
			// 
			// chkMusic
			// 
			this.chkMusic.AccessibleDescription = "A checkbox to get new music or not";
			this.chkMusic.AccessibleName = "Music";
			this.chkMusic.Location = new System.Drawing.Point(200, 24);
			this.chkMusic.Name = "chkMusic";
			this.chkMusic.TabIndex = 8;
			this.chkMusic.Text = "Music";
			// 
			// chkGames
			// 
			this.chkGames.AccessibleDescription = "A checkbox to get new games or not";
			this.chkGames.AccessibleName = "Games";
			this.chkGames.Location = new System.Drawing.Point(112, 24);
			this.chkGames.Name = "chkGames";
			this.chkGames.TabIndex = 6;
			this.chkGames.Text = "Games";
			// 
			// chkMovies
			// 
			this.chkMovies.AccessibleDescription = "A checkbox to get new movies or not";
			this.chkMovies.AccessibleName = "Movies";
			this.chkMovies.Location = new System.Drawing.Point(16, 24);
			this.chkMovies.Name = "chkMovies";
			this.chkMovies.TabIndex = 5;
			this.chkMovies.Text = "Movies";
			// 
			// grpAdvanced
			// 
			this.grpAdvanced.AccessibleDescription = "A groupbox to group the advanced options";
			this.grpAdvanced.AccessibleName = "advanced";
			this.grpAdvanced.Controls.Add(this.chkStartTorrent);
			this.grpAdvanced.Controls.Add(this.trkShowtime);
			this.grpAdvanced.Controls.Add(this.lblShowtime);
			this.grpAdvanced.Controls.Add(this.trkTransparancy);
			this.grpAdvanced.Controls.Add(this.lblTransparancy);
			this.grpAdvanced.Controls.Add(this.chkAutostart);
			this.grpAdvanced.Location = new System.Drawing.Point(16, 416);
			this.grpAdvanced.Name = "grpAdvanced";
			this.grpAdvanced.Size = new System.Drawing.Size(400, 168);
			this.grpAdvanced.TabIndex = 7;
			this.grpAdvanced.TabStop = false;
			this.grpAdvanced.Text = "Advanced";
			// 
			// chkStartTorrent
			// 
			this.chkStartTorrent.AccessibleDescription = "a checkbox to set the startup check for new torrents";
			this.chkStartTorrent.AccessibleName = "check for new torrents at startup";
			this.chkStartTorrent.Location = new System.Drawing.Point(200, 136);
			this.chkStartTorrent.Name = "chkStartTorrent";
			this.chkStartTorrent.Size = new System.Drawing.Size(184, 24);
			this.chkStartTorrent.TabIndex = 9;
			this.chkStartTorrent.Text = "Check for torrents on startup";
			// 
			// trkShowtime
			// 
			this.trkShowtime.AccessibleDescription = "a trackbar to set for how long to show the torrents";
			this.trkShowtime.AccessibleName = "show length";
			this.trkShowtime.Location = new System.Drawing.Point(8, 88);
			this.trkShowtime.Maximum = 60;
			this.trkShowtime.Minimum = 1;
			this.trkShowtime.Name = "trkShowtime";
			this.trkShowtime.Size = new System.Drawing.Size(384, 45);
			this.trkShowtime.TabIndex = 6;
			this.trkShowtime.Value = 10;
			this.trkShowtime.Scroll += new System.EventHandler(this.trkShowtime_Scroll);
			// 
			// lblShowtime
			// 
			this.lblShowtime.Location = new System.Drawing.Point(8, 72);
			this.lblShowtime.Name = "lblShowtime";
			this.lblShowtime.Size = new System.Drawing.Size(160, 23);
			this.lblShowtime.TabIndex = 7;
			this.lblShowtime.Text = "Show torrents for how long?";
			// 
			// trkTransparancy
			// 
			this.trkTransparancy.AccessibleDescription = "a trackbar to set the opacity of the torrentwindow (1 - 100)";
			this.trkTransparancy.AccessibleName = "opacity";
			this.trkTransparancy.Location = new System.Drawing.Point(8, 32);
			this.trkTransparancy.Maximum = 100;
			this.trkTransparancy.Name = "trkTransparancy";
			this.trkTransparancy.Size = new System.Drawing.Size(384, 45);
			this.trkTransparancy.TabIndex = 0;
			this.trkTransparancy.TickFrequency = 5;
			this.trkTransparancy.Value = 100;
			this.trkTransparancy.Scroll += new System.EventHandler(this.trkTransparancy_Scroll);
			// 
			// lblTransparancy
			// 
			this.lblTransparancy.Location = new System.Drawing.Point(8, 16);
			this.lblTransparancy.Name = "lblTransparancy";
			this.lblTransparancy.TabIndex = 5;
			this.lblTransparancy.Text = "Opacity";
			// 
			// chkAutostart
			// 
			this.chkAutostart.AccessibleDescription = "a checkbox which sets the autostart option";
			this.chkAutostart.AccessibleName = "start with windows";
			this.chkAutostart.Location = new System.Drawing.Point(16, 136);
			this.chkAutostart.Name = "chkAutostart";
			this.chkAutostart.Size = new System.Drawing.Size(184, 24);
			this.chkAutostart.TabIndex = 8;
			this.chkAutostart.Text = "Start with Windows";
			// 
			// txtRegex
			// 
			this.txtRegex.Location = new System.Drawing.Point(40, 48);
			this.txtRegex.Multiline = true;
			this.txtRegex.Name = "txtRegex";
			this.txtRegex.Size = new System.Drawing.Size(312, 72);
			this.txtRegex.TabIndex = 14;
			this.txtRegex.Text = "";
			// 
			// lblRegex
			// 
			this.lblRegex.Location = new System.Drawing.Point(56, 32);
			this.lblRegex.Name = "lblRegex";
			this.lblRegex.Size = new System.Drawing.Size(168, 23);
			this.lblRegex.TabIndex = 13;
			this.lblRegex.Text = "Regular Expression to check:";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.txtRegex);
			this.groupBox1.Controls.Add(this.lblRegex);
			this.groupBox1.Location = new System.Drawing.Point(16, 272);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(400, 136);
			this.groupBox1.TabIndex = 15;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "RegularExpression";
			// 
			// frmOptions
			// 
			this.AccessibleDescription = "the options window";
			this.AccessibleName = "options";
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(442, 640);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmOptions";
			this.Text = "TorrentFeed 2.0 Options";
			this.Load += new System.EventHandler(this.frmOptions_Load);
			this.panel1.ResumeLayout(false);
			this.grpOtherSites.ResumeLayout(false);
			this.grpInternet.ResumeLayout(false);
			this.grpSupranova.ResumeLayout(false);
			this.grpAdvanced.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.trkShowtime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trkTransparancy)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}



		/// <summary>
		/// Streams the file node by node instead of loading a tree. For each element it reads one
		/// more node and takes the value only if that node is text, so an empty element leaves the
		/// field as it was. Unknown element names are ignored, and a repeated element overwrites
		/// the earlier value.
		/// </summary>
		public void LoadOptions()
		{

			XmlTextReader reader = null;
			try
			{
				reader = new XmlTextReader(settingsFile);
				while (reader.Read())
				{
					// Read the next node.
					XmlNodeType nType = reader.NodeType;
					if (nType == XmlNodeType.Element)
					{
						// Read in this node's name.
						String name = reader.Name;
						switch (name)
						{
							case "sname":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.suprnova_name = reader.Value;
								break;
							// Convert.ToBoolean accepts True or False in any letter case, which
							// matches what bool.ToString writes back in ChangeSettings. Any other
							// text throws and lands in the catch below.
							case "sused":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.suprnova_used = Convert.ToBoolean(reader.Value);
								break;
							case "tname":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.tvt_name = reader.Value;
								break;
							case "tused":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.tvt_used = Convert.ToBoolean(reader.Value);
								break;
							case "dname":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.digger_name = reader.Value;
								break;
							case "dused":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.digger_used = Convert.ToBoolean(reader.Value);
								break;
							case "torrentsname":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.torrents_name = reader.Value;
								break;
							case "torrentsused":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.torrents_used = Convert.ToBoolean(reader.Value);
								break;
							case "movies":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.movies = Convert.ToBoolean(reader.Value);
								break;
							case "misc":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.misc = Convert.ToBoolean(reader.Value);
								break;
							case "music":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.music = Convert.ToBoolean(reader.Value);
								break;
							case "comics":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.comics = Convert.ToBoolean(reader.Value);
								break;
							case "apps":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.apps = Convert.ToBoolean(reader.Value);
								break;
							case "tv":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.tv = Convert.ToBoolean(reader.Value);
								break;
							case "anime":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.anime = Convert.ToBoolean(reader.Value);
								break;
							case "games":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.games = Convert.ToBoolean(reader.Value);
								break;
							case "transparancy":
								reader.Read();
								// The file holds a percent: 80 becomes 0.8.
								if (reader.NodeType == XmlNodeType.Text)
									this.transparancy = Convert.ToDouble(reader.Value)/100;
								break;
							case "show":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.show = Convert.ToInt32(reader.Value);
								break;
							// The element names differ from the fields here: start fills autoStart
							// and chkTorrent fills StartTorrent.
							case "start":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.autoStart = Convert.ToBoolean(reader.Value);
								break;
							case "chkTorrent":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.StartTorrent = Convert.ToBoolean(reader.Value);
								break;
							case "ie":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
									this.useIE = Convert.ToBoolean(reader.Value);
								break;
							case "server":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
								{
									// none is the marker ChangeSettings writes when the system
									// proxy is used, and it is turned back into an empty string
									// here. A stored value spelled none is read the same way.
									if (reader.Value == "none")
										this.server = "";
									else
										this.server = reader.Value;
								}
								break;
							case "port":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
								{
									// Any other text that is not a whole number throws and reaches
									// the catch.
									if (reader.Value == "0")
										this.port = 0;
									else
										this.port = Convert.ToInt32(reader.Value);
								}
								break;
							case "user":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
								{
									if (reader.Value == "none")
										this.user = "";
									else
										this.user = reader.Value;
								}
								break;
							case "pass":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
								{
									if (reader.Value == "none")
										this.pass = "";
									else
										this.pass = reader.Value;
								}
								break;
							case "regex":
								reader.Read();
								if (reader.NodeType == XmlNodeType.Text)
								{
									// none also marks an empty expression, because ChangeSettings
									// writes it whenever regex is empty.
									if (reader.Value == "none")
										this.regex = "";
									else
										this.regex = reader.Value;
								}
								break;
							default:
								break;
						}
					}
				}
			}
			catch(Exception ex)
			{
				// Any failure, such as a missing file, malformed XML or a value that does not
				// convert, shows this message and asks the application to exit. Fields read before
				// the failure keep their new values.
				System.Windows.Forms.MessageBox.Show(settingsFile + " could not be read" + "." +
					"\n\nThe following error occured: " + ex.Message);
				System.Windows.Forms.Application.Exit();
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
		}

		/// <summary>
		/// Loads the whole file as a tree, updates it from the fields and saves it over the same
		/// path. The file must already exist, and elements missing from it are not created.
		/// Exceptions are not caught here. Call it after btnSave_Click so the fields hold the
		/// edited values.
		/// </summary>
		public void WriteOptions()
		{
			//create xmldocument and a xmlreader for the config file
			XmlDocument xmlDoc = new XmlDocument();
			// The reader is closed before Save, so the file is no longer held open when it is
			// rewritten.
			XmlTextReader reader = new XmlTextReader(settingsFile);
			//load doc with reader
			xmlDoc.Load(reader);
			//close reader because we don't need him anymore
			reader.Close();
			//call recursion function with the root_element of the xml file
			ChangeSettings(xmlDoc.DocumentElement);
			//save changes
			xmlDoc.Save(settingsFile);
		}


		/// <summary>
		/// Handles the node and then all its descendants depth first, matching by name at any
		/// depth. Setting InnerText replaces an element's children with one text node. The walk
		/// then descends into that node, whose name #text matches no case.
		/// </summary>
		private void ChangeSettings(XmlNode node)
		{
			switch (node.Name)
			{
				// These three cases read the checkboxes directly. The rest read fields, which
				// match the controls only after btnSave_Click.
				case "tused":
			
					node.InnerText = this.chkTvt.Checked.ToString();
					break;
				case "torrentsused":
				
					node.InnerText = this.chkTorrents.Checked.ToString();
					break;
				case "dused":
				
					node.InnerText = this.chkDigger.Checked.ToString();
					break;
				case "movies":
				
					node.InnerText = this.movies.ToString();
					break;
				case "games":
			
					node.InnerText = this.games.ToString();
					break;
				case "tv":
				
					node.InnerText = this.tv.ToString();
					break;
				case "anime":
				
					node.InnerText = this.anime.ToString();
					break;
				case "music":
			
					node.InnerText = this.music.ToString();
					break;
				case "apps":
				
					node.InnerText = this.apps.ToString();
					break;
				case "misc":
				
					node.InnerText = this.misc.ToString();
					break;
				case "comics":
				
					node.InnerText = this.comics.ToString();
					break;
				case "start":
			
					node.InnerText = this.autoStart.ToString();
					break;
				case "chkTorrent":
				
					node.InnerText = this.StartTorrent.ToString();
					break;
				case "transparancy":
				
					// 0.75 is written as 75, the percent form that LoadOptions divides by 100.
					node.InnerText = (this.transparancy*100).ToString();
					break;
				case "show":
				
					node.InnerText = this.show.ToString();
					break;
				case "ie":
				
					node.InnerText = this.useIE.ToString();
					break;
				case "server":
					
					// With the system proxy chosen, the manual values are not kept: none and 0 are
					// written, and LoadOptions turns them back into an empty string and 0.
					if (this.useIE == true)
						node.InnerText = "none";
					else
						node.InnerText = this.server;
					break;
				case "port":
				
					if (this.useIE == true)
						node.InnerText = "0";
					else
						node.InnerText = this.port.ToString();
					break;
				case "user":
				
					if (this.useIE == true)
						node.InnerText = "none";
					else
						node.InnerText = this.user;
					break;
				case "pass":
				
					if (this.useIE == true)
						node.InnerText = "none";
					else
						node.InnerText = this.pass;
					break;
				// An empty expression is written as none, because LoadOptions takes a value only
				// from a text node and reads none as empty.
				case "regex":
					if (regex.Length > 0)
						node.InnerText = this.regex;
					else node.InnerText = "none";
					break;
				default:
					break;
			}
			// node is reused as the loop cursor. Each sibling is handled by the recursive call,
			// which also descends into it.
			node = node.FirstChild;
			while (node != null)
			{
				ChangeSettings(node);
				node = node.NextSibling;
			}
		}

		/// <summary>
		/// Greys out the manual proxy group while the system proxy is chosen. It also runs when
		/// frmOptions_Load changes chkIE.Checked, so the group starts in the matching state.
		/// </summary>
		private void chkIE_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkIE.Checked == true)
				grpInternet.Enabled = false;
			else
				grpInternet.Enabled = true;
		}

		//init form
		private void frmOptions_Load(object sender, System.EventArgs e)
		{
			// Nothing here checks ranges, so a show value outside 1..60 or a transparancy outside
			// 0..1 makes a TrackBar Value setter throw.
			this.chkAnime.Checked = this.anime;
			this.chkApps.Checked = this.apps;
			this.chkComics.Checked = this.comics;
			this.chkGames.Checked = this.games;
			this.chkMisc.Checked = this.misc;
			this.chkMovies.Checked = this.movies;
			this.chkMusic.Checked = this.music;
			this.chkTV.Checked = this.tv;
			this.chkTvt.Checked = this.tvt_used;
			this.chkDigger.Checked = this.digger_used;
			this.chkTorrents.Checked = this.torrents_used;
			this.chkIE.Checked = this.useIE;
			this.txtProxy.Text = this.server;
			this.txtProxyPass.Text = this.pass;
			this.txtProxyPort.Text = this.port.ToString();
			this.txtProxyUser.Text = this.user;
			this.txtRegex.Text = this.regex;
			this.trkShowtime.Value = this.show;
			// Convert.ToInt32 rounds to the nearest whole number, so a floating-point product such
			// as 28.999... still gives 29.
			this.trkTransparancy.Value = Convert.ToInt32(this.transparancy*100);
			this.chkAutostart.Checked = this.autoStart;
			this.chkStartTorrent.Checked = this.StartTorrent;
			// Scroll fires only for user moves, so the labels are set here from the values just
			// assigned.
			this.lblShowtime.Text = "Show torrents for " + this.trkShowtime.Value.ToString() + " seconds";
			this.lblTransparancy.Text = "Opacity: " + this.trkTransparancy.Value.ToString() + "%";

		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// All four manual proxy fields are required, the port as a number, unless the system proxy
			// is chosen. When it is chosen, the fields are still copied below as they stand.
			if (chkIE.Checked == false)
			{
				//no settings given
				int number;
				// TryParse also rejects an empty port box and a number beyond the int range.
				if (this.txtProxy.Text == "" || !int.TryParse(this.txtProxyPort.Text, out number) || this.txtProxyUser.Text == "" || this.txtProxyPass.Text == "")
				{
					MessageBox.Show("Please enter all proxy information!", "Not all settings filled", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;	
				}
			}

			//assigne values to variables
			this.useIE = this.chkIE.Checked;
			this.server = this.txtProxy.Text;
			// Text that is not a number, which only the system proxy lets through, gives port 0.
			int.TryParse(this.txtProxyPort.Text, out this.port);
			this.user = this.txtProxyUser.Text;
			this.pass = this.txtProxyPass.Text;
			this.anime = this.chkAnime.Checked;
			this.apps = this.chkApps.Checked;
			this.comics = this.chkComics.Checked;
			this.games = this.chkGames.Checked;
			this.misc = this.chkMisc.Checked;
			this.movies = this.chkMovies.Checked;
			this.music = this.chkMusic.Checked;
			this.tv = this.chkTV.Checked;
			this.tvt_used = this.chkTvt.Checked;
			this.digger_used = this.chkDigger.Checked;
			this.torrents_used = this.chkTorrents.Checked;
			this.show = this.trkShowtime.Value;
			// Back to a fraction: a trackbar value of 60 gives 0.6.
			this.transparancy = Convert.ToDouble(this.trkTransparancy.Value)/100;
			this.autoStart = this.chkAutostart.Checked;
			this.StartTorrent = this.chkStartTorrent.Checked;
			this.regex = this.txtRegex.Text;
			//set autostart registry value
			RegistryKey run = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
			// The entry named TorrentFeed2 in the current user's Run key points at updater.exe in
			// the application folder. Unticking keeps the entry but sets it to an empty string.
			// The key is opened writable because SetValue needs that.
			if (autoStart == true)
				run.SetValue("TorrentFeed2",Application.StartupPath + @"\updater.exe");
			else
				run.SetValue("TorrentFeed2","");
			run.Close();
			// The form is hidden, not closed, so the instance and its fields stay alive. The
			// settings reach the file only when WriteOptions is called.
			this.Hide();
		}


		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Hides the form without copying the controls into the fields, so the fields keep
			// their previous values.
			this.Hide();
		}

		private void trkShowtime_Scroll(object sender, System.EventArgs e)
		{
			// Example: with the value at 15, the label reads Show torrents for 15 seconds.
			this.lblShowtime.Text = "Show torrents for " + this.trkShowtime.Value.ToString() + " seconds";
		}

		private void trkTransparancy_Scroll(object sender, System.EventArgs e)
		{
			// The trackbar runs from 0 to 100, so the label shows 0% to 100%.
			this.lblTransparancy.Text = "Opacity: " + this.trkTransparancy.Value.ToString() + "%";
		}
	}
}
