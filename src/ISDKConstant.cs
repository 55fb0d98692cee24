/*
 * Holds the store server's base address and the relative path for each kind of request.
 */
namespace IVR
{	
	/// <summary>
	/// ISDK常量
	/// ISDK constant
	/// </summary>
	public class ISDKConstant{
		public static readonly string SERVER_IP = "http://www.vrstore.example";
		/// <summary>
		/// Each path starts with a slash and SERVER_IP has no trailing one, so joining them gives
		/// exactly one separator.
		/// </summary>
		public static readonly string USER_LOGIN_URL = "/user/login";
		public static readonly string USER_LOGOUT_URL = "/user/logout";
		public static readonly string VERIFY_LOGIN_URL = "/user/check_login";
		public static readonly string REFRESH_APP_LIST = "/applist";
		public static readonly string APP_INFO = "/appinfo";
		public static readonly string BUY_APP = "/app/buy";
		public static readonly string APP_DOWNLOAD = "/app/dl";
		public static readonly string PAYINFO = "/api/payinfo";
	}
}
