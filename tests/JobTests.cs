/*
 * Drives the program end to end. Each test builds a main form, sets option fields or clicks tray
 * menu items by their text, and then reads private fields through reflection. A web request
 * arriving on the local server is answered with the file of that name from the feeds folder. The
 * shipped host is rewritten to this server's port, both in Sites.xml and in every served file, so
 * links inside the feeds lead back here too. WaitFor polls for work that finishes on timers or
 * background requests.
 */
namespace TorrentFeed2.Tests
{
	using System;
	using System.Data;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Net.Sockets;
	using System.Reflection;
	using System.Threading;
	using System.Windows.Forms;
	using Microsoft.Win32;
	using Xunit;

	/// <summary>
	/// The jobs of the tray program, through its forms as Main joins them. Each test runs in a folder of
	/// its own with the shipped Config.xml and Sites.xml, and stubs/feeds is served on a free loopback port.
	/// </summary>
	public class JobTests : IDisposable
	{
		/// <summary>
		/// Private fields and protected methods such as OnScroll and OnLinkClicked are instance
		/// members that are not public, so all three flags are needed.
		/// </summary>
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		/// <summary>
		/// xUnit builds one instance per test, so each test gets a new GUID and its own empty
		/// folder.
		/// </summary>
		private string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		/// <summary>
		/// Walks four levels up from the test output folder to the feeds directory in the source
		/// tree.
		/// </summary>
		private string feeds = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/feeds"));
		private HttpListener server = new HttpListener();
		private string address;

		public JobTests()
		{
			// No message loop runs here: continuations of the web requests must not wait for one.
			WindowsFormsSynchronizationContext.AutoInstall = false;
			SynchronizationContext.SetSynchronizationContext(null);
			// Binding to port 0 lets the system pick a free port; the listener is stopped at once
			// so HttpListener can take that port instead.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			this.address = "127.0.0.1:" + port;
			this.server.Prefixes.Add("http://" + this.address + "/");
			this.server.Start();
			this.server.BeginGetContext(this.Serve, null);
			string output = AppDomain.CurrentDomain.BaseDirectory;
			Directory.CreateDirectory(this.folder);
			File.Copy(Path.Combine(output, "Config.xml"), Path.Combine(this.folder, "Config.xml"));
			// Only Sites.xml is rewritten, so each feed URL points at this test's port; Config.xml
			// is copied unchanged.
			File.WriteAllText(Path.Combine(this.folder, "Sites.xml"), File.ReadAllText(Path.Combine(output, "Sites.xml")).Replace("127.0.0.1:8080", this.address));
			// The program opens its files by relative name, so they now resolve inside this test's
			// folder.
			Environment.CurrentDirectory = this.folder;
		}

		public void Dispose()
		{
			this.server.Close();
			Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
		}

