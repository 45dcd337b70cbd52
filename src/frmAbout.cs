/*
 * A fixed-size dialog, centred on screen, with a label and an OK button. The button is also the
 * accept button, so Enter closes the form just as a click does.
 */
namespace TorrentFeed2
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// The about box.
	/// </summary>
	public class frmAbout : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblAbout;
		private System.Windows.Forms.Button btnOK;
		private System.ComponentModel.Container components = null;

		public frmAbout()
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
			this.lblAbout = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblAbout
			// 
			this.lblAbout.Location = new System.Drawing.Point(16, 16);
			this.lblAbout.Name = "lblAbout";
			this.lblAbout.Size = new System.Drawing.Size(264, 40);
			this.lblAbout.TabIndex = 0;
			this.lblAbout.Text = "TorrentFeed 2.0\nShows the newest torrents of your feeds.";
			// 
			// btnOK
			// 
			this.btnOK.AccessibleDescription = "a button to close this window";
			this.btnOK.AccessibleName = "ok";
			this.btnOK.Location = new System.Drawing.Point(208, 64);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// frmAbout
			// 
			this.AccessibleDescription = "the about window";
			this.AccessibleName = "about";
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(296, 96);
			this.Controls.Add(this.lblAbout);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAbout";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About TorrentFeed 2.0";
			this.ResumeLayout(false);
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Close on a form shown without ShowDialog also disposes it, which the about test
			// checks through IsDisposed.
			this.Close();
		}
	}
}
