/*
 * Drives real main windows against the chat server that Session starts, two clients at a time, and
 * checks what lands in their chat logs, member lists and dialogs. Replies from the server arrive
 * through the background reader and BeginInvoke, so those checks go through Session.WaitFor, whose
 * DoEvents loop lets the queued handlers run. What the sender does itself, such as logging its own
 * message or counting a download try, is checked straight away.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace EQ2GuildChat.Tests
{
	public class ChatTests : IDisposable
	{
		public void Dispose()
		{
			Session.CloseAll();
		}

		[Fact]
		public void GuildMessageReachesTheOtherMemberIntact()
		{
			FormEQ2GuildChat a = Session.Start("Aranel", "Lions"), b = Session.Start("Borik", "Lions");
			FormChat ga = Session.Get<FormChat>(a, "GuildChatWindow"), gb = Session.Get<FormChat>(b, "GuildChatWindow");
			// The server relays only to clients already in its list, so saying anything before
			// Borik's login has been processed could lose the message.
			Session.WaitFor(() => Session.Logged(ga, "", "Borik is online"));
			// The text holds every character that XML treats specially plus an already escaped
			// entity, so it arrives unchanged only if escaping on the way out and unescaping on
			// the way in match exactly.
			string text = "a & b < c > d \" e ' f &amp;";
			Session.Say(ga, text);
			// SendGuildMessage logs the sender's own copy synchronously, so no waiting is needed
			// here.
			Assert.True(Session.Logged(ga, "Aranel", text));
			Session.WaitFor(() => Session.Logged(gb, "Aranel", text));
		}

		[Fact]
		public void MemberListFollowsLoginAndQuit()
		{
			FormEQ2GuildChat a = Session.Start("Aranel", "Lions"), b = Session.Start("Borik", "Lions");
			ListBox members = (ListBox)Session.Find(b, "LBMembers");
			// On login the server sends the newcomer one online line for each member of the guild
			// who is already present, so Borik's list holds exactly Aranel.
			Session.WaitFor(() => members.Items.Count == 1);
			Assert.Equal("Aranel", members.Items[0].ToString());
			// Closing the main window closes its connection, which makes the server remove Aranel
			// and send offline to the rest of the guild.
			a.Close();
			FormChat gb = Session.Get<FormChat>(b, "GuildChatWindow");
			Session.WaitFor(() => Session.Logged(gb, "", "Aranel is offline"));
			Assert.Empty(members.Items);
		}

		[Fact]
		public void ClosedChatWindowHidesAndReturnsWithItsLog()
		{
			FormEQ2GuildChat a = Session.Start("Aranel", "Lions"), b = Session.Start("Borik", "Lions");
			FormChat ga = Session.Get<FormChat>(a, "GuildChatWindow"), gb = Session.Get<FormChat>(b, "GuildChatWindow");
			Session.WaitFor(() => Session.Logged(gb, "", "Aranel is online"));
			// A chat window that is only closed by the user hides and keeps its log; ShowMessage
			// shows it again when the next message arrives.
			gb.Close();
			Assert.False(gb.Visible);
			Session.Say(ga, "back");
			Session.WaitFor(() => Session.Logged(gb, "Aranel", "back"));
			Assert.True(gb.Visible);
			Assert.True(Session.Logged(gb, "", "Aranel is online"));
			b.Close();
			// Closing the main window sets CanClose first, so this time the chat window really
			// closes and is disposed.
			Assert.True(gb.IsDisposed);
		}

		[Fact]
		public void TellOpensAWindowOnTheOtherSide()
		{
			// The server finds the target of a tell by name across all clients, so the players are
			// deliberately put in different guilds.
			FormEQ2GuildChat a = Session.Start("Aranel", "Lions"), b = Session.Start("Borik", "Wolves");
			Session.Say(Session.OpenTell(a, "Borik"), "psst");
			Session.WaitFor(() => Session.Logged(Session.Tell(b, "Aranel"), "Aranel", "psst"));
			Assert.True(Session.Tell(b, "Aranel").Visible);
			Assert.Equal("Aranel", Session.Tell(b, "Aranel").Partner);
		}

		[Fact]
		public void TellToNobodyOnlineSaysOffline()
		{
			FormEQ2GuildChat a = Session.Start("Aranel", "Lions");
			FormChat chat = Session.OpenTell(a, "Nobody");
			Session.Say(chat, "hello?");
			// The server answers a tell to a name that is not logged in with an offline line,
			// which HandleLine writes into the open tell window for that name.
			Session.WaitFor(() => Session.Logged(chat, "", "Nobody is offline"));
		}

		[Fact]
		public void TellWindowShowsThePartnersPlayerInformation()
		{
			FormEQ2GuildChat a = Session.Start("Aranel", "Lions");
			PlayerData pd = Session.Get<PlayerData>(Session.OpenTell(a, "Borik"), "pd");
			// Expects the server's player data for Borik to give level 42; anything above 0 ends
			// the download retries.
			Session.WaitFor(() => pd.Level == 42);
			Assert.Equal("Male Dwarf Warrior 1", pd.Sex + " " + pd.Race + " " + pd.Class + " " + pd.ClassId);
		}

		[Fact]
		public void UnknownPlayerInformationIsTriedThreeTimes()
		{
			FormEQ2GuildChat a = Session.Start("Aranel", "Lions");
			// OpenChatSession raises InfoTries before queueing a download and only while Level is
			// 0 and InfoTries is below 3, so five opens give 3; every download of an unknown name
			// gets a 404 and leaves Level at 0.
			for (int i = 0; i < 5; i++)
				Session.OpenTell(a, "Nobody").Close();
			PlayerData pd = Session.Get<Dictionary<string, PlayerData>>(a, "Players")["Nobody"];
			Assert.Equal(3, pd.InfoTries);
			Assert.Equal(0, pd.Level);
		}

		[Fact]
		public void ViewItemShowsTheBrowserAndClosingHidesIt()
		{
			FormEQ2GuildChat a = Session.Start("Aranel", "Lions");
			FormItemBrowser browser = Session.Get<FormItemBrowser>(a, "ItemBrowser");
			((NumericUpDown)Session.Find(a, "NUDItemId")).Value = 42;
			Session.Click(a, "BNViewItem");
			Assert.True(browser.Visible);
			browser.Close();
			Assert.False(browser.Visible);
			Session.Click(a, "BNViewItem");
			Assert.True(browser.Visible);
			a.Close();
			Assert.True(browser.IsDisposed);
		}

		[Fact]
		public void CancelAtStartEndsTheProgram()
		{
			// The timer clicks Cancel once the dialog opened by the Load handler is visible; Load
			// then calls Close, so the form is disposed before Show returns.
			Session.Answer<FormGuildSelect>("BNCancel");
			FormEQ2GuildChat main = new FormEQ2GuildChat();
			main.Show();
			Assert.True(main.IsDisposed);
		}

		[Fact]
		public void LongMessageTakesMoreHeightThanAShortOne()
		{
			FormGuildSelect gs = new FormGuildSelect();
			string text = string.Concat(Enumerable.Repeat("word ", 40));
			// With a null Graphics DrawString only measures; forty words at width 200 wrap onto
			// several lines, while one word fits on one.
			Assert.True(gs.DrawString(text, 200, null, 0, 0, null) > gs.DrawString("word", 200, null, 0, 0, null));
		}

		[Fact]
		public void GuildDialogOkStaysDisabledWhileANameIsMissing()
		{
			FormGuildSelect gs = new FormGuildSelect();
			Control ok = Session.Find(gs, "BNOK");
			Session.Find(gs, "TBPlayerName").Text = "Aranel";
			Assert.False(ok.Enabled);
			Session.Find(gs, "TBGuildName").Text = "Lions";
			Assert.True(ok.Enabled);
			Session.Find(gs, "TBPlayerName").Text = "";
			Assert.False(ok.Enabled);
		}

		[Fact]
		public void BackgroundPaintsATallBitmap()
		{
			BmpAccel accel = new BmpAccel();
			accel.bitmap = new Bitmap(8, 40, PixelFormat.Format24bppRgb);
			typeof(BmpAccel).GetMethod("PaintBackground", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(accel, new object[] { Color.Black });
			// The mask drops the alpha byte, so only the red, green and blue of each painted pixel
			// are compared.
			Assert.Equal(0xe3efe1, accel.bitmap.GetPixel(3, 0).ToArgb() & 0xffffff);
			Assert.Equal(0x7fb1fa, accel.bitmap.GetPixel(7, 2).ToArgb() & 0xffffff);
			Assert.Equal(0x11469f, accel.bitmap.GetPixel(7, 37).ToArgb() & 0xffffff);
		}
	}
}
