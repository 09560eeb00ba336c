using System.Windows.Forms;

namespace EQ2GuildChat
{
	public class FormItemBrowser : Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Browser = new System.Windows.Forms.WebBrowser();
			this.SuspendLayout();
			// 
			// Browser
			// 
			this.Browser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Browser.Location = new System.Drawing.Point(0, 0);
			this.Browser.MinimumSize = new System.Drawing.Size(20, 20);
			this.Browser.Name = "Browser";
			this.Browser.Size = new System.Drawing.Size(525, 425);
			this.Browser.TabIndex = 0;
			// 
			// ItemBrowser
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(525, 425);
            this.Controls.Add(this.Browser);
            this.Name = "FormItemBrowser";
			this.Text = "ItemBrowser";
            this.FormClosing += new FormClosingEventHandler(this.ItemBrowser_FormClosing);
			this.ResumeLayout(false);

		}

		bool m_CanClose = false;
		public bool CanClose
		{
			get { return m_CanClose; }	
			set { m_CanClose = value; }
		}

		#endregion
		
		private System.Windows.Forms.WebBrowser Browser;

		public FormItemBrowser()
		{
			InitializeComponent();
		}

		public void ViewItem(int itemId)
        {
            this.Show();
            Browser.Navigate(Properties.Settings.Default.ItemUrl + itemId);
        }

		private void ItemBrowser_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !CanClose;
            if (!CanClose)
				this.Hide();
        }
	}
}
