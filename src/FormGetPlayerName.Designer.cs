using System;

namespace EQ2GuildChat
{
	public class FormGetPlayerName : System.Windows.Forms.Form
	{
		private string fPlayerName;
		public string PlayerName
		{
			get { return fPlayerName; }
		}
		public FormGetPlayerName()
		{
			InitializeComponent();
		}
		public System.Windows.Forms.DialogResult Execute()
		{
			System.Windows.Forms.DialogResult res;

			this.TBPlayerName.Text = "";
			EnableButtons();
			res = ShowDialog();
			this.fPlayerName = this.TBPlayerName.Text;
			return res;
		}
		private void EnableButtons()
		{
			BNOK.Enabled = (TBPlayerName.Text.Length > 0);
		}

		private void TBPlayerName_TextChanged(object sender, EventArgs e)
		{
			EnableButtons();
		}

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
			this.label1 = new System.Windows.Forms.Label();
			this.TBPlayerName = new System.Windows.Forms.TextBox();
			this.BNOK = new System.Windows.Forms.Button();
			this.BNCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(200, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Name of player you wish to send a tell to:";
			// 
			// TBPlayerName
			// 
			this.TBPlayerName.Location = new System.Drawing.Point(218, 6);
			this.TBPlayerName.Name = "TBPlayerName";
			this.TBPlayerName.Size = new System.Drawing.Size(164, 20);
			this.TBPlayerName.TabIndex = 1;
			this.TBPlayerName.TextChanged += new System.EventHandler(this.TBPlayerName_TextChanged);
			// 
			// BNOK
			// 
			this.BNOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.BNOK.Location = new System.Drawing.Point(111, 32);
			this.BNOK.Name = "BNOK";
			this.BNOK.Size = new System.Drawing.Size(75, 23);
			this.BNOK.TabIndex = 2;
			this.BNOK.Text = "OK";
			this.BNOK.UseVisualStyleBackColor = true;
			// 
			// BNCancel
			// 
			this.BNCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BNCancel.Location = new System.Drawing.Point(217, 32);
			this.BNCancel.Name = "BNCancel";
			this.BNCancel.Size = new System.Drawing.Size(75, 23);
			this.BNCancel.TabIndex = 3;
			this.BNCancel.Text = "Cancel";
			this.BNCancel.UseVisualStyleBackColor = true;
			// 
			// FormGetPlayerName
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(403, 63);
			this.Controls.Add(this.BNCancel);
			this.Controls.Add(this.BNOK);
			this.Controls.Add(this.TBPlayerName);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormGetPlayerName";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Player Name";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox TBPlayerName;
		private System.Windows.Forms.Button BNOK;
		private System.Windows.Forms.Button BNCancel;
	}
}
