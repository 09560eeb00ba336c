using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace EQ2GuildChat
{
	public class FormEQ2GuildChat : Form
	{
		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components = null;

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
			this.components = new System.ComponentModel.Container();
			this.LBMembers = new System.Windows.Forms.ListBox();
			this.BNGuildChat = new System.Windows.Forms.Button();
			this.BNTell = new System.Windows.Forms.Button();
			this.NUDItemId = new System.Windows.Forms.NumericUpDown();
			this.BNViewItem = new System.Windows.Forms.Button();
			this.ClassImages = new System.Windows.Forms.ImageList(this.components);
			((System.ComponentModel.ISupportInitialize)(this.NUDItemId)).BeginInit();
			this.SuspendLayout();
			// 
			// LBMembers
			// 
			this.LBMembers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.LBMembers.FormattingEnabled = true;
			this.LBMembers.Location = new System.Drawing.Point(12, 12);
			this.LBMembers.Name = "LBMembers";
			this.LBMembers.Size = new System.Drawing.Size(180, 199);
			this.LBMembers.TabIndex = 0;
			this.LBMembers.DoubleClick += new System.EventHandler(this.LBMembers_DoubleClick);
			// 
			// BNGuildChat
			// 
			this.BNGuildChat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.BNGuildChat.Location = new System.Drawing.Point(12, 220);
			this.BNGuildChat.Name = "BNGuildChat";
			this.BNGuildChat.Size = new System.Drawing.Size(85, 23);
			this.BNGuildChat.TabIndex = 1;
			this.BNGuildChat.Text = "Guild Chat";
			this.BNGuildChat.UseVisualStyleBackColor = true;
			this.BNGuildChat.Click += new System.EventHandler(this.BNGuildChat_Click);
			// 
			// BNTell
			// 
			this.BNTell.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.BNTell.Location = new System.Drawing.Point(107, 220);
			this.BNTell.Name = "BNTell";
			this.BNTell.Size = new System.Drawing.Size(85, 23);
			this.BNTell.TabIndex = 2;
			this.BNTell.Text = "Tell...";
			this.BNTell.UseVisualStyleBackColor = true;
			this.BNTell.Click += new System.EventHandler(this.BNTell_Click);
			// 
			// NUDItemId
			// 
			this.NUDItemId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.NUDItemId.Location = new System.Drawing.Point(12, 252);
			this.NUDItemId.Maximum = new decimal(new int[] {
			2147483647,
			0,
			0,
			0});
			this.NUDItemId.Name = "NUDItemId";
			this.NUDItemId.Size = new System.Drawing.Size(85, 20);
			this.NUDItemId.TabIndex = 3;
			// 
			// BNViewItem
			// 
			this.BNViewItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.BNViewItem.Location = new System.Drawing.Point(107, 250);
			this.BNViewItem.Name = "BNViewItem";
			this.BNViewItem.Size = new System.Drawing.Size(85, 23);
			this.BNViewItem.TabIndex = 4;
			this.BNViewItem.Text = "View Item";
			this.BNViewItem.UseVisualStyleBackColor = true;
			this.BNViewItem.Click += new System.EventHandler(this.BNViewItem_Click);
			// 
			// ClassImages
			// 
			this.ClassImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.ClassImages.ImageSize = new System.Drawing.Size(32, 32);
			this.ClassImages.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// FormEQ2GuildChat
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(204, 284);
			this.Controls.Add(this.BNViewItem);
			this.Controls.Add(this.NUDItemId);
			this.Controls.Add(this.BNTell);
			this.Controls.Add(this.BNGuildChat);
			this.Controls.Add(this.LBMembers);
			this.Name = "FormEQ2GuildChat";
			this.Text = "Guild Chat";
			this.Load += new System.EventHandler(this.FormEQ2GuildChat_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormEQ2GuildChat_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.NUDItemId)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ListBox LBMembers;
		private System.Windows.Forms.Button BNGuildChat;
		private System.Windows.Forms.Button BNTell;
		private System.Windows.Forms.NumericUpDown NUDItemId;
		private System.Windows.Forms.Button BNViewItem;
		private System.Windows.Forms.ImageList ClassImages;

		private FormGuildSelect GuildSelect = new FormGuildSelect();
		private FormGetPlayerName GetPlayerName = new FormGetPlayerName();
		private FormItemBrowser ItemBrowser = new FormItemBrowser();
		private FormChat GuildChatWindow;
		/// <summary>
		/// One tell window and one PlayerData a name; the member list holds the same PlayerData.
		/// </summary>
		private Dictionary<string, FormChat> ChatWindows = new Dictionary<string, FormChat>();
		private Dictionary<string, PlayerData> Players = new Dictionary<string, PlayerData>();
		private string PlayerName;
		private TcpClient Connection;
		private StreamReader Reader;
		private StreamWriter Writer;

		public FormEQ2GuildChat()
		{
			InitializeComponent();
			ClassImages.Images.AddStrip(Properties.Resources.ClassImages);
		}

		private void FormEQ2GuildChat_Load(object sender, EventArgs e)
		{
			if (GuildSelect.Execute() != DialogResult.OK)
			{
				Close();
				return;
			}
			try
			{
				Connection = new TcpClient(Properties.Settings.Default.Server, Properties.Settings.Default.Port);
			}
			catch (SocketException ex)
			{
				MessageBox.Show("Could not connect to the chat server " + Properties.Settings.Default.Server + ":" + Properties.Settings.Default.Port + ": " + ex.Message, "Guild Chat", MessageBoxButtons.OK, MessageBoxIcon.Error);
				Close();
				return;
			}
			PlayerName = GuildSelect.PlayerName;
			this.Text = PlayerName + " - " + GuildSelect.GuildName;
			Reader = new StreamReader(Connection.GetStream(), Encoding.UTF8);
			Writer = new StreamWriter(Connection.GetStream(), new UTF8Encoding(false));
			Writer.AutoFlush = true;
			Writer.WriteLine("<login name=\"" + SecurityElement.Escape(PlayerName) + "\" guild=\"" + SecurityElement.Escape(GuildSelect.GuildName) + "\"/>");

			GuildChatWindow = new FormChat(GuildSelect);
			GuildChatWindow.MainForm = this;
			GuildChatWindow.GuildChat = true;
			GuildChatWindow.WindowTitle = GuildSelect.GuildName;
			GuildChatWindow.Show();

			Thread thread = new Thread(ReadLines);
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Runs on a background thread and hands each line to the UI thread, until the connection closes.
		/// </summary>
		private void ReadLines()
		{
			try
			{
				string line;
				while ((line = Reader.ReadLine()) != null)
					BeginInvoke(new Action<string>(HandleLine), line);
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			catch (InvalidOperationException) { }
		}

		private void HandleLine(string line)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(line);
			XmlElement el = doc.DocumentElement;
			string name = el.GetAttribute("name");
			string from = el.GetAttribute("from");
			FormChat chat;
			PlayerData pd;

			switch (el.Name)
			{
				case "online":
					pd = GetPlayerData(name);
					if (!LBMembers.Items.Contains(pd))
						LBMembers.Items.Add(pd);
					ShowMessage(GuildChatWindow, "", name + " is online");
					break;
				case "offline":
					pd = GetPlayerData(name);
					if (LBMembers.Items.Contains(pd))
					{
						LBMembers.Items.Remove(pd);
						ShowMessage(GuildChatWindow, "", name + " is offline");
					}
					if (ChatWindows.TryGetValue(name, out chat))
						ShowMessage(chat, "", name + " is offline");
					break;
				case "guild":
					// TEXT is handed on escaped as it came: AddMessage unescapes it.
					ShowMessage(GuildChatWindow, from, el.InnerXml);
					break;
				case "tell":
					OpenChatSession(from).AddMessage(from, el.InnerXml);
					break;
			}
		}

		private void ShowMessage(FormChat chat, string from, string text)
		{
			chat.Show();
			chat.AddMessage(from, text);
		}

		private PlayerData GetPlayerData(string name)
		{
			PlayerData pd;
			if (!Players.TryGetValue(name, out pd))
			{
				pd = new PlayerData(name);
				Players.Add(name, pd);
			}
			return pd;
		}

		/// <summary>
		/// Shows the tell window to partner, made the first time, and downloads the partner's player
		/// information while it is missing, at most three times.
		/// </summary>
		private FormChat OpenChatSession(string partner)
		{
			FormChat chat;
			if (!ChatWindows.TryGetValue(partner, out chat))
			{
				chat = new FormChat(GuildSelect);
				chat.MainForm = this;
				chat.GuildChat = false;
				chat.Partner = partner;
				chat.WindowTitle = partner;
				ChatWindows.Add(partner, chat);
			}
			PlayerData pd = GetPlayerData(partner);
			chat.SetClassImages(ClassImages);
			chat.SetPlayerData(pd);
			if (pd.Level == 0 && pd.InfoTries < 3)
			{
				pd.InfoTries++;
				ThreadPool.QueueUserWorkItem(delegate { DownloadPlayerInfo(pd, chat); });
			}
			chat.Show();
			return chat;
		}

		private void DownloadPlayerInfo(PlayerData pd, FormChat chat)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				using (WebClient client = new WebClient())
					doc.LoadXml(client.DownloadString(Properties.Settings.Default.PlayerInfoUrl + Uri.EscapeDataString(pd.Name)));
				XmlElement el = doc.DocumentElement;
				BeginInvoke(new MethodInvoker(delegate
				{
					pd.Level = int.Parse(el.GetAttribute("level"));
					pd.Sex = el.GetAttribute("sex");
					pd.Race = el.GetAttribute("race");
					pd.Class = el.GetAttribute("class");
					pd.ClassId = int.Parse(el.GetAttribute("classid"));
					chat.SetPlayerData(pd);
				}));
			}
			catch (WebException) { }				// Level stays 0: "Could not download player information"
			catch (InvalidOperationException) { }	// the program closed meanwhile
		}

		public void SendGuildMessage(string text)
		{
			Writer.WriteLine("<guild>" + text + "</guild>");
			GuildChatWindow.AddMessage(PlayerName, text);
		}

		public void SendChatMessage(string partner, string text)
		{
			Writer.WriteLine("<tell to=\"" + SecurityElement.Escape(partner) + "\">" + text + "</tell>");
			ChatWindows[partner].AddMessage(PlayerName, text);
		}

		public void CloseChatSession(FormChat chat)
		{
			chat.Hide();
		}

		private void BNGuildChat_Click(object sender, EventArgs e)
		{
			GuildChatWindow.Show();
		}

		private void BNTell_Click(object sender, EventArgs e)
		{
			if (GetPlayerName.Execute() == DialogResult.OK)
				OpenChatSession(GetPlayerName.PlayerName);
		}

		private void LBMembers_DoubleClick(object sender, EventArgs e)
		{
			if (LBMembers.SelectedItem != null)
				OpenChatSession(((PlayerData)LBMembers.SelectedItem).Name);
		}

		private void BNViewItem_Click(object sender, EventArgs e)
		{
			ItemBrowser.ViewItem((int)NUDItemId.Value);
		}

		private void FormEQ2GuildChat_FormClosing(object sender, FormClosingEventArgs e)
		{
			foreach (FormChat chat in ChatWindows.Values)
			{
				chat.CanClose = true;
				chat.Close();
			}
			if (GuildChatWindow != null)
			{
				GuildChatWindow.CanClose = true;
				GuildChatWindow.Close();
			}
			ItemBrowser.CanClose = true;
			ItemBrowser.Close();
			if (Connection != null)
				Connection.Close();
		}
	}
}
