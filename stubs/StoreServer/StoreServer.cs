// Stand-in for the app-store server (a game's server is not rebuilt): it answers the POST forms that ISDK sends,
// from the users and apps in store.json beside it, with its sessions in memory. It is also the billing stand-in:
// a purchase always answers unpaid, and nothing marks an app paid.
// Start: dotnet run --project stubs/StoreServer -- PORT   (listens on http://127.0.0.1:PORT/ alone)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

public static class StoreServer
{
	private const int UNPAID = 402;
	private static readonly string[] m_LoginFields = { "mobile", "email", "name", "user_id", "photo", "photo_big", "user_addr" };
	private static readonly string[] m_ListFields = { "app_id", "app_name", "logo_url", "e_name", "app_type", "publish_date", "download_count", "fee", "app_owned", "version", "version_no", "package", "weight" };

	public static void Main(string[] args)
	{
		Start(int.Parse(args[0]));
		Console.WriteLine("Store server listening on http://127.0.0.1:" + args[0] + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>
	/// Starts answering on http://127.0.0.1:PORT/ in the background
	/// </summary>
	public static HttpListener Start(int port)
	{
		JsonObject store = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "store.json"))).AsObject();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Thread thread = new Thread(() => Serve(listener, store));
		thread.IsBackground = true;
		thread.Start();
		return listener;
	}

	private static void Serve(HttpListener listener, JsonObject store)
	{
		// session token -> username
		Dictionary<string, string> sessions = new Dictionary<string, string>();
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return; // stopped
			}
			NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
			Cookie cookie = context.Request.Cookies["sid"];
			string username = null;
			if (null != cookie)
			{
				sessions.TryGetValue(cookie.Value, out username);
			}
			JsonObject reply = Answer(context.Request.Url.AbsolutePath, form, username, cookie, sessions, store, context.Response);
			byte[] body = Encoding.UTF8.GetBytes(reply.ToJsonString());
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	private static JsonObject Answer(string path, NameValueCollection form, string username, Cookie cookie,
		Dictionary<string, string> sessions, JsonObject store, HttpListenerResponse response)
	{
		JsonObject app = Find(store["apps"], "app_id", form["app_id"]);
		JsonObject reply = Reply(200, "ok");
		switch (path)
		{
		case "/user/login":
			JsonObject user = Find(store["users"], "username", form["username"]);
			if (null == user)
			{
				return Reply(404, "no such user");
			}
			if ((string)user["password"] != form["password"])
			{
				return Reply(403, "wrong password");
			}
			string token = Guid.NewGuid().ToString("N");
			sessions[token] = form["username"];
			response.AppendHeader("Set-Cookie", "sid=" + token);
			return Copy(reply, user, m_LoginFields);
		case "/user/check_login":
			return null == username ? Reply(400, "not logged in") : reply;
		case "/user/logout":
			if (null != cookie)
			{
				sessions.Remove(cookie.Value);
			}
			return reply;
		case "/applist":
			JsonArray list = new JsonArray();
			foreach (JsonNode each in store["apps"].AsArray())
			{
				list.Add(Copy(new JsonObject(), each.AsObject(), m_ListFields));
			}
			reply["applist"] = list;
			return reply;
		case "/appinfo":
			if (null == app)
			{
				return Reply(404, "no such app");
			}
			JsonObject info = app.DeepClone().AsObject();
			info.Remove("url");
			reply["appinfo"] = info;
			return reply;
		case "/app/buy":
			return null == username ? Reply(400, "not logged in") : Reply(UNPAID, "app not paid");
		case "/app/dl":
			if (null == app)
			{
				return Reply(404, "no such app");
			}
			if ((int)app["fee"] != 0)
			{
				return Reply(UNPAID, "app not paid");
			}
			reply["url"] = app["url"].DeepClone();
			return reply;
		case "/api/payinfo":
			if (null == username)
			{
				return Reply(400, "not logged in");
			}
			reply["sign_alipay_user_id"] = Find(store["users"], "username", username)["sign_alipay_user_id"].DeepClone();
			return reply;
		default:
			return Reply(404, "no such path");
		}
	}

	private static JsonObject Reply(int code, string msg)
	{
		return new JsonObject { ["code"] = code, ["msg"] = msg };
	}

	private static JsonObject Find(JsonNode list, string key, string value)
	{
		foreach (JsonNode each in list.AsArray())
		{
			if ((string)each[key] == value)
			{
				return each.AsObject();
			}
		}
		return null;
	}

	private static JsonObject Copy(JsonObject target, JsonObject source, string[] fields)
	{
		foreach (string field in fields)
		{
			target[field] = source[field]?.DeepClone();
		}
		return target;
	}
}
