/*
 * Holds one chat line. The sender and text are fixed at construction, along with the current time.
 * FromX, MsgX and MsgSize hold layout values that callers set after measuring the line.
 */
using System;
using System.Drawing;

namespace EQ2GuildChat
{
	class ChatMessage
	{
		private DateTime m_TimeStamp;
		public DateTime TimeStamp
		{
			get { return m_TimeStamp; }
		}
		private string m_From;
		public string From
		{
			get { return m_From; }
		}
		private string m_Text;
		public string Text
		{
			get { return m_Text; }
		}
		private int m_FromX;
		public int FromX
		{
			get { return m_FromX; }
			set { m_FromX = value; }
		}
		private int m_MsgX;
		public int MsgX
		{
			get { return m_MsgX; }
			set { m_MsgX = value; }
		}
		private Size m_MsgSize;
		public Size MsgSize
		{
			get { return m_MsgSize; }
			set { m_MsgSize = value; }
		}
		public ChatMessage(string From, string Text)
		{
			// DateTime.Now records the local time at creation.
			this.m_TimeStamp = DateTime.Now;
			this.m_From = From;
			this.m_Text = Text;
		}
	}
}
