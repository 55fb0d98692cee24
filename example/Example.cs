// The host's part: plays the Unity engine through stubs/UnityEngine with ISDKPoster and ISDK in its scene,
// and runs one job for each command read from standard input.
// Start: dotnet run --project example -- http://127.0.0.1:PORT
using System;
using System.Threading;
using IVR;
using UnityEngine;

public static class Example
{
	/// <summary>
	/// Adds ISDKPoster and ISDK to a new scene, ISDK pointed at the server
	/// </summary>
	public static ISDK Start(string server)
	{
		Engine.Clear();
		Engine.AddBehaviour<ISDKPoster>();
		ISDK sdk = Engine.AddBehaviour<ISDK>();
		sdk.ServerIP = server;
		return sdk;
	}

	/// <summary>
	/// Runs frames until the answer, and any request that it sets off, are back
	/// </summary>
	public static void RunUntilAnswered()
	{
		// a queued request starts in the Update of the frame after the one before it ends
		for (int idle = 0; idle < 2; )
		{
			idle = Engine.RunFrame() > 0 ? 0 : idle + 1;
			Thread.Sleep(10);
		}
	}

	public static void Main(string[] args)
	{
		ISDK sdk = Start(args[0]);
		ISDKCallback.RegisterRespondCallback((type, code) => Console.WriteLine("callback: " + type + " " + code));
		string line;
		while (null != (line = Console.ReadLine()))
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string command = words.Length > 0 ? words[0] : "";
			string arg = words.Length > 1 ? words[1] : "";
			switch (command)
			{
			case "login":
				sdk.DoLogin(arg, words.Length > 2 ? words[2] : "");
				break;
			case "logout":
				sdk.Logout();
				break;
			case "verify":
				sdk.VerifyLogin();
				break;
			case "applist":
				sdk.RefreshAppList();
				break;
			case "appinfo":
				sdk.RequestAppInfo(arg);
				break;
			case "buy":
				sdk.BuyApp(arg);
				break;
			case "download":
				sdk.DownloadApp(arg);
				break;
			case "payinfo":
				sdk.RequestUserPayInfo();
				break;
			case "deviceid":
				Console.WriteLine("device id: " + ISDKAndroidHelper.GetDeviceID());
				continue;
			case "timeout":
				ISDKPoster.Instance.SetTimeOut(float.Parse(arg));
				continue;
			default:
				Console.WriteLine("commands: login NAME PASSWORD, logout, verify, applist, appinfo ID, buy ID, download ID, payinfo, deviceid, timeout SECONDS");
				continue;
			}
			RunUntilAnswered();
			Print(command, arg, sdk.Property);
		}
	}

	// prints what the job changed on ISDK's property
	private static void Print(string command, string appID, ISDKProperty property)
	{
		ISDKAppItem item = property.OnlineAppList.Find(app => app.AppID == appID);
		switch (command)
		{
		case "applist":
			foreach (ISDKAppItem app in property.OnlineAppList)
			{
				Console.WriteLine("app " + app.AppID + ": " + app.AppName + ", fee " + app.Price);
			}
			break;
		case "appinfo":
		case "buy":
			if (null != item)
			{
				Console.WriteLine("app " + item.AppID + ": " + item.AppName + ", fee " + item.Price + ", owned " + item.Ownship
					+ ", by " + item.DeveloperName + ", " + item.Content + " screenshots: " + string.Join(" ", item.ScreenShots ?? new string[0]));
			}
			break;
		case "download":
			Console.WriteLine("download uri: " + property.DownloadUri);
			break;
		default:
			ISDKUserInfo info = property.UserInfo;
			Console.WriteLine("IsLogin: " + property.IsLogin + ", user " + property.Username + ": " + info.Name + ", id " + info.UserID
				+ ", mobile " + info.Mobile + ", email " + info.Email + ", address " + info.Address + ", alipay " + info.AlipayUserID);
			break;
		}
	}
}