		private void Serve(IAsyncResult result)
		{
			HttpListenerContext context;
			try
			{
				// EndGetContext throws once Dispose has closed the server; returning then ends the
				// accept loop instead of raising on a pool thread.
				context = this.server.EndGetContext(result);
			}
			catch(Exception)
			{
				return;
			}
			// The next accept is queued before this request is answered, so several downloads can
			// be served at the same time.
			this.server.BeginGetContext(this.Serve, null);
			// The path without its leading slash names a file in the feeds folder; for example,
			// /movies.xml reads movies.xml.
			byte[] body = this.Feed(context.Request.Url.AbsolutePath.TrimStart('/'));
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		private static T Field<T>(object owner, string name)
		{
			// GetField gives null for an unknown name, so a misspelt field fails here with a
			// NullReferenceException rather than an assertion.
			return (T)owner.GetType().GetField(name, Members).GetValue(owner);
		}

		private static frmOptions Options(frmMain main)
		{
			return Field<frmOptions>(main, "AppOptions");
		}

		private static clSites Sites(frmMain main)
		{
			return Field<clSites>(main, "Sites");
		}

		private static void Click(frmMain main, string text)
		{
			// Single throws unless exactly one tray item has this text, ampersand included, so a
			// renamed item fails the test at this point.
			Field<NotifyIcon>(main, "notifyIcon1").ContextMenu.MenuItems.Cast<MenuItem>().Single(item => item.Text == text).PerformClick();
		}

		private static void WaitFor(Func<bool> done)
		{
			// Polls up to 200 times at 100 ms each, about 20 seconds in all, then checks once more
			// so that a timeout fails the assertion.
			for (int i = 0; i < 200 && !done(); i++)
			{
				Thread.Sleep(100);
			}
			Assert.True(done());
		}

		/// <summary>
		/// Main runs the form, which loads the sites on Load.
		/// </summary>
		private static frmMain Start()
		{
			// Show raises Load even with no message loop running, and the first test relies on
			// this to find settings and sites already loaded.
			frmMain main = new frmMain();
			main.Show();
			return main;
		}

		/// <summary>
		/// A regular expression that matches no name: the torrents are stored, and no popup shows.
		/// </summary>
		private static void GetTorrentsQuietly(frmMain main)
		{
			Options(main).regex = "^$";
			// The tests read the stored table right after this click, without waiting, so fetching
			// and storing happen inside the click.
			Click(main, "&Get newest torrents now");
		}

		/// <summary>
		/// A file of stubs/feeds as served, its links pointing at this server.
		/// </summary>
		private byte[] Feed(string name)
		{
			// A served torrent goes through this same rewrite and UTF-8 encoding, so the tests
			// compare downloads against this output rather than the raw file.
			return System.Text.Encoding.UTF8.GetBytes(File.ReadAllText(Path.Combine(this.feeds, name)).Replace("127.0.0.1:8080", this.address));
		}

		[Fact]
		public void StartLoadsTheSettingsAndSitesAndShowsTheTrayMenu()
		{
			frmMain main = Start();
			NotifyIcon tray = Field<NotifyIcon>(main, "notifyIcon1");
			Assert.True(tray.Visible);
			Assert.Equal(7, tray.ContextMenu.MenuItems.Count);
			// These are the shipped Config.xml values; each test copies that file fresh, so no
			// earlier test can change them.
			Assert.Equal(10, Options(main).show);
			Assert.True(Options(main).useIE);
			Assert.Equal(new DateTime(2026, 1, 1), Sites(main).PlastUpdate);
			// No database file yet: no table, and the database stays out of reach.
			Assert.Equal(0, main.dsTorrents.Tables.Count);
			Assert.False(tray.ContextMenu.MenuItems[1].Enabled);
		}

		[Fact]
		public void GetNewestTorrentsShowsEachNewOneAndStoresIt()
		{
			frmMain main = Start();
			// Setting the option fields directly picks the sections to fetch without opening the
			// settings window.
			Options(main).anime = true;
			Options(main).movies = true;
			Options(main).tv = true;
			Options(main).show = 1;
			Click(main, "&Get newest torrents now");
			DataTable stored = main.dsTorrents.Tables["myDGTorrents"];
			Assert.Equal(new string[] { "Date", "Time", "Name", "Size", "Torrent Type", "Quality", "Torrent URL", "Info" }, stored.Columns.Cast<DataColumn>().Select(column => column.ColumnName));
			// Stored rows keep the feeds' order, anime then movies then tv, while the popups
			// further down go newest first.
			Assert.Equal(new string[] { "Mecha Pilots 01", "Mecha Pilots 02", "Night Train", "Harbour Lights", "Open Field", "Quiet Street S01E02", "Quiet Street S01E01" }, stored.Rows.Cast<DataRow>().Select(row => row["Name"]));
			// Row 2 is the first movie; its Size is the text after "Size: " in that item's
			// description line, which the Load test shows as "Size: 700 MB".
			Assert.Equal("700 MB", stored.Rows[2]["Size"]);
			Assert.EndsWith("/movies1.torrent", (string)stored.Rows[2]["Torrent URL"]);
			Assert.True(Field<MenuItem>(main, "menuItem6").Enabled);
			// The popups show the newest first, whatever the feeds' order, and the last update is the newest.
			WaitFor(() => Field<int>(main, "current") == 7);
			frmShow popup = Field<frmShow>(main, "currentTorrent");
			Assert.Equal("Torrent 7 of 7 torrents", popup.Text);
			Assert.Equal("Name: Mecha Pilots 01", popup.lblName.Text);
			Assert.Equal("Size: 175 MB", popup.lblSize.Text);
			Assert.Equal(1, popup.displaylength);
			Assert.Equal(Convert.ToDateTime("Tue, 04 Aug 2026 21:00:00 GMT"), Sites(main).PlastUpdate);
			// One popup at a time, and each closes when its time is up.
			WaitFor(() => !Application.OpenForms.OfType<frmShow>().Any(form => form.Text.EndsWith(" of 7 torrents")));
		}

		[Fact]
		public void GetNewestTorrentsWithNothingNewShowsOnePopup()
		{
			frmMain main = Start();
			Options(main).movies = true;
			Options(main).show = 1;
			GetTorrentsQuietly(main);
			WaitFor(() => Field<int>(main, "current") == 1);
			// A last update later than every item's date leaves nothing new for the second click.
			Sites(main).PlastUpdate = new DateTime(2026, 9, 1);
			Click(main, "&Get newest torrents now");
			// The second run adds nothing, so the table keeps the three movies from the first run.
			Assert.Equal(3, main.dsTorrents.Tables["myDGTorrents"].Rows.Count);
			// The test expects the "nothing new" popup to move the last update forward as well,
			// and it waits on that.
			WaitFor(() => Sites(main).PlastUpdate > new DateTime(2026, 9, 1));
			Assert.Equal("No new torrents since last update!", Field<frmShow>(main, "currentTorrent").Text);
			// The timer of the run before shows nothing more.
			DateTime shown = Sites(main).PlastUpdate;
			// Three seconds is well past the one-second show time, so any timer left over from the
			// first run would have fired by now.
			Thread.Sleep(3000);
			Assert.Equal(shown, Sites(main).PlastUpdate);
		}

		[Fact]
		public void AutoDownloadFetchesEachMatchingTorrentBesideTheProgram()
		{
			// Auto-downloads land in Application.StartupPath, not in the test folder, so files
			// left from earlier runs are deleted first.
			string[] files = new string[] { "download1.torrent", "download2.torrent", "download3.torrent" }.Select(name => Path.Combine(Application.StartupPath, name)).ToArray();
			Array.ForEach(files, File.Delete);
			frmMain main = Start();
			Options(main).movies = true;
			Options(main).show = 1;
			// The test expects this pattern to match Harbour Lights despite its capital H, and
			// nothing else; that is the second movie, so only the second file appears.
			Options(main).regex = "harbour";
			Click(main, "&Get newest torrents now");
			byte[] expected = this.Feed("movies2.torrent");
			// The length check waits for the write to finish, not just for the file to be created.
			WaitFor(() => Field<int>(main, "current") == 3 && File.Exists(files[1]) && new FileInfo(files[1]).Length == expected.Length);
			Assert.Equal(expected, File.ReadAllBytes(files[1]));
			Assert.False(File.Exists(files[0]) || File.Exists(files[2]));
		}

		[Fact]
		public void PopupLinkDownloadsItsTorrent()
		{
			string file = Path.Combine(Application.StartupPath, "download1.torrent");
			File.Delete(file);
			frmMain main = Start();
			Options(main).anime = true;
			// A five-second show time keeps the first popup open long enough for its link to be
			// clicked.
			Options(main).show = 5;
			Click(main, "&Get newest torrents now");
			WaitFor(() => Field<int>(main, "current") == 1);
			LinkLabel name = Field<frmShow>(main, "currentTorrent").lblName;
			// After the download the shell is handed the file, which Mono refuses for a document.
			Record.Exception(() => typeof(LinkLabel).GetMethod("OnLinkClicked", Members).Invoke(name, new object[] { new LinkLabelLinkClickedEventArgs(name.Links[0]) }));
			// The first popup is the newest anime item, and its link fetches anime2.torrent.
			Assert.Equal(this.Feed("anime2.torrent"), File.ReadAllBytes(file));
		}

		[Fact]
		public void ShowTorrentDatabaseListsTheStoredTorrents()
		{
			frmMain main = Start();
			Options(main).movies = true;
			GetTorrentsQuietly(main);
			Click(main, "S&how torrent database...");
			frmDBShow window = Field<frmDBShow>(main, "DBWindow");
			Assert.True(window.Visible);
			// The grid is bound to the main form's own DataSet, and DataMember picks the table.
			Assert.Same(main.dsTorrents, window.dataGrid1.DataSource);
			Assert.Equal("myDGTorrents", window.dataGrid1.DataMember);
			window.Close();
		}

		[Fact]
		public void WhatExitWritesComesBackOnTheNextStart()
		{
			frmMain main = Start();
			Options(main).tv = true;
			Options(main).show = 1;
			GetTorrentsQuietly(main);
			WaitFor(() => Field<int>(main, "current") == 2);
			// Exit, once answered Yes:
			Options(main).WriteOptions();
			Sites(main).WriteSites();
			// Torrents.xml is written with its schema, so the next start reads back the same
			// column names.
			Assert.True(Field<frmDBShow>(main, "DBWindow").SaveDatabase(main.dsTorrents));

			// A second frmMain in the same folder stands in for the program's next start.
			frmMain next = Start();
			Assert.True(Options(next).tv);
			Assert.Equal(Sites(main).PlastUpdate, Sites(next).PlastUpdate);
			Assert.True(Field<MenuItem>(next, "menuItem6").Enabled);
			DataTable stored = next.dsTorrents.Tables["myDGTorrents"];
			Assert.Equal(new object[] { "Quiet Street S01E02", "Quiet Street S01E01" }, stored.Rows.Cast<DataRow>().Select(row => row["Name"]));
			Assert.Equal("Torrent URL", stored.Columns[6].ColumnName);
			// The same torrents again: no name is stored twice.
			Sites(next).PlastUpdate = new DateTime(2026, 1, 1);
			GetTorrentsQuietly(next);
			Assert.Equal(2, next.dsTorrents.Tables["myDGTorrents"].Rows.Count);
		}

		[Fact]
		public void SettingsSaveKeepsTheValuesAndExitWritesThem()
		{
			// As stubs/start readies Mono's registry.
			Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run").Close();
			frmMain main = Start();
			Click(main, "&Settings...");
			frmOptions options = Options(main);
			Assert.Equal("0", Field<TextBox>(options, "txtProxyPort").Text);
			// With the system proxy, the port box needs no number.
			Field<TextBox>(options, "txtProxyPort").Text = "";
			Field<Button>(options, "btnSave").PerformClick();
			Assert.False(options.Visible);
			Click(main, "&Settings...");
			Field<CheckBox>(options, "chkIE").Checked = false;
			Field<TextBox>(options, "txtProxy").Text = "proxy.example";
			Field<TextBox>(options, "txtProxyPort").Text = "3128";
			Field<TextBox>(options, "txtProxyUser").Text = "user";
			Field<TextBox>(options, "txtProxyPass").Text = "pass";
			Field<CheckBox>(options, "chkMovies").Checked = true;
			Field<CheckBox>(options, "chkAutostart").Checked = true;
			Field<Button>(options, "btnSave").PerformClick();
			Assert.False(options.Visible);
			// Save parses the port text into an int.
			Assert.Equal(3128, options.port);
			// The test expects the autostart value to join the program folder and updater.exe with
			// a backslash, whatever separator the platform uses.
			Assert.Equal(Application.StartupPath + @"\updater.exe", Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run").GetValue("TorrentFeed2"));

			options.WriteOptions();
			// A fresh frmOptions that reads Config.xml shows that WriteOptions wrote the file, not
			// just kept the fields.
			frmOptions written = new frmOptions();
			written.LoadOptions();
			Assert.False(written.useIE);
			Assert.Equal("proxy.example", written.server);
			Assert.Equal(3128, written.port);
			Assert.True(written.movies);
			Assert.True(written.autoStart);
		}

		[Fact]
		public void SettingsFollowTheControlsAndCancelDropsChanges()
		{
			frmMain main = Start();
			Click(main, "&Settings...");
			frmOptions options = Options(main);
			GroupBox proxy = Field<GroupBox>(options, "grpInternet");
			Assert.False(proxy.Enabled);
			Field<CheckBox>(options, "chkIE").Checked = false;
			Assert.True(proxy.Enabled);
			TrackBar showtime = Field<TrackBar>(options, "trkShowtime");
			showtime.Value = 25;
			// Setting Value does not raise Scroll, so OnScroll is invoked by reflection to run the
			// handler that updates the label.
			typeof(TrackBar).GetMethod("OnScroll", Members).Invoke(showtime, new object[] { EventArgs.Empty });
			Assert.Equal("Show torrents for 25 seconds", Field<Label>(options, "lblShowtime").Text);
			TrackBar opacity = Field<TrackBar>(options, "trkTransparancy");
			opacity.Value = 40;
			typeof(TrackBar).GetMethod("OnScroll", Members).Invoke(opacity, new object[] { EventArgs.Empty });
			Assert.Equal("Opacity: 40%", Field<Label>(options, "lblTransparancy").Text);
			Field<Button>(options, "btnCancel").PerformClick();
			Assert.False(options.Visible);
			// Cancel leaves show and useIE at their shipped values, although the controls were
			// changed.
			Assert.Equal(10, options.show);
			Assert.True(options.useIE);
		}

		[Fact]
		public void AboutOpensAndCloses()
		{
			Click(Start(), "&About...");
			// No field holds the about box, so it is found among the open forms.
			frmAbout about = Application.OpenForms.OfType<frmAbout>().Single();
			Assert.True(about.Visible);
			Field<Button>(about, "btnOK").PerformClick();
			Assert.True(about.IsDisposed);
		}

		[Fact]
		public void UpdateCheckSwapsInTheNewUpdaterAndStartsTheUpdater()
		{
			string program = Application.StartupPath;
			// updated.txt and Updaterupdated.exe make up the pending swap; updater.exe is a shell
			// script that writes updater.ran into the current directory when it runs.
			File.WriteAllText(Path.Combine(program, "updated.txt"), "");
			File.WriteAllText(Path.Combine(program, "Updaterupdated.exe"), "new updater");
			File.WriteAllText(Path.Combine(program, "updater.exe"), "#!/bin/sh\necho ran > updater.ran\n");
			// The script must be executable for the process start to run it.
			Process.Start("chmod", "+x " + Path.Combine(program, "updater.exe")).WaitForExit();
			try
			{
				Click(Start(), "&Check for online update");
				WaitFor(() => File.Exists(Path.Combine(this.folder, "updater.ran")));
				// Updater.exe differs from updater.exe only in case, so on a case-sensitive file
				// system both exist, and the swapped-in file is read by its capital name.
				Assert.Equal("new updater", File.ReadAllText(Path.Combine(program, "Updater.exe")));
				Assert.False(File.Exists(Path.Combine(program, "updated.txt")) || File.Exists(Path.Combine(program, "Updaterupdated.exe")));
			}
			finally
			{
				File.Delete(Path.Combine(program, "updater.exe"));
				File.Delete(Path.Combine(program, "Updater.exe"));
			}
		}

		[Fact]
		public void LoadAddsARowForEachItemWithColumnsForTheLongest()
		{
			clTorrents torrents = new clTorrents();
			// What GetURL hands on after an error.
			torrents.Load("false");
			Assert.Equal(0, torrents.description.Rows.Count);
			torrents.Load("<rss><channel><item><pubDate>Sat, 01 Aug 2026 10:00:00 GMT</pubDate><title>t</title><link>l</link><description>Type: Anime</description></item></channel></rss>");
			Assert.Equal(4, torrents.description.Columns.Count);
			// Newlines are removed so that description lines split only at br tags and carry no
			// line breaks.
			torrents.Load(File.ReadAllText(Path.Combine(this.feeds, "movies.xml")).Replace("\n", ""));
			// One row comes from the inline feed and three from movies.xml; the "false" load added
			// none.
			Assert.Equal(4, torrents.description.Rows.Count);
			// Auto-named columns start at Column1 on index 1, so index 9 exists only if some item
			// has at least seven description lines.
			Assert.Equal("Column9", torrents.description.Columns[9].ColumnName);
			DataRow row = torrents.description.Rows[1];
			// Load stores the date reformatted, so both sides are parsed before they are compared.
			Assert.Equal(Convert.ToDateTime("Sun, 02 Aug 2026 09:15:00 GMT"), Convert.ToDateTime(row[0]));
			Assert.Equal(new object[] { "Night Train", "Type: Movie", "Name: Night Train", "Size: 700 MB", "Quality: DVD-Rip" }, row.ItemArray.Skip(2).Take(5));
			// Row 0 is the one-line item, so its cells in the columns added for longer items hold
			// DBNull.
			Assert.Equal(DBNull.Value, torrents.description.Rows[0][4]);
		}
	}
}
