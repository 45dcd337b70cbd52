/*
 * A tray application that polls torrent listing pages and reports new entries. The form starts
 * minimized, loads options and the saved torrent dataset, then starts an hourly Windows Forms
 * timer. Each run, started by that timer, the tray menu or startup, goes through GetTorrents:
 * GetURL fetches every enabled feed into a clTorrents table, rows dated after Sites.PlastUpdate
 * are copied and merged into the dataset's "myDGTorrents" table, and ShowTorrents starts a
 * thread-pool timer whose DisplayRow callbacks step through the new rows in popups. myView,
 * current and max are shared between GetTorrents, ShowTorrents and DisplayRow. Exit writes
 * options, sites and the dataset back.
 */
namespace TorrentFeed2
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Net;
	using System.IO;
	using System.Data;
	using System.Text.RegularExpressions;
	using System.Threading;
	using System.Diagnostics;
	using System.Runtime.CompilerServices;
	

	public class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Thread-pool timer that pages through new rows; each ShowTorrents call disposes it and
		/// makes a new one.
		/// </summary>
		private System.Threading.Timer stateTimer;
		/// <summary>
		/// Gets the row count of the dataset's first table during a run.
		/// </summary>
		private int TorrentsInDB;
		private TimerCallback timerDelegate;
		private frmShow currentTorrent;
		private System.ComponentModel.IContainer components;
		private clSites Sites;
		private System.Windows.Forms.Timer tmUpdate;
		private frmOptions AppOptions;
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		/// <summary>
		/// Holds the text of the last fetch; the default switch case leaves it as it is, so GetURL
		/// then returns the previous page, or null before any fetch.
		/// </summary>
		private String returnvalue;
		/// <summary>
		/// Shown in place of notifyIcon1 while a run is downloading.
		/// </summary>
		private System.Windows.Forms.NotifyIcon notifyIcon2;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem cmiUpdate;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		public DateTime time;
		/// <summary>
		/// Rows of the current run dated after Sites.PlastUpdate, with a Date column in front.
		/// </summary>
		private DataTable newTorrents;
		private DataView myView;
		/// <summary>
		/// Index into myView of the next row DisplayRow shows; -1 selects the "no new torrents"
		/// popup.
		/// </summary>
		private int current;
		private int max;
		private System.Windows.Forms.MenuItem menuItem6;
		/// <summary>
		/// Dataset loaded at startup and saved on exit; it holds the raw feed table and the
		/// "myDGTorrents" display table.
		/// </summary>
		public DataSet dsTorrents;
		private frmDBShow DBWindow;
		//Constructor
		public frmMain()
		{
			InitializeComponent();	
			// Must follow InitializeComponent, because it enables menuItem6 and starts tmUpdate,
			// which are created there.
			StartUpAction();
		}
		
		/// <summary>
		/// Set by GetURL when a fetch fails, so the GetTorrents run in progress drops its results;
		/// GetTorrents clears it again.
		/// </summary>
		public bool CancelShowTorrents = false;
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Vom Windows Form Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.tmUpdate = new System.Windows.Forms.Timer(this.components);
			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.cmiUpdate = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.notifyIcon2 = new System.Windows.Forms.NotifyIcon(this.components);
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			// 
			// tmUpdate
			// 
			this.tmUpdate.Interval = 3600000;
			this.tmUpdate.Tick += new System.EventHandler(this.tmUpdate_Tick);
			// 
			// notifyIcon1
			// 
			this.notifyIcon1.ContextMenu = this.contextMenu1;
			this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
			this.notifyIcon1.Text = "TorrentFeed 2.0";
			this.notifyIcon1.Visible = true;
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItem1,
																						 this.menuItem6,
																						 this.menuItem2,
																						 this.menuItem3,
																						 this.cmiUpdate,
																						 this.menuItem4,
																						 this.menuItem5});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.Text = "&Get newest torrents now";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Enabled = false;
			this.menuItem6.Index = 1;
			this.menuItem6.Text = "S&how torrent database...";
			this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 2;
			this.menuItem2.Text = "&Settings...";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 3;
			this.menuItem3.Text = "-";
			// 
			// cmiUpdate
			// 
			this.cmiUpdate.Index = 4;
			this.cmiUpdate.Text = "&Check for online update";
			this.cmiUpdate.Click += new System.EventHandler(this.cmiUpdate_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 5;
			this.menuItem4.Text = "&About...";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 6;
			this.menuItem5.Text = "E&xit TorrentFeed 2.0";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// notifyIcon2
			// 
			this.notifyIcon2.ContextMenu = this.contextMenu1;
			this.notifyIcon2.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon2.Icon")));
			this.notifyIcon2.Text = "TorrentFeed 2.0 - Downloading new torrents";
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(314, 318);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmMain";
			this.ShowInTaskbar = false;
			this.Text = "TorrentFeed 2.0";
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.Load += new System.EventHandler(this.frmMain_Load);

		}
		#endregion

		/// <summary>
		/// Der Haupteinstiegspunkt für die Anwendung.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// The form runs minimized and out of the taskbar; the tray icon and its menu are the
			// interface.
			Application.Run(new frmMain());
		}
		
		/// <summary>
		/// Only type 1 fetches anything. Once CancelShowTorrents is set, later calls in the same
		/// run return "false" at once, so a run with several failing feeds shows one error and
		/// queues one restart.
		/// </summary>
		string GetURL(string url,int type)
		{
			try
			{
				if(this.CancelShowTorrents)
				{
					return "false";
				}
				switch(type)
				{
						//Normales verfahren 
					case 1:
					{
						HttpWebRequest request=(HttpWebRequest)WebRequest.Create(url);
						if(AppOptions.useIE==true)
						{
							// Uses the system default proxy settings.
							request.Proxy = WebProxy.GetDefaultProxy();
						}
						else
						{
							// Uses the proxy host, port and credentials entered in the options.
							WebProxy proxy=new WebProxy(AppOptions.server,AppOptions.port);
							proxy.Credentials=new NetworkCredential(AppOptions.user,AppOptions.pass);
							request.Proxy=proxy;
						}
						request.Method="GET";	
						// Gives the request an empty header collection before the user agent and
						// referer are set.
						WebHeaderCollection header=new WebHeaderCollection();
						request.Headers=header;
						request.UserAgent="Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; MyIE2; .NET CLR 1.1.4322)";
						request.Referer="";
						StreamReader strm=new StreamReader(request.GetResponse().GetResponseStream());
						// Only "\n" is removed, so the page comes back as one line; any "\r"
						// stays.
						returnvalue=strm.ReadToEnd().Replace("\n","");
						strm.Close();
						break;
					}	
					default:
					{
						break;
					}
				}
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message,"Proxy error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				// Modal, so the user can correct the proxy settings before the restart is queued.
				AppOptions.ShowDialog();
				//The run under way stops, and a new one starts once it is over.
				this.CancelShowTorrents=true;
				// BeginInvoke only posts the call; it runs from the message loop after this run
				// has returned and cleared the flag.
				this.BeginInvoke(new MethodInvoker(this.GetTorrents));
				// This text is what Torrents.Load receives for the failed feed.
				returnvalue="false";
			}
			return returnvalue;

		}
				
		
		private void GetTorrents()
		{
			try
			{
				// Swaps to the downloading icon and stops the hourly timer; both are restored at
				// the end of the run or in the catch.
				notifyIcon1.Visible=false;
				notifyIcon2.Visible=true;
				this.tmUpdate.Stop();
				// Each Load adds the rows of one fetched page to Torrents.description.
				clTorrents Torrents=new clTorrents();
				// Enabled categories and sites are fetched one by one in this fixed order.
				if(AppOptions.anime==true)
				{
					Torrents.Load(this.GetURL(Sites.PanimeUrl,1));
				}
				if(AppOptions.apps==true)
				{
					Torrents.Load(this.GetURL(Sites.PappsUrl,1));
				}
				if(AppOptions.comics==true)
				{
					Torrents.Load(this.GetURL(Sites.PcomicsUrl,1));
				}
				if(AppOptions.games==true)
				{
					Torrents.Load(this.GetURL(Sites.PgamesUrl,1));
				}
				if(AppOptions.misc==true)
				{
					Torrents.Load(this.GetURL(Sites.PmiscUrl,1));
				}
				if(AppOptions.movies==true)
				{
					Torrents.Load(this.GetURL(Sites.PmoviesUrl,1));
				}
				if(AppOptions.music==true)
				{
					Torrents.Load(this.GetURL(Sites.PmusicUrl,1));
				}
				if(AppOptions.tv==true)
				{
					Torrents.Load(this.GetURL(Sites.PtvUrl,1));
				}
				if(AppOptions.tvt_used==true)
				{
					Torrents.Load(this.GetURL(Sites.PtvtUrl,1));
				}
				if(AppOptions.digger_used==true)
				{
					Torrents.Load(this.GetURL(Sites.PdiggerUrl,1));
				}
				if(AppOptions.torrents_used==true)
				{
					Torrents.Load(this.GetURL(Sites.PtorrentsUrl,1));
				}
				//A failed fetch gave up this run: the new one shows the torrents
				if(this.CancelShowTorrents)
				{
					this.CancelShowTorrents=false;
					return;
				}
				// The copy loop below walks the table's own rows, not this view, so display order
				// comes from the view set over newTorrents afterwards.
				this.myView=Torrents.description.DefaultView;
				this.myView.Sort="Date DESC";
				newTorrents=new DataTable("newTorrents");
				int torrentsColsCount=Torrents.description.Columns.Count;
				// Taken before Date is added, so it is 0 and the loop adds one column per source
				// column. With 9 source columns the new table has 10, and source column i goes to
				// index i, so the source's first value lands in Date.
				int colsCount=newTorrents.Columns.Count;
				newTorrents.Columns.Add("Date");
				if(colsCount<torrentsColsCount)
				{
					for( int j=0; j<=((torrentsColsCount-colsCount)-1);j++)
					{
						newTorrents.Columns.Add();
					}
				}
				foreach (DataRow rw in this.myView.Table.Rows)  
				{
					// The first column is read as a date; only rows strictly newer than the last
					// update are kept.
					DateTime inputDate=Convert.ToDateTime(rw[0]);
					if(inputDate.CompareTo(Sites.PlastUpdate)>0)
					{
						try
						{
							DataRow row=newTorrents.NewRow();
							for(int i=0;i<rw.ItemArray.Length;i++)
							{
								// Null cells are skipped, so they keep the new row's default,
								// which the trim loop turns into an empty string.
								if(rw[i]!=System.DBNull.Value)
								{
									row[i] = rw[i];
								}
							}
							for(int i=0;i<rw.ItemArray.Length;i++)
							{
								row[i] = row[i].ToString().Trim();
							}
							newTorrents.Rows.Add(row); 
						}
						catch(Exception err)
						{
							// A row that fails is reported and left out; the rest of the run goes
							// on.
							MessageBox.Show(err.ToString());
						}
					}
				}
				// The columns here are untyped strings, so the Date sort compares text. DisplayRow
				// reads rows by view position, so its order follows this sort.
				this.myView=newTorrents.DefaultView;
				this.myView.Sort="Date DESC";
				this.tmUpdate.Start();
				notifyIcon2.Visible=false;
				notifyIcon1.Visible=true;
				// The dataset is only changed when this run found new rows; the popups run either
				// way.
				if(this.myView.Table.Rows.Count>0)
				{
					//Save new Torrents to database 
					if(dsTorrents.Tables.Count<1)
					{
						// With an empty dataset, the fetched table itself becomes Tables[0].
						dsTorrents.Tables.Add(Torrents.description);
					}
					if(dsTorrents.Tables.Contains("myDGTorrents")==false)
					{
						// The display table is built once, with eight string columns in this
						// order.
						dsTorrents.Tables.Add("myDGTorrents");
						DataColumn myDataColumn;
						myDataColumn = new DataColumn();
						myDataColumn.DataType = System.Type.GetType("System.String");
						myDataColumn.ColumnName="Date";
						myDataColumn.Caption="Date";
						dsTorrents.Tables["myDGTorrents"].Columns.Add(myDataColumn);
						
						myDataColumn = new DataColumn();
						myDataColumn.DataType = System.Type.GetType("System.String");
						myDataColumn.ColumnName="Time";
						myDataColumn.Caption="Time";
						dsTorrents.Tables["myDGTorrents"].Columns.Add(myDataColumn);
						
						myDataColumn = new DataColumn();
						myDataColumn.DataType = System.Type.GetType("System.String");
						myDataColumn.ColumnName="Name";
						myDataColumn.Caption="Name";
						dsTorrents.Tables["myDGTorrents"].Columns.Add(myDataColumn);
						
						myDataColumn = new DataColumn();
						myDataColumn.DataType = System.Type.GetType("System.String");
						myDataColumn.ColumnName="Size";
						myDataColumn.Caption="Size";
						dsTorrents.Tables["myDGTorrents"].Columns.Add(myDataColumn);
						
						myDataColumn = new DataColumn();
						myDataColumn.DataType = System.Type.GetType("System.String");
						myDataColumn.ColumnName="Torrent Type";
						myDataColumn.Caption="Torrent Type";
						dsTorrents.Tables["myDGTorrents"].Columns.Add(myDataColumn);
						
						myDataColumn = new DataColumn();
						myDataColumn.DataType = System.Type.GetType("System.String");
						myDataColumn.ColumnName="Quality";
						myDataColumn.Caption="Quality";
						dsTorrents.Tables["myDGTorrents"].Columns.Add(myDataColumn);
						
						myDataColumn = new DataColumn();
						myDataColumn.DataType = System.Type.GetType("System.String");
						myDataColumn.ColumnName="Torrent URL";
						myDataColumn.Caption="Torrent URL";
						dsTorrents.Tables["myDGTorrents"].Columns.Add(myDataColumn);
						
						myDataColumn = new DataColumn();
						myDataColumn.DataType = System.Type.GetType("System.String");
						myDataColumn.ColumnName="Info";
						myDataColumn.Caption="Info";
						dsTorrents.Tables["myDGTorrents"].Columns.Add(myDataColumn);
					}
					// If the third column still has the name "Column2", three columns are dropped
					// and the rest get readable names; after that the check no longer matches.
					if(dsTorrents.Tables[0].Columns[2].ColumnName=="Column2")
					{
						dsTorrents.Tables[0].Columns.Remove("Column2");
						dsTorrents.Tables[0].Columns.Remove("Column9");
						dsTorrents.Tables[0].Columns.Remove("Column7");
						dsTorrents.Tables[0].Columns["Column1"].ColumnName="Torrent URL";
						dsTorrents.Tables[0].Columns["Column3"].ColumnName="Torrent Type";
						dsTorrents.Tables[0].Columns["Column4"].ColumnName="Name";
						dsTorrents.Tables[0].Columns["Column5"].ColumnName="Size";
						dsTorrents.Tables[0].Columns["Column6"].ColumnName="Quality";
						dsTorrents.Tables[0].Columns["Column8"].ColumnName="Info";
					}
					TorrentsInDB=dsTorrents.Tables[0].Rows.Count;
					// Keying on Name lets Rows.Contains below skip torrents that are already
					// stored.
					dsTorrents.Tables["myDGTorrents"].PrimaryKey=(new DataColumn[] {(dsTorrents.Tables["myDGTorrents"].Columns["Name"])});
					DataRow myRow;
					foreach (DataRow rw in this.myView.Table.Rows)  
					{
						myRow=dsTorrents.Tables["myDGTorrents"].NewRow();
							myRow["Torrent URL"]=rw[1].ToString();
							// The date is the text before the first colon, minus its last three
							// characters. For "12/03/2005 14:30:00" that gives "12/03/2005 14",
							// then "12/03/2005", which needs a space and a two-digit hour before
							// the colon.
							string[] header=rw[0].ToString().Split(":".ToCharArray(),2);
							myRow["Date"]=header[0].Remove(header[0].Length-3,3);
							// Time is the last space-separated token, "14:30:00" in the same
							// example.
							header=rw[0].ToString().Split(" ".ToCharArray(),20);
							myRow["Time"]=header[header.Length-1];
							myRow["Size"]=rw[5].ToString();
							myRow["Torrent Type"]=rw[3].ToString();
							myRow["Quality"]=rw[6].ToString();
							myRow["Info"]=rw[8].ToString();
							string[] name;
					
							try
							{	
								// Keeps the text after the first colon, so "Title: Foo" gives
								// "Foo". Without a colon, name[1] throws and the catch stores the
								// raw value.
								name=rw[4].ToString().Split(":".ToCharArray(),2);
								myRow["Name"]=name[1].Trim();
							}
							catch(Exception)
							{
								myRow["Name"]=rw[4];
							}
								if(!dsTorrents.Tables["myDGTorrents"].Rows.Contains(myRow["Name"]))
								{
									dsTorrents.Tables["myDGTorrents"].Rows.Add(myRow);
								}
					}
					// Tables[1] is the display table when it was added after the raw one.
					foreach (DataRow db in dsTorrents.Tables[1].Rows)
					{
						try
						{
							for( int i=0;i<db.ItemArray.Length;i++)
							{
								// Only columns 3 and 4 with a colon before their last character
								// are cut to the text after the first colon, so "Size: 700 MB"
								// becomes "700 MB". The empty check comes first because an empty
								// value would make the search length -1.
								if(db[i].ToString()!="" && i>2 && i<5 && db[i].ToString().IndexOf(":",0,db[i].ToString().Length-1)>-1)
								{	
									string[] subsplit=db[i].ToString().Split(":".ToCharArray(),2);										
									db[i]=subsplit[1].Trim();
								}
							}
						}
						catch(Exception err)
						{
							MessageBox.Show(err.ToString());
						}
					}
					DBWindow.dataGrid1.DataSource= dsTorrents;
				}
				menuItem6.Enabled=true;
				// Called even when nothing is new, so the user sees the "no new torrents" popup.
				this.ShowTorrents();
			}
			catch(Exception err)
			{
				// Any failure still restores the timer and the idle icon.
				this.tmUpdate.Start();
				notifyIcon2.Visible=false;
				notifyIcon1.Visible=true;
				MessageBox.Show(err.Message);
			}
		}
		
		public void StartUpAction()
		{
			AppOptions=new frmOptions();
			AppOptions.LoadOptions();
			DBWindow= new frmDBShow();
			// The database window loads the dataset; menuItem6 is enabled only when that returns
			// tables.
			dsTorrents=DBWindow.LoadDatabase();
			if(dsTorrents.Tables.Count>0)
			{
				menuItem6.Enabled=true;
			}
			// The first timed run comes one interval after startup; Sites is loaded later in
			// frmMain_Load.
			this.tmUpdate.Start();
		}

		private void tmUpdate_Tick(object sender, System.EventArgs e)
		{
			GetTorrents();
		}
		private void ShowTorrents()
		{
			//The timer of an earlier run stops showing its rows.
			if(this.stateTimer!=null)
			{
				this.stateTimer.Dispose();
			}
			if(this.myView.Table.Rows.Count>0)
			{
				this.current=0;
				max=this.myView.Table.Rows.Count;
				this.timerDelegate = new TimerCallback(this.DisplayRow);
				// Due time 0 shows the first row at once; the period is AppOptions.show seconds,
				// so 5 gives a callback every 5000 ms.
				this.stateTimer = new System.Threading.Timer(timerDelegate,null,0, AppOptions.show*1000);
			}
			else
			{
				this.current=-1;
				this.timerDelegate = new TimerCallback(this.DisplayRow);
				// A period of -1 fires the callback just once.
				this.stateTimer = new System.Threading.Timer(timerDelegate,null,0,-1);
			}
		}
		//The callbacks overlap while a popup shows: they show their rows one at a time.
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void DisplayRow(Object o)
		{
			// ShowDialog blocks this callback's thread until the popup closes.
			if(this.current==-1)
			{
				this.currentTorrent= new frmShow(AppOptions.show);
				this.currentTorrent.Text="No new torrents since last update!";
				try
				{
					this.currentTorrent.lblName.Text="";
					this.currentTorrent.lblSize.Text="";
					this.currentTorrent.lblType.ForeColor=System.Drawing.Color.Red;
					this.currentTorrent.lblType.Text="No new torrents found!";
					this.currentTorrent.lblQuality.Text="Last update: " + Sites.PlastUpdate;
					// Set after the old time is written into the label, so the popup shows the
					// previous update time.
					Sites.PlastUpdate=System.DateTime.Now;
				}
				catch(Exception err)
				{
					System.Windows.Forms.MessageBox.Show(err.ToString());
				}
				this.currentTorrent.transparancy=AppOptions.transparancy;
				this.currentTorrent.displaylength=AppOptions.show;
				this.currentTorrent.TopLevel=true;
				Rectangle fenster=System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;  
				currentTorrent.Location = new System.Drawing.Point(fenster.Width-this.currentTorrent.Width,fenster.Height-this.currentTorrent.Height);
				currentTorrent.ShowDialog();
			}
			else if(this.current<this.myView.Table.Rows.Count)
			{
				this.currentTorrent= new frmShow(AppOptions.show);
				DataRow row=this.myView[this.current].Row;

				currentTorrent.displaylength=AppOptions.show;
			

				this.currentTorrent.Text="Torrent " + (this.current+1) + " of " + this.max + " torrents";
				// Position 0 of the descending view holds the newest date, so the next run picks
				// up only later rows.
				Sites.PlastUpdate=Convert.ToDateTime(this.myView[0][0]);
			
				try
				{
					currentTorrent.url=row[1].ToString();
					// Falls back to the first column when the type is empty.
					if(row[3].ToString()!="")
					{
						this.currentTorrent.lblType.Text=row[3].ToString().Trim();
					}
					else
					{
						this.currentTorrent.lblType.Text=row[0].ToString().Trim();
					}
					this.currentTorrent.lblName.Text=row[4].ToString().Trim();
					this.currentTorrent.lblSize.Text=row[5].ToString().Trim();
					this.currentTorrent.lblQuality.Text=row[6].ToString().Trim();
				}
				catch(Exception err)
				{
					MessageBox.Show(err.ToString());
				}
				currentTorrent.transparancy=AppOptions.transparancy;
				currentTorrent.TopLevel=true;
				Rectangle fenster=System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;  
				currentTorrent.Location = new System.Drawing.Point(fenster.Width-this.currentTorrent.Width,fenster.Height-this.currentTorrent.Height);
				// Advanced before the blocking dialog or download, so the next callback moves to
				// the next row.
				this.current=this.current+1;
				// With a pattern set, rows are never shown; names matching the pattern, ignoring
				// case, are downloaded and opened with the program registered for the file type.
				if(AppOptions.regex.Length>0)
				{
					Regex reFind=new Regex(AppOptions.regex, RegexOptions.IgnoreCase );
					Match myMatch=reFind.Match(currentTorrent.lblName.Text);
					if(myMatch.Success)
					{
						WebClient Client = new WebClient();
						// Characters 8 and 9 of "Torrent 12 of 30 torrents" are "12", giving
						// "download12.torrent"; for "Torrent 3 of 30" the trim turns "3 " into
						// "3".
						string fileName=Application.StartupPath + "\\download" + this.currentTorrent.Text.Substring(8,2).Trim() + ".torrent";
						Client.DownloadFile(currentTorrent.url,fileName);
						Process.Start(fileName);
					}
				}
				else
				{
					currentTorrent.ShowDialog();
				}
			}
		}
		
		
		private void frmMain_Load(object sender, System.EventArgs e)
		{
			// Sites has to be loaded before the optional first run, because GetTorrents reads its
			// URLs and last-update time.
			Sites=new clSites();
			Sites.LoadSites();
			if(AppOptions.StartTorrent==true)
			{
				GetTorrents();
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			GetTorrents();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			// Non-modal, so the tray menu stays usable while the options are open.
			AppOptions.Show();
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			frmAbout frmA=new frmAbout();
			frmA.Show();
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			if(MessageBox.Show("Do you really want to exit TorrentFeed?","TorrentFeed 2.0",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes)
			{
				AppOptions.WriteOptions();
				Sites.WriteSites();
				// The application exits only when the dataset is saved; otherwise it keeps
				// running.
				if(DBWindow.SaveDatabase(dsTorrents))
				{
					Application.Exit();
				}
			}
		}

		private void cmiUpdate_Click(object sender, System.EventArgs e)
		{
			// The marker file signals a downloaded updater, which is copied over Updater.exe
			// before the updater is started. The closing handler makes the same swap without
			// starting it.
			if(File.Exists(Application.StartupPath + "\\updated.txt"))
			{
				FileInfo fi=new FileInfo(Application.StartupPath + "\\updated.txt");
				fi.Delete();
				fi=new FileInfo(Application.StartupPath + "\\Updaterupdated.exe");
				fi.CopyTo(Application.StartupPath + "\\Updater.exe",true);
				fi.Delete();
			}
			Process.Start(Application.StartupPath+ "\\updater.exe");
		}

		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(File.Exists(Application.StartupPath + "\\updated.txt"))
			{
				FileInfo fi=new FileInfo(Application.StartupPath + "\\updated.txt");
				fi.Delete();
				fi=new FileInfo(Application.StartupPath + "\\Updaterupdated.exe");
				fi.CopyTo(Application.StartupPath + "\\Updater.exe",true);
				fi.Delete();
			}
		}

		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			if(dsTorrents.Tables.Count>0)
			{
				// A window that can't take focus, such as one already closed, is replaced by a new
				// one bound to the dataset.
				if(!DBWindow.CanFocus)
				{
					DBWindow=new frmDBShow();
					DBWindow.dataGrid1.DataSource=dsTorrents;
				}
				// The grid shows the "myDGTorrents" table of the bound dataset.
				DBWindow.dataGrid1.DataMember="myDGTorrents";
				DBWindow.WindowState=FormWindowState.Normal;
				DBWindow.StartPosition=FormStartPosition.CenterScreen;
				DBWindow.ShowInTaskbar=true;
				DBWindow.Size=new Size(920,400);
				DBWindow.Show();
			}
			else
			{
				MessageBox.Show("You haven't downloaded any torrent information yet!\n Please do so before viewing the database!");
			}
		}
	}
}
