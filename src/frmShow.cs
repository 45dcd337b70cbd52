/*
 * Shows a small always-on-top tool window with one item's name as a link plus its type, size and
 * quality labels, then closes it after a set number of seconds. Clicking the name downloads the
 * file at url next to the program and opens it. The public fields url, displaylength and
 * transparancy must be set before the form loads, because the load handler reads them.
 */
namespace TorrentFeed2
{
    public class frmShow : System.Windows.Forms.Form
    {
        private int show;
        public System.Windows.Forms.Label lblSize;
        public System.Windows.Forms.LinkLabel lblName;
        public string url = null;
        public System.Windows.Forms.Label lblType;
        public System.Windows.Forms.Label lblQuality;

        /// <summary>
        /// Seconds the window stays open before the close timer fires.
        /// </summary>
        public int displaylength;
        public System.Drawing.Rectangle WorkArea;
        public System.Drawing.Point CurrentLoc;
        public System.Drawing.Point SupposedLoc;

        public double transparancy = 100;

        private System.Threading.Timer timerItem;

        private System.ComponentModel.Container components = null;

        public frmShow(int pShow)
        {
            InitializeComponent();
            this.show = pShow;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if ((components != null))
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblSize = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.LinkLabel();
            this.lblType = new System.Windows.Forms.Label();
            this.lblQuality = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            //lblSize
            //
            this.lblSize.AccessibleDescription = "the filesize";
            this.lblSize.AccessibleName = "size";
            this.lblSize.BackColor = System.Drawing.SystemColors.Control;
            this.lblSize.Location = new System.Drawing.Point(176, 32);
            this.lblSize.Name = "lblSize";
            this.lblSize.Size = new System.Drawing.Size(144, 23);
            this.lblSize.TabIndex = 3;
            this.lblSize.Text = "Size";
            //
            //lblName
            //
            this.lblName.AccessibleDescription = "the file name, which is a link to it at the same time";
            this.lblName.AccessibleName = "name and link";
            this.lblName.BackColor = System.Drawing.SystemColors.Control;
            this.lblName.Location = new System.Drawing.Point(0, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(320, 32);
            this.lblName.TabIndex = 1;
            this.lblName.TabStop = true;
            this.lblName.Text = "Namesaasdasdasdasdasdasd asdasd asda sdasd asd asd asdasd asd asd as da sd";
            this.lblName.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(lblName_LinkClicked);
            //
            //lblType
            //
            this.lblType.AccessibleDescription = "the file type";
            this.lblType.AccessibleName = "type";
            this.lblType.BackColor = System.Drawing.SystemColors.Control;
            this.lblType.Location = new System.Drawing.Point(0, 32);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(176, 23);
            this.lblType.TabIndex = 2;
            this.lblType.Text = "Type";
            //
            //lblQuality
            //
            this.lblQuality.AccessibleDescription = "the file quality";
            this.lblQuality.AccessibleName = "quality";
            this.lblQuality.BackColor = System.Drawing.SystemColors.Control;
            this.lblQuality.Location = new System.Drawing.Point(0, 55);
            this.lblQuality.Name = "lblQuality";
            this.lblQuality.Size = new System.Drawing.Size(320, 24);
            this.lblQuality.TabIndex = 4;
            this.lblQuality.Text = "Quality";
            //
            //frmShow
            //
            this.AccessibleDescription = "the new torrent window";
            this.AccessibleName = "new torrent";
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(314, 80);
            this.Controls.Add(this.lblQuality);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblSize);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmShow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "frmShow";
            this.TopMost = true;
            this.Load += new System.EventHandler(frmShow_Load);
            this.Activated += new System.EventHandler(frmShow_Activated);
            this.ResumeLayout(false);
        }

        void lblName_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Net.WebClient wc = new System.Net.WebClient();
            // The name uses characters 8 and 9 of the window title, trimmed; Substring throws if
            // the title is shorter than ten characters.
            string fileName = System.Windows.Forms.Application.StartupPath + "\\download" + this.Text.Substring(8, 2).Trim() + ".torrent";
            wc.DownloadFile(url, fileName);
            wc.Dispose();
            System.Diagnostics.Process.Start(fileName);
        }

        private void frmShow_Load(System.Object sender, System.EventArgs e)
        {
            // Opacity is a fraction from 0 to 1, so the default of 100 leaves the form fully
            // opaque.
            this.Opacity = transparancy;
            System.Threading.TimerCallback timerDelegate = new System.Threading.TimerCallback(CloseTorrentWindow);
            // A displaylength of 5 gives a first tick after 5000 ms; the callback disposes the
            // timer, so it acts only once.
            this.timerItem = new System.Threading.Timer(timerDelegate, null, displaylength * 1000, 100000);
        }

        public void CloseTorrentWindow(object stateInfo)
        {
            // This runs on a pool thread: the popup is closed on the thread that shows it.
            this.timerItem.Dispose();
            if (this.Visible)
            {
                this.BeginInvoke(new System.Windows.Forms.MethodInvoker(this.Close));
            }
        }

        private void frmShow_Activated(object sender, System.EventArgs e)
        {
        }
    }
}
