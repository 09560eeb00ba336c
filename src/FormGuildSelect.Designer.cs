using System;
using System.Drawing;

namespace EQ2GuildChat
{
	public class FormGuildSelect : System.Windows.Forms.Form
	{
		private string m_PlayerName;
		public string PlayerName
		{
			get { return m_PlayerName; }
		}
		private string m_GuildName;
		public string GuildName
		{
			get { return m_GuildName; }
		}
		/// <summary>
		/// The chat font (ChatPanel's), and a graphics to measure it with when no window draws.
		/// </summary>
		private Font ChatFont = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
		private Graphics MeasureGraphics = Graphics.FromImage(new Bitmap(1, 1));
		private StringFormat TrailingSpaces = new StringFormat(StringFormatFlags.MeasureTrailingSpaces);

		public FormGuildSelect()
		{
			InitializeComponent();
		}
		public System.Windows.Forms.DialogResult Execute()
		{
			System.Windows.Forms.DialogResult res;

			this.TBPlayerName.Text = "";
			this.TBGuildName.Text = "";
			EnableButtons();
			res = ShowDialog();
			this.m_PlayerName = this.TBPlayerName.Text;
			this.m_GuildName = this.TBGuildName.Text;
			return res;
		}
		private void EnableButtons()
		{
			BNOK.Enabled = (TBPlayerName.Text.Length > 0 && TBGuildName.Text.Length > 0);
		}

		private void TBName_TextChanged(object sender, EventArgs e)
		{
			EnableButtons();
		}

		public int StringWidth(string s)
		{
			return (int)Math.Ceiling(MeasureGraphics.MeasureString(s, ChatFont, new PointF(0, 0), TrailingSpaces).Width);
		}
		/// <summary>
		/// Draws text word-wrapped to width and returns its height; with g null it only measures.
		/// </summary>
		public int DrawString(string text, int width, Graphics g, int x, int y, Brush brush)
		{
			int height = (int)Math.Ceiling(MeasureGraphics.MeasureString(text, ChatFont, width).Height);
			if (g != null)
				g.DrawString(text, ChatFont, brush, new RectangleF(x, y, width, height));
			return height;
		}
		public Brush GetBrush(ChatColors c)
		{
			switch (c)
			{
				case ChatColors.Background1: return Brushes.White;
				case ChatColors.Background2: return Brushes.Lavender;
				case ChatColors.TimeStamp: return Brushes.Gray;
				case ChatColors.FromUser: return Brushes.Navy;
				case ChatColors.NotifyText: return Brushes.DarkRed;
				default: return Brushes.Black;
			}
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
			this.label2 = new System.Windows.Forms.Label();
			this.TBGuildName = new System.Windows.Forms.TextBox();
			this.BNOK = new System.Windows.Forms.Button();
			this.BNCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(85, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Character name:";
			// 
			// TBPlayerName
			// 
			this.TBPlayerName.Location = new System.Drawing.Point(110, 6);
			this.TBPlayerName.Name = "TBPlayerName";
			this.TBPlayerName.Size = new System.Drawing.Size(164, 20);
			this.TBPlayerName.TabIndex = 1;
			this.TBPlayerName.TextChanged += new System.EventHandler(this.TBName_TextChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 35);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(67, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Guild name:";
			// 
			// TBGuildName
			// 
			this.TBGuildName.Location = new System.Drawing.Point(110, 32);
			this.TBGuildName.Name = "TBGuildName";
			this.TBGuildName.Size = new System.Drawing.Size(164, 20);
			this.TBGuildName.TabIndex = 3;
			this.TBGuildName.TextChanged += new System.EventHandler(this.TBName_TextChanged);
			// 
			// BNOK
			// 
			this.BNOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.BNOK.Location = new System.Drawing.Point(57, 58);
			this.BNOK.Name = "BNOK";
			this.BNOK.Size = new System.Drawing.Size(75, 23);
			this.BNOK.TabIndex = 4;
			this.BNOK.Text = "OK";
			this.BNOK.UseVisualStyleBackColor = true;
			// 
			// BNCancel
			// 
			this.BNCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BNCancel.Location = new System.Drawing.Point(153, 58);
			this.BNCancel.Name = "BNCancel";
			this.BNCancel.Size = new System.Drawing.Size(75, 23);
			this.BNCancel.TabIndex = 5;
			this.BNCancel.Text = "Cancel";
			this.BNCancel.UseVisualStyleBackColor = true;
			// 
			// FormGuildSelect
			// 
			this.AcceptButton = this.BNOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.BNCancel;
			this.ClientSize = new System.Drawing.Size(286, 89);
			this.Controls.Add(this.BNCancel);
			this.Controls.Add(this.BNOK);
			this.Controls.Add(this.TBGuildName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.TBPlayerName);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormGuildSelect";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Join Guild Chat";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox TBPlayerName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox TBGuildName;
		private System.Windows.Forms.Button BNOK;
		private System.Windows.Forms.Button BNCancel;
	}
}
