/*
 * Holds one app's store data in public fields. ISDKProperty.GetAppInfoByID creates one per app ID,
 * and ISDKHandler fills it from app list and app info replies.
 */
namespace IVR
{	
	/// <summary>
	/// App定義，用來存儲App的基本信息
	/// apk's define.save in class.you can get apk's info by App_ID
	/// </summary>
	public class ISDKAppItem
	{
		public string AppID;
		public string AppName;
		public string LogoURL;
		public string EName;// ENGLISH_NAME
		/// <summary>
		/// Integer fields read from a reply hold -1 when the key is missing or its value is not a
		/// number.
		/// </summary>
		public int AppType;
		public int PublistDate;
		public int DownloadCount;
		public int Price; 
		public int Ownship;
		public string DeveloperID;
		public string DeveloperName;
		public string Subject;
		public string Content;
		public string Volumn;
		public string ValidDevx;
		public string Version;
		public string VersionNO;
		public string Package;
		public string[] ScreenShots;
		public int HasInappPay; 
		public int Comfortable;
		public int Weight;
		public string SourceLocation;
		public string Index;
		public string OrderName;
		
		public int InstallDate;
		public int LastUpdateDate;
	}
}
