using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using com.nortavio.vr.isdk;
using IVR;
using UnityEngine;
using Xunit;

// the SDK keeps static state
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs through ISDK, ISDKPoster and the handler, joined as the example joins them,
/// against the store server stand-in on a free loopback port
/// </summary>
public class ISDKTests : IDisposable
{
	private const string FREE_APP_URL = "http://127.0.0.1/dl/spacewalk.apk";
	/// <summary>
	/// A fresh file name for each instance, so no saved login carries over from one test to the
	/// next.
	/// </summary>
	private string m_Database = Path.Combine(Path.GetTempPath(), "isdk-test-" + Guid.NewGuid() + ".json");
	private List<string> m_Answers = new List<string>();
	private HttpListener m_Server;
	private string m_ServerUrl;

	public ISDKTests()
	{
		// This is set before any ISDKPropertyAdapter is built, because the adapter reads the
		// variable in its field initializer.
		Environment.SetEnvironmentVariable("ISDK_USER_DB", m_Database);
		Environment.SetEnvironmentVariable("ISDK_ANDROID_ID", null);
		ISDKCallback.RegisterRespondCallback(OnRespond);
	}

	public void Dispose()
	{
		ISDKCallback.UnregisterRespondCallback(OnRespond);
		if (null != m_Server)
		{
			m_Server.Stop();
		}
		File.Delete(m_Database);
	}

	private void OnRespond(ISDK.PostMsgType eType, int result_code)
	{
		m_Answers.Add(eType + " " + result_code);
	}

	/// <summary>
	/// Binding port 0 lets the system pick an unused port, which is read back and then released for
	/// the caller to use.
	/// </summary>
	private static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	private ISDK StartWithServer()
	{
		// Later calls reuse the running server and url and only reset the scene, so Awake runs
		// again against the same database file.
		if (null == m_Server)
		{
			int port = FreePort();
			m_Server = StoreServer.Start(port);
			m_ServerUrl = "http://127.0.0.1:" + port;
		}
		return Example.Start(m_ServerUrl);
	}

	/// <summary>
	/// Answers are cleared first, so assertions see only this job's callbacks, including follow-up
	/// requests that the job sets off, such as pay info after login.
	/// </summary>
	private void Run(Action job)
	{
		m_Answers.Clear();
		job();
		Example.RunUntilAnswered();
	}

	private ISDK LoggedIn()
	{
		ISDK sdk = StartWithServer();
		Run(() => sdk.DoLogin("alice", "alice-pw"));
		return sdk;
	}

	[Fact]
	public void StartRestoresEachSavedFieldIntoItsOwnPropertyField()
	{
		// Written straight to the database before Start, so Awake has a saved row to restore. The
		// row is "1", user, pass, cookie, then the eight info fields, and each one must land in
		// its own property field.
		ISDKPropertyAdapter device = new ISDKPropertyAdapter(null);
		int id = device.SetUser("user", "pass", "sid=cookie");
		device.SetInfo(id.ToString(), "mobile", "email", "name", "uid", "photo", "big", "addr", "pay");

		ISDKProperty property = Example.Start("http://127.0.0.1:1").Property;

		Assert.True(property.IsLogin);
		ISDKUserInfo info = property.UserInfo;
		Assert.Equal(new[] { id.ToString(), "user", "pass", "sid=cookie", "mobile", "email", "name", "uid", "photo", "big", "addr", "pay" },
			new[] { property.ColumnID, property.Username, property.Password, property.Cookie, info.Mobile, info.Email, info.Name, info.UserID, info.Photo, info.BigPhoto, info.Address, info.AlipayUserID });
	}

