// Stand-in for the game's own PHP server (the CP/PHP/*.php scripts that Manager.AddURL names): an
// HTTP server on the loopback interface that has nothing for this player. It answers the scripts the
// game calls in the form their callers parse: the machine's current Unix time (a test may run it
// ahead), no ad priorities, registrations and notifications accepted, and no DLC, ownership,
// purchase, payment or voucher; only a test may have it take and pay Steam orders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// The game's server on 127.0.0.1 at a free port. Start points the game at it through the
/// GAME_SERVER_URL environment variable; Dispose stops it and clears the variable.
/// </summary>
public sealed class GameServer : IDisposable
{
	/// <summary>
	/// The environment variable Manager.AddURL takes the server's address from.
	/// </summary>
	public const string Setting = "GAME_SERVER_URL";

	private readonly HttpListener listener = new HttpListener();
	private readonly List<string> requests = new List<string>();
	private readonly TextWriter log;

	private GameServer(TextWriter log)
	{
		this.log = log;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		this.Url = "http://127.0.0.1:" + port;
		this.listener.Prefixes.Add(this.Url + "/");
		this.listener.Start();
		new Thread(this.Serve) { IsBackground = true, Name = "GameServer" }.Start();
	}

	/// <summary>
	/// The server's address, without the game's path.
	/// </summary>
	public string Url { get; private set; }

	/// <summary>
	/// How far the server's clock runs ahead of the machine's; a test sets it to let days pass.
	/// </summary>
	public TimeSpan Ahead { get; set; }

	/// <summary>
	/// Whether steam_purchase takes the order and steam_query reports it paid; a test sets it for
	/// a player who pays.
	/// </summary>
	public bool PaysOrders { get; set; }

	/// <summary>
	/// The Unix time of the last get_server_time answer; 0 before the first.
	/// </summary>
	public long UnixTime { get; private set; }


	/// <summary>
	/// The scripts the game asked for, in order (file names without the extension).
	/// </summary>
	public string[] Requests
	{
		get { lock (this.requests) return this.requests.ToArray(); }
	}

	/// <summary>
	/// Starts the server and points the game at it; log, if given, gets a line for every answer.
	/// </summary>
	public static GameServer Start(TextWriter log = null)
	{
		GameServer server = new GameServer(log);
		Environment.SetEnvironmentVariable(Setting, server.Url);
		return server;
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable(Setting, null);
		this.listener.Close();
	}

	private void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = this.listener.GetContext();
			}
			catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
			{
				return;
			}

			context.Request.InputStream.CopyTo(Stream.Null);
			string script = Path.GetFileNameWithoutExtension(context.Request.Url.AbsolutePath);
			lock (this.requests)
			{
				this.requests.Add(script);
			}
			string answer = this.Answer(script);
			if (this.log != null)
			{
				this.log.WriteLine("[GameServer] {0}: {1}", script, answer ?? "404");
			}
			byte[] body = Encoding.UTF8.GetBytes(answer ?? string.Empty);
			// Closing the server also ends the answer being written; the next GetContext returns.
			try
			{
				context.Response.StatusCode = answer == null ? 404 : 200;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
			catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
			{
			}
		}
	}

	private string Answer(string script)
	{
		switch (script)
		{
			case "get_server_time":
				this.UnixTime = DateTimeOffset.UtcNow.Add(this.Ahead).ToUnixTimeSeconds();
				return this.UnixTime.ToString();
			case "ads_prior_multiple_platform":
			case "validate_transaction":
				return string.Empty;
			case "set_userdata":
			case "notification_register_parse":
			case "notification_publish_parse":
			case "can_make_purchase":
				return "OK";
			case "steam_dlc":
				return "[]";
			case "steam_ownership":
			case "redeem_voucher":
				return "{}";
			case "steam_purchase" when this.PaysOrders:
				return "{\"response\":{\"result\":\"OK\",\"params\":{\"orderid\":1,\"transid\":1}}}";
			case "steam_query" when this.PaysOrders:
				return "{\"response\":{\"result\":\"OK\",\"params\":{\"status\":\"Succeeded\"}}}";
			case "steam_purchase":
				return "{\"response\":{\"result\":\"Failure\",\"params\":{\"orderid\":-1}}}";
			case "steam_query":
				return "{\"response\":{\"result\":\"OK\",\"params\":{\"status\":\"Failed\"}}}";
			default:
				return null;
		}
	}
}
