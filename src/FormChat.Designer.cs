using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace EQ2GuildChat
{
	public class FormChat : Form
	{
		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components = null;

		[DllImport("user32.dll")]
		public static extern bool FlashWindow(IntPtr hWnd, bool bInvert);

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormChat));
			this.MsgPanel = new System.Windows.Forms.Panel();
			this.ChatMsg = new System.Windows.Forms.TextBox();
			this.Send = new System.Windows.Forms.Button();
			this.ChatPanel = new System.Windows.Forms.Panel();
			this.ChatScroll = new System.Windows.Forms.VScrollBar();
			this.PNPlayerInfo = new System.Windows.Forms.Panel();
			this.MsgPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// MsgPanel
			// 
			this.MsgPanel.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.MsgPanel.Controls.Add(this.ChatMsg);
			this.MsgPanel.Controls.Add(this.Send);
			this.MsgPanel.Location = new System.Drawing.Point(115, 239);
			this.MsgPanel.Name = "MsgPanel";
			this.MsgPanel.Size = new System.Drawing.Size(262, 29);
			this.MsgPanel.TabIndex = 0;
			// 
			// ChatMsg
			// 
			this.ChatMsg.Location = new System.Drawing.Point(35, 4);
			this.ChatMsg.Name = "ChatMsg";
			this.ChatMsg.Size = new System.Drawing.Size(100, 20);
			this.ChatMsg.TabIndex = 1;
			this.ChatMsg.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ChatMsg_KeyPress);
			// 
			// Send
			// 
			this.Send.Location = new System.Drawing.Point(184, 3);
			this.Send.Name = "Send";
			this.Send.Size = new System.Drawing.Size(75, 23);
			this.Send.TabIndex = 0;
			this.Send.Text = "Send";
			this.Send.UseVisualStyleBackColor = true;
			this.Send.Click += new System.EventHandler(this.Send_Click);
			// 
			// ChatPanel
			// 
			this.ChatPanel.AutoScroll = true;
			this.ChatPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ChatPanel.Location = new System.Drawing.Point(0, 0);
			this.ChatPanel.Name = "ChatPanel";
			this.ChatPanel.Size = new System.Drawing.Size(288, 172);
			this.ChatPanel.TabIndex = 1;
			this.ChatPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.ChatPanel_Paint);
			this.ChatPanel.SizeChanged += new System.EventHandler(this.ChatPanel_SizeChanged);
			// 
			// ChatScroll
			// 
			this.ChatScroll.Location = new System.Drawing.Point(391, 0);
			this.ChatScroll.Name = "ChatScroll";
			this.ChatScroll.Size = new System.Drawing.Size(17, 80);
			this.ChatScroll.TabIndex = 2;
			this.ChatScroll.ValueChanged += new System.EventHandler(this.ChatScroll_ValueChanged);
			// 
			// PNPlayerInfo
			// 
			this.PNPlayerInfo.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.PNPlayerInfo.Location = new System.Drawing.Point(120, 197);
			this.PNPlayerInfo.Name = "PNPlayerInfo";
			this.PNPlayerInfo.Size = new System.Drawing.Size(200, 36);
			this.PNPlayerInfo.TabIndex = 3;
			this.PNPlayerInfo.Paint += new System.Windows.Forms.PaintEventHandler(this.PNPlayerInfo_Paint);
			// 
			// FormChat
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(469, 361);
			this.Controls.Add(this.PNPlayerInfo);
			this.Controls.Add(this.ChatScroll);
			this.Controls.Add(this.ChatPanel);
			this.Controls.Add(this.MsgPanel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormChat";
			this.Text = "FormChat";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormChat_Paint);
			this.SizeChanged += new System.EventHandler(this.FormChat_SizeChanged);
			this.Activated += new System.EventHandler(this.FormChat_Activated);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormChat_FormClosing);
			this.MsgPanel.ResumeLayout(false);
			this.MsgPanel.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel MsgPanel;
		private System.Windows.Forms.Button Send;
		private System.Windows.Forms.Panel ChatPanel;
		private System.Windows.Forms.TextBox ChatMsg;
		private System.Windows.Forms.VScrollBar ChatScroll;
		private System.Windows.Forms.Panel PNPlayerInfo;

		private List<ChatMessage> ChatLog = new List<ChatMessage>();
		private FormEQ2GuildChat m_MainForm;
		private bool m_GuildChat;
		private string m_Partner;
		private bool m_CanClose;
		private int m_ChatHeight;
		private ImageList ClassImages;

		public string WindowTitle
		{
			get { return this.Text; }
			set { this.Text = value; }
		}

		public FormEQ2GuildChat MainForm
		{
			get { return m_MainForm; }
			set { m_MainForm = value; }
		}

		public bool GuildChat
		{
			get { return m_GuildChat; }
			set { m_GuildChat = value; SizeControls(); }
		}
		public string Partner
		{
			get { return m_Partner; }
			set { m_Partner = value; }
		}

		public bool CanClose
		{
			get { return m_CanClose; }
			set { m_CanClose = value; }
		}

		public int ChatHeight
		{
			get { return m_ChatHeight; }
			set { SetChatHeight(value); }
		}
		private FormGuildSelect gs;
		private PlayerData pd;
		private int ChatTop = 0;
		private int ChatBottom = 0;

		public FormChat(FormGuildSelect p_gs)
		{
			gs = p_gs;
			InitializeComponent();
			SizeControls();
			pd = new PlayerData("Dummy");
		}
		private void SizeControls()
		{
			PNPlayerInfo.Top = 0;
			PNPlayerInfo.Left = 0;
			PNPlayerInfo.Width = this.ClientRectangle.Width;

			if (GuildChat)
			{
				PNPlayerInfo.Height = 0;
				PNPlayerInfo.Visible = false;
			}
			else
			{
				PNPlayerInfo.Height = 36;
				PNPlayerInfo.Visible = true;
			}
			MsgPanel.Left = 0;
			MsgPanel.Top = this.ClientRectangle.Height - MsgPanel.Height;
			MsgPanel.Width = this.ClientRectangle.Width;

			Send.Left = MsgPanel.Right - Send.Width - 3;
			ChatMsg.Left = 3;
			ChatMsg.Width = Send.Left - 6;

			ChatPanel.Left = 0;
			ChatPanel.Top = PNPlayerInfo.Bottom;
			ChatPanel.Width = this.ClientRectangle.Width - ChatScroll.Width;
			ChatPanel.Height = MsgPanel.Top - ChatPanel.Top;
	
			ChatScroll.Left = ChatPanel.Right;
			ChatScroll.Height = ChatPanel.Height;
			ChatScroll.Top = ChatPanel.Top;
		}

		public void AddMessage(string From, string msg)
		{
			ChatLog.Add(new ChatMessage(From, UnEscapeString(msg)));
			UpdateChat();
			FlashWindow(this.Handle, true);	
		}

		public void UpdateChat()
		{
			using (Graphics g = Graphics.FromHwnd(ChatPanel.Handle))
				DrawChat(g);
		}

		private void DrawChat(Graphics g)
		{
			int idx;

			int startat = 0;

			g.PageUnit = GraphicsUnit.Pixel;
			g.FillRectangle(Brushes.White, 0, 0, ChatPanel.Width, ChatPanel.Height);
			for (idx = 0; idx < ChatLog.Count; idx++)
			{
				string timestamp;
				timestamp = "[" + ChatLog[idx].TimeStamp.ToString("T") + "] ";
				string from;
				from = "<" + ChatLog[idx].From + "> ";
				string text;
				text = ChatLog[idx].Text;
				int fromx;
				int msgx;

				fromx = gs.StringWidth(timestamp);
				if (ChatLog[idx].From.Length == 0)
					msgx = fromx;
				else
					msgx = fromx + gs.StringWidth(from);

				int takenx;

				takenx = ChatPanel.Width - msgx;
				Size size;
				size = new Size(0, 0);
				size.Width = takenx;
				size.Height = gs.DrawString(text, takenx, null, 0, 0, null);
				ChatLog[idx].FromX = fromx;
				ChatLog[idx].MsgX = msgx;
				ChatLog[idx].MsgSize = size;
			}
			if (ChatPanel.Width > 0 && ChatPanel.Height > 0)
			{
				int tmpHeight = 0;
				for (idx = 0; idx < ChatLog.Count; idx++)
				{
					tmpHeight += ChatLog[idx].MsgSize.Height;
				}
				ChatHeight = tmpHeight;
			}
			startat = ChatPanel.Height;
			if (ChatScroll.Enabled)
				startat += ChatHeight - ChatPanel.Height - ChatScroll.Value;

			for (idx = ChatLog.Count - 1; idx >= 0 && startat >= 0; idx--)
			{
				string timestamp;
				timestamp = "[" + ChatLog[idx].TimeStamp.ToString("T") + "]";
				string from;
				from = "<" + ChatLog[idx].From + ">";
				string text;
				text = ChatLog[idx].Text;
				int fromx;
				int msgx;

				fromx = ChatLog[idx].FromX;
				msgx = ChatLog[idx].MsgX;
				Size size;
				size = ChatLog[idx].MsgSize;

				startat -= size.Height;
				if (startat < ChatPanel.Height)
				{
					Brush brush;
					if ((idx & 1) == 0)
						brush = gs.GetBrush(ChatColors.Background1);
					else
						brush = gs.GetBrush(ChatColors.Background2);
					g.FillRectangle(brush, 0, startat, ChatPanel.Width, size.Height);
					gs.DrawString(timestamp, 10000, g, 1, startat, gs.GetBrush(ChatColors.TimeStamp));
					brush = gs.GetBrush(ChatColors.NotifyText);
					if (ChatLog[idx].From.Length != 0)
					{
						gs.DrawString(from, 10000, g, fromx, startat, gs.GetBrush(ChatColors.FromUser));
						brush = gs.GetBrush(ChatColors.MessageText);
					}
					gs.DrawString(text, size.Width, g, msgx, startat, brush);

				}
			}
		}

		private void FormChat_Paint(object sender, PaintEventArgs e)
		{
		}

		private void ChatPanel_Paint(object sender, PaintEventArgs e)
		{
			DrawChat(e.Graphics);
		}

		private void FormChat_SizeChanged(object sender, EventArgs e)
		{
			m_ChatHeight = -1;
			SizeControls();
		}

		private string EscapeString(string instr)
		{
			StringBuilder outstr = new StringBuilder();
			char[] instrChars;
			
			instrChars = instr.ToCharArray();
			for (int i = 0; i < instrChars.Length; i++)
			{
				if (instrChars[i] == '&')
				{
					outstr.Append("&amp;");
				}
				else if (instrChars[i] == '<')
				{
					outstr.Append("&lt;");
				}
				else if (instrChars[i] == '>')
				{
					outstr.Append("&gt;");
				}
				else if (instrChars[i] == '"')
				{
					outstr.Append("&quot;");
				}
				else if (instrChars[i] == '\'')
				{
					outstr.Append("&apos;");
				}
				else outstr.Append(instrChars[i]);
			}

			return outstr.ToString();
		}
		private string UnEscapeString(string instr)
		{
			return instr.Replace("&lt;", "<")
				.Replace("&gt;", ">")
				.Replace("&quot;", "\"")
				.Replace("&apos;", "'")
				.Replace("&amp;", "&");
		}

		private void SendMessage()
		{
			if (ChatMsg.Text.Length > 0)
			{
				if (GuildChat)
					MainForm.SendGuildMessage(EscapeString(ChatMsg.Text));
				else
					MainForm.SendChatMessage(Partner, EscapeString(ChatMsg.Text));
				ChatMsg.Text = "";
				ChatMsg.Focus();
			}
		}
		private void Send_Click(object sender, EventArgs e)
		{
			SendMessage();
		}

		private void ChatPanel_SizeChanged(object sender, EventArgs e)
		{
			UpdateChat();
		}

		private void FormChat_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!CanClose)
			{
				MainForm.CloseChatSession(this);
				e.Cancel = true;
			}
		}

		private void ChatMsg_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == (char)Keys.Enter)
				SendMessage();
		}
		public void SetPlayerData(PlayerData newpd)
		{
			pd.CopyFrom(newpd);
			pd.Name = newpd.Name;
			PNPlayerInfo.Refresh();
		}
		public void SetClassImages(ImageList il)
		{
			ClassImages = il;
		}
		private void PNPlayerInfo_Paint(object sender, PaintEventArgs e)
		{
			if (pd == null) return;
			int x = 0;
			int y = 0;
			Font namefont = new Font("Arial", 10, FontStyle.Bold | FontStyle.Italic);
			Font infofont = new Font("Arial", 8, FontStyle.Regular);
			Brush textbrush = new SolidBrush(Color.FromArgb(0, 0, 128));
			Brush infobrush = new SolidBrush(Color.FromArgb(0, 0, 0));
			e.Graphics.PageUnit = GraphicsUnit.Pixel;
			x = 3;
			y = 3;
			if (ClassImages != null)
				e.Graphics.DrawImage(ClassImages.Images[pd.ClassId], x, y);
			x += 36;
			e.Graphics.DrawString(pd.Name, namefont, textbrush, x, y);
			y += Convert.ToInt32(namefont.GetHeight());
			string info;
			if (pd.Level == 0)
				info = "Could not download player information";
			else
				info = pd.Level + " " + pd.Sex + " " + pd.Race + " " + pd.Class;
			e.Graphics.DrawString(info, infofont, infobrush, x, y);
			textbrush.Dispose();
			infobrush.Dispose();
			namefont.Dispose();
			infofont.Dispose();
		}

		private void ChatScroll_ValueChanged(object sender, EventArgs e)
		{
			UpdateChat();
		}
		private void SetChatHeight(int value)
		{
			if (m_ChatHeight == value)
				return;
			m_ChatHeight = value;
			if (ChatPanel.Height == 0)
				return;
			if (ChatHeight <= ChatPanel.Height)
			{
				ChatScroll.Enabled = false;
				return;
			}
			bool followBottom = (ChatScroll.Enabled == false);
			if (ChatScroll.Value == ChatScroll.Maximum - ChatScroll.LargeChange + 1)
				followBottom = true;
			int adjustValue = ChatHeight - ChatPanel.Height;

			ChatScroll.Minimum = 0;			// To make sure it will fit
			ChatScroll.Maximum = 100000;
			ChatScroll.LargeChange = ChatPanel.Height;
			ChatScroll.Maximum = adjustValue + ChatScroll.LargeChange - 1;
			if (ChatScroll.Enabled == false)
			{
				ChatScroll.Value = adjustValue;
			}
			else
			{
				if (followBottom)
					ChatScroll.Value = adjustValue;
			}
			ChatScroll.Enabled = true;
		}

		private void FormChat_Activated(object sender, EventArgs e)
		{
			m_ChatHeight = -1;
		}

	}

}
