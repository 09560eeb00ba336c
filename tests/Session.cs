using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EQ2GuildChat.Tests
{
	/// <summary>
	/// Runs the program's windows against the stand-in server, started once on the tests' own ports.
	/// </summary>
	static class Session
	{
		static Session()
		{
			new ChatServer.ChatServer().Start(17780, 17781);
			Properties.Settings.Default["Port"] = 17780;
			Properties.Settings.Default["PlayerInfoUrl"] = "http://localhost:17781/player/";
			Properties.Settings.Default["ItemUrl"] = "http://localhost:17781/item/";
		}

		private static List<Form> Started = new List<Form>();

		/// <summary>
		/// Shows a main window as Program does, answering its guild dialog.
		/// </summary>
		public static FormEQ2GuildChat Start(string name, string guild)
		{
			Answer<FormGuildSelect>("BNOK", "TBPlayerName", name, "TBGuildName", guild);
			FormEQ2GuildChat main = new FormEQ2GuildChat();
			Started.Add(main);
			main.Show();
			return main;
		}

		/// <summary>
		/// Closes the main windows a test left open, and gives the server time to log them out.
		/// </summary>
		public static void CloseAll()
		{
			foreach (Form main in Started)
				if (!main.IsDisposed)
					main.Close();
			Started.Clear();
			System.Threading.Thread.Sleep(300);
		}

		/// <summary>
		/// Fills the next shown dialog of type T (text box name, text, ...) and clicks button.
		/// </summary>
		public static void Answer<T>(string button, params string[] texts) where T : Form
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
				if (form == null)
					return;
				timer.Dispose();
				for (int i = 0; i < texts.Length; i += 2)
					Find(form, texts[i]).Text = texts[i + 1];
				((Button)Find(form, button)).PerformClick();
			};
			timer.Start();
		}

		public static Control Find(Control parent, string name)
		{
			return parent.Controls.Find(name, true)[0];
		}

		public static void Click(Control parent, string button)
		{
			((Button)Find(parent, button)).PerformClick();
		}

		public static T Get<T>(object o, string field)
		{
			return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		public static FormChat Tell(FormEQ2GuildChat main, string partner)
		{
			FormChat chat;
			Get<Dictionary<string, FormChat>>(main, "ChatWindows").TryGetValue(partner, out chat);
			return chat;
		}

		/// <summary>
		/// Opens a tell window with the "Tell..." button, answering its name dialog.
		/// </summary>
		public static FormChat OpenTell(FormEQ2GuildChat main, string partner)
		{
			Answer<FormGetPlayerName>("BNOK", "TBPlayerName", partner);
			Click(main, "BNTell");
			return Tell(main, partner);
		}

		/// <summary>
		/// Types text into a chat window and clicks Send.
		/// </summary>
		public static void Say(FormChat chat, string text)
		{
			Find(chat, "ChatMsg").Text = text;
			Click(chat, "Send");
		}

		public static bool Logged(FormChat chat, string from, string text)
		{
			return chat != null && Get<List<ChatMessage>>(chat, "ChatLog").Any(m => m.From == from && m.Text == text);
		}

		public static void WaitFor(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!condition())
			{
				Assert.True(DateTime.Now < end, "timed out");
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}
	}
}
