// Stand-in for the Android side of the device (not rebuilt): the activity, and the database of the saved login,
// kept as one row in a JSON file whose path is the setting ISDK_USER_DB (default: isdk_user.json in the temp folder).
// The device's Android id is the setting ISDK_ANDROID_ID, empty when unset.
using System;
using System.IO;
using System.Text.Json;

namespace com.unity3d.player
{
	/// <summary>
	/// The player, with its running activity
	/// </summary>
	public class UnityPlayer
	{
		public static object currentActivity = new object();
	}
}

namespace com.nortavio.vr.isdk
{
	/// <summary>
	/// The device database of the saved login: the row holds the USER_INDEX fields, then the INFO_INDEX fields
	/// </summary>
	public class ISDKPropertyAdapter
	{
		private const int INFO_START = 4;
		private string m_Path = Environment.GetEnvironmentVariable("ISDK_USER_DB") ?? Path.Combine(Path.GetTempPath(), "isdk_user.json");
		private string[] m_Row;

		public ISDKPropertyAdapter(object activity)
		{
		}

		/// <summary>
		/// Loads the saved row; true when a login is saved
		/// </summary>
		public bool InitISDK()
		{
			m_Row = File.Exists(m_Path) ? JsonSerializer.Deserialize<string[]>(File.ReadAllText(m_Path)) : null;
			return null != m_Row;
		}

		public string GetUser(int index)
		{
			return m_Row[index];
		}

		public string GetInfo(int index)
		{
			return m_Row[INFO_START + index];
		}

		/// <summary>
		/// Saves a new row of the login; returns its id
		/// </summary>
		public int SetUser(string username, string password, string cookie)
		{
			m_Row = new string[] { "1", username, password, cookie, "", "", "", "", "", "", "", "" };
			Save();
			return 1;
		}

		/// <summary>
		/// Saves the user info in the row of that id; returns the id, -1 when there is no such row
		/// </summary>
		public int SetInfo(string columnID, string mobile, string email, string name, string userID, string photo, string bigPhoto, string address, string payInfo)
		{
			if (null == m_Row || m_Row[0] != columnID)
			{
				return -1;
			}
			UpdateInfo(mobile, email, name, userID, photo, bigPhoto, address, payInfo);
			return int.Parse(columnID);
		}

		public bool UpdateCookie(string cookie)
		{
			if (null == m_Row)
			{
				return false;
			}
			m_Row[3] = cookie;
			Save();
			return true;
		}

		public bool UpdateInfo(string mobile, string email, string name, string userID, string photo, string bigPhoto, string address, string payInfo)
		{
			if (null == m_Row)
			{
				return false;
			}
			string[] info = { mobile, email, name, userID, photo, bigPhoto, address, payInfo };
			info.CopyTo(m_Row, INFO_START);
			Save();
			return true;
		}

		/// <summary>
		/// Deletes the saved row; true when there was one
		/// </summary>
		public bool DeleteUser()
		{
			bool saved = File.Exists(m_Path);
			File.Delete(m_Path);
			m_Row = null;
			return saved;
		}

		public string getDeviceID()
		{
			return Environment.GetEnvironmentVariable("ISDK_ANDROID_ID") ?? "";
		}

		private void Save()
		{
			File.WriteAllText(m_Path, JsonSerializer.Serialize(m_Row));
		}
	}
}