	[Fact]
	public void DeviceIdIsTheAndroidIdElseSystemInfo()
	{
		Example.Start("http://127.0.0.1:1");
		// With ISDK_ANDROID_ID cleared, the adapter gives an empty id, and the result falls back
		// to the machine id.
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, ISDKAndroidHelper.GetDeviceID());
		Environment.SetEnvironmentVariable("ISDK_ANDROID_ID", "android-42");
		Assert.Equal("android-42", ISDKAndroidHelper.GetDeviceID());
	}

	[Fact]
	public void ServerFailuresAnswer500()
	{
		// no server at the address
		ISDK sdk = Example.Start("http://127.0.0.1:" + FreePort());
		Run(sdk.RefreshAppList);
		Assert.Equal(new[] { "PMT_REFRESH_APP_LIST 500" }, m_Answers);

		// a reply that is not JSON
		sdk.ServerIP = "http://127.0.0.1:" + FreePort();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(sdk.ServerIP + "/");
		listener.Start();
		// Answers the one request with status 200 and a non-JSON body, so the 500 comes from the
		// parse and not from the HTTP status.
		listener.BeginGetContext(result =>
		{
			HttpListenerContext context = listener.EndGetContext(result);
			byte[] body = Encoding.UTF8.GetBytes("<html>not json</html>");
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}, null);
		Run(sdk.RefreshAppList);
		listener.Stop();
		Assert.Equal(new[] { "PMT_REFRESH_APP_LIST 500" }, m_Answers);

		// a server that takes the request and never answers
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		sdk.ServerIP = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port;
		ISDKPoster.Instance.SetTimeOut(0.5F);
		Run(sdk.VerifyLogin);
		silent.Stop();
		Assert.Equal(new[] { "PMT_VERIFY_LOGIN 500" }, m_Answers);
	}

	[Fact]
	public void LoginSavesTheLoginAndFetchesThePayInfo()
	{
		ISDK sdk = LoggedIn();

		Assert.Equal(new[] { "PMT_LOGIN 200", "PMT_PAYINFO 200" }, m_Answers);
		Assert.True(sdk.Property.IsLogin);
		Assert.Equal("Alice", sdk.Property.UserInfo.Name);
		Assert.Equal("1 Garden Road", sdk.Property.UserInfo.Address);
		Assert.Equal("2088000000000001", sdk.Property.UserInfo.AlipayUserID);
		// the next start restores it, pay info included
		ISDKProperty restored = StartWithServer().Property;
		Assert.True(restored.IsLogin);
		Assert.Equal(new[] { "alice", "alice-pw", sdk.Property.Cookie, "2088000000000001" },
			new[] { restored.Username, restored.Password, restored.Cookie, restored.UserInfo.AlipayUserID });

		// a user with no photo, which the server sends as null
		sdk = StartWithServer();
		Run(() => sdk.DoLogin("bob", "bob-pw"));
		Assert.Equal(new[] { "PMT_LOGIN 200", "PMT_PAYINFO 200" }, m_Answers);
		Assert.Equal(new[] { "Bob", null }, new[] { sdk.Property.UserInfo.Name, sdk.Property.UserInfo.Photo });
	}

	[Theory]
	[InlineData("alice", "wrong", 403)]
	[InlineData("nobody", "alice-pw", 404)]
	public void FailedLoginStaysLoggedOut(string username, string password, int code)
	{
		ISDK sdk = StartWithServer();
		Run(() => sdk.DoLogin(username, password));

		Assert.Equal(new[] { "PMT_LOGIN " + code }, m_Answers);
		Assert.False(sdk.Property.IsLogin);
		// A failed login must leave no database file behind.
		Assert.False(File.Exists(m_Database));
	}

	[Fact]
	public void VerifyLoginLogsInAgainWhenTheSessionIsGone()
	{
		ISDK sdk = LoggedIn();
		Run(sdk.VerifyLogin);
		Assert.Equal(new[] { "PMT_VERIFY_LOGIN 200" }, m_Answers);

		// a saved login whose session the server does not know
		ISDKPropertyAdapter device = new ISDKPropertyAdapter(null);
		device.InitISDK();
		// The saved cookie is swapped for one the server never issued, so check_login answers 400,
		// and a new login with the saved name and password must follow.
		device.UpdateCookie("sid=gone");
		sdk = StartWithServer();
		Run(sdk.VerifyLogin);
		Assert.Equal(new[] { "PMT_VERIFY_LOGIN 400", "PMT_LOGIN 200", "PMT_PAYINFO 200" }, m_Answers);
		Assert.True(sdk.Property.IsLogin);
		Assert.NotEqual("sid=gone", sdk.Property.Cookie);
	}

	[Fact]
	public void LogoutDeletesTheSavedLogin()
	{
		ISDK sdk = LoggedIn();
		Run(sdk.Logout);

		Assert.Equal(new[] { "PMT_LOGOUT 200" }, m_Answers);
		Assert.False(sdk.Property.IsLogin);
		Assert.False(StartWithServer().Property.IsLogin);
	}

	[Fact]
	public void AppListAndAppInfo()
	{
		ISDK sdk = StartWithServer();
		Run(sdk.RefreshAppList);
		// The order follows the apps in store.json, since /applist copies them in order.
		Assert.Equal(new[] { "Space Walk", "Deep Sea" }, sdk.Property.OnlineAppList.ConvertAll(app => app.AppName));

		Run(() => sdk.RequestAppInfo("1001"));
		ISDKAppItem item = sdk.Property.GetAppInfoByID("1001");
		Assert.Equal("Orbit Games", item.DeveloperName);
		Assert.Equal(new[] { "http://127.0.0.1/shot/1001_1.png", "http://127.0.0.1/shot/1001_2.png" }, item.ScreenShots);

		Run(() => sdk.RequestAppInfo("9999"));
		Assert.Equal(new[] { "PMT_APP_INFO 404" }, m_Answers);

		// no answer reaches a callback once it is unregistered
		ISDKCallback.UnregisterRespondCallback(OnRespond);
		Run(sdk.RefreshAppList);
		Assert.Empty(m_Answers);
	}

	[Fact]
	public void BuyIsUnpaidAndOnlyTheFreeAppDownloadsInOrder()
	{
		ISDK sdk = LoggedIn();
		// Three jobs are queued in one Run. The answers come back in queue order: buy is always
		// unpaid, 1001 downloads, and 1002 has a fee, so it gives 402.
		Run(() =>
		{
			sdk.BuyApp("1002");
			sdk.DownloadApp("1001");
			sdk.DownloadApp("1002");
		});

		Assert.Equal(new[] { "PMT_BUY_APP 402", "PMT_APP_DOWNLOAD 200", "PMT_APP_DOWNLOAD 402" }, m_Answers);
		// The 402 for 1002 came after the successful download, yet DownloadUri still holds the url
		// of 1001.
		Assert.Equal(FREE_APP_URL, sdk.Property.DownloadUri);
	}
}
