// Stand-in for the game's chat server and web site, which can't be had here. It relays guild
// messages and tells between the clients logged in to it (TCP, one XML element a line), and serves
// player information from players.txt and a small page for each item over HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace ChatServer
{
	/// <summary>
	/// Each accepted connection is read on its own background thread in Serve, and all of them
	/// share Clients under one lock, so a login, relay or logout is handled whole before another
	/// starts. A connection counts only after its login line; guild and tell lines before that, and
	/// any later login, are dropped. A line that is not well-formed XML ends the connection, and
	/// the finally block then announces it offline. HTTP requests are answered one at a time on a
	/// single thread.
	/// </summary>
	public class ChatServer
	{
		private class Client
		{
			public string Name;
			public string Guild;
			public StreamWriter Writer;
		}

		private List<Client> Clients = new List<Client>();
		private Dictionary<string, string> Players = new Dictionary<string, string>();
		private TcpListener Listener;
		private HttpListener Http;

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 7780;
			int httpPort = args.Length > 1 ? int.Parse(args[1]) : 7781;
			new ChatServer().Start(port, httpPort);
			Console.WriteLine("Chat server on 127.0.0.1:" + port + ", web site on http://localhost:" + httpPort + "/");
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start(int port, int httpPort)
		{
			// One character a line: name level sex race class classid
			foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "players.txt")))
			{
				string[] f = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (f.Length == 6)
					Players[f[0]] = "<player name=\"" + SecurityElement.Escape(f[0]) + "\" level=\"" + f[1] + "\" sex=\"" + f[2] + "\" race=\"" + f[3] + "\" class=\"" + f[4] + "\" classid=\"" + f[5] + "\"/>";
			}
			Listener = new TcpListener(IPAddress.Loopback, port);
			Listener.Start();
			Http = new HttpListener();
			Http.Prefixes.Add("http://localhost:" + httpPort + "/");
			Http.Start();
			Run(AcceptClients);
			Run(ServeHttp);
		}

		private static void Run(ThreadStart start)
		{
			Thread thread = new Thread(start);
			thread.IsBackground = true;
			thread.Start();
		}

		private void AcceptClients()
		{
			while (true)
			{
				TcpClient tcp = Listener.AcceptTcpClient();
				Run(delegate { Serve(tcp); });
			}
		}

		private static void Send(Client c, string line)
		{
			try
			{
				c.Writer.WriteLine(line);
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
		}

		private void Serve(TcpClient tcp)
		{
			Client me = null;
			try
			{
				StreamReader reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(line);
					XmlElement el = doc.DocumentElement;
					lock (Clients)
					{
						if (me == null && el.Name == "login")
						{
							me = new Client();
							me.Name = el.GetAttribute("name");
							me.Guild = el.GetAttribute("guild");
							me.Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false));
							me.Writer.AutoFlush = true;
							foreach (Client c in Clients)
							{
								if (c.Guild == me.Guild)
								{
									Send(me, "<online name=\"" + SecurityElement.Escape(c.Name) + "\"/>");
									Send(c, "<online name=\"" + SecurityElement.Escape(me.Name) + "\"/>");
								}
							}
							Clients.Add(me);
						}
						else if (me != null && el.Name == "guild")
						{
							foreach (Client c in Clients)
								if (c != me && c.Guild == me.Guild)
									Send(c, "<guild from=\"" + SecurityElement.Escape(me.Name) + "\">" + el.InnerXml + "</guild>");
						}
						else if (me != null && el.Name == "tell")
						{
							Client to = Clients.Find(delegate(Client c) { return c.Name == el.GetAttribute("to"); });
							if (to != null)
								Send(to, "<tell from=\"" + SecurityElement.Escape(me.Name) + "\">" + el.InnerXml + "</tell>");
							else
								Send(me, "<offline name=\"" + SecurityElement.Escape(el.GetAttribute("to")) + "\"/>");
						}
					}
				}
			}
			catch (IOException) { }
			catch (XmlException) { }
			finally
			{
				tcp.Close();
				lock (Clients)
				{
					if (me != null)
					{
						Clients.Remove(me);
						foreach (Client c in Clients)
							if (c.Guild == me.Guild)
								Send(c, "<offline name=\"" + SecurityElement.Escape(me.Name) + "\"/>");
					}
				}
			}
		}

		private void ServeHttp()
		{
			while (true)
			{
				HttpListenerContext context = Http.GetContext();
				string[] path = context.Request.Url.AbsolutePath.Split('/');
				string body = null;
				int itemId;
				if (path.Length == 3 && path[1] == "player" && Players.TryGetValue(Uri.UnescapeDataString(path[2]), out body))
					context.Response.ContentType = "text/xml";
				else if (path.Length == 3 && path[1] == "item" && int.TryParse(path[2], out itemId))
				{
					context.Response.ContentType = "text/html";
					body = "<html><head><title>Item " + itemId + "</title></head><body><h1>Item " + itemId + "</h1></body></html>";
				}
				if (body == null)
					context.Response.StatusCode = 404;
				else
				{
					byte[] bytes = Encoding.UTF8.GetBytes(body);
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				}
				context.Response.Close();
			}
		}
	}
}
