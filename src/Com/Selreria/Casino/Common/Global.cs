/*
 * Static configuration that depends on the server target and the running platform. TargetServer
 * selects the base, log, payment and share-image addresses. Application.platform selects the
 * client platform, social platform, purchase type, store link and store item codes. Each property
 * recomputes its value on every read, so changes to TargetServer or LocalServer take effect on the
 * next access.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Com.Selreria.Casino.Common
{
	public class Global
	{
		/// <summary>
		/// Defaults to PUBLISH; it should be assigned before the address properties are read, since
		/// each one branches on it.
		/// </summary>
		public static TargetServerType TargetServer = TargetServerType.PUBLISH;

		/// <summary>
		/// The LOCAL target's server: set by the start program and tests (the server stand-in on this machine).
		/// </summary>
		public static string LocalServer = "http://203.0.113.10";

		/// <summary>
		/// The settings agent's ClientVersion uses the first letter of the value's name, and these
		/// six names start with six different letters.
		/// </summary>
		public enum TargetServerType
		{
			DEV ,
			STAGE ,
			PUBLISH ,
			KIM ,
			TUTORIAL ,
			LOCAL
		}

		/// <summary>
		/// 기본 URL
		/// </summary>
		public static string BASE_URL
		{
			get
			{
				string url = string.Empty;
                bool isEditor = Application.platform == RuntimePlatform.WebGLPlayer;

				// Only LOCAL is built from LocalServer. TUTORIAL has no case of its own, so it
				// falls to the default branch and gets the DEV address.
				switch (TargetServer)
				{
					case TargetServerType.DEV:
						{
							url = "https://dev.casino-server.example:8443/selreria-casino-api/";
						}
						break;
					case TargetServerType.STAGE:
						{
							url = "https://stage.casino-server.example:9191/selreria-casino-api/";
						}
						break;
					case TargetServerType.KIM:
						{
							url = "http://192.168.0.105:8080/selreria-casino-api/";
						}
						break;
					case TargetServerType.LOCAL:
						{
							url = LocalServer + "/selreria-casino-api/";
						}
						break;
					case TargetServerType.PUBLISH:
						{
							if (Application.platform == RuntimePlatform.Android)
							{
								url = "https://api.casino-server.example/selreria-casino-api/";
							}
							else
							{
								url = "https://api.casino-server.example/selreria-casino-api/";
							}
						}
						break;
					default:
						{
							url = "https://dev.casino-server.example:8443/selreria-casino-api/";
						}
						break;
				}
				return url;
			}
		}

		public static string LOG_URL
		{
			get
			{
				// Targets other than STAGE, PUBLISH and LOCAL, such as KIM and TUTORIAL, keep this
				// DEV logger address.
				string url = "https://dev.casino-server.example:8443/selreria-casino-manager/logger";
				if (TargetServer == TargetServerType.STAGE)
				{
					url = "https://stage.casino-server.example/selreria-casino-manager/logger";
				}
				else if (TargetServer == TargetServerType.PUBLISH)
				{
					url = "http://203.0.113.20:8080/selreria-casino-manager/logger";
				}
				else if (TargetServer == TargetServerType.LOCAL)
				{
					url = LocalServer + "/selreria-casino-manager/logger";
				}

				return url;
			}
		}

		public static string FBPAY_URL
		{
			get
			{

				// Only STAGE and PUBLISH override this, so LOCAL, KIM and TUTORIAL get the DEV
				// address. The item code is meant to be appended after the trailing "itemCode=".
				string url = "https://dev.casino-server.example:8443/selreria-casino-api/canvas/productinfo?itemCode=";
				if (TargetServer == TargetServerType.STAGE)
				{
					url = "https://stage.casino-server.example/selreria-casino-api/canvas/productinfo?itemCode=";
				}
				else if (TargetServer == TargetServerType.PUBLISH)
				{
					url = "https://api.casino-server.example/selreria-casino-api/canvas/productinfo?itemCode=";
				}

				return url;
			}
		}

		public static string FBSharePhoto
		{
			get
			{

				// Same selection as FBPAY_URL: every target except STAGE and PUBLISH uses the DEV
				// image.
				string url = "https://dev.casino-server.example:8443/selreria-casino-api/resources/img/facebookConnect.png";

				if (TargetServer == TargetServerType.STAGE)
				{
					url = "https://stage.casino-server.example/selreria-casino-api/resources/img/facebookConnect.png";
				}
				else if (TargetServer == TargetServerType.PUBLISH)
				{
					url = "https://api.casino-server.example/selreria-casino-api/resources/img/facebookConnect.png";
				}

				return url;
			}
		}

		public static string ApplicationMarketURL
		{
			get
			{
				// Returns null on every platform except Android and iOS, so a caller can receive
				// no link at all.
				if (Application.platform == RuntimePlatform.Android)
					return "https://play.google.com/store/apps/details?id=com.selreria.pinoy.gameworld";
				else if (Application.platform == RuntimePlatform.IPhonePlayer)
					return "https://itunes.apple.com/app/tongitstayo/idAPP_STORE_ID?mt=8";
				else
					return null;
			}
		}

		public static CLIENT_PLATFORM GetCurrentClientPlatForm
		{
			get
			{
				// ANDROID is the fallback. Any platform other than iOS and the Windows or macOS
				// players, including the editor and WebGL, reports ANDROID, and the two desktop
				// players report FACEBOOK.
				var currentPlatForm = CLIENT_PLATFORM.ANDROID;            

				if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					currentPlatForm = CLIENT_PLATFORM.IOS;
				}
				else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
				{
					currentPlatForm = CLIENT_PLATFORM.FACEBOOK;
				}

				return currentPlatForm;					
			}
		}

		public static SOCIAL_PLATFORM GetSocialPlatform
		{
			get
			{
				// Same platform split as above: iOS gives GAMECENTER, the Windows and macOS
				// players give FACEBOOK, and everything else gives GOOGLE.
				var currentPlatForm = SOCIAL_PLATFORM.GOOGLE;
				if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					currentPlatForm = SOCIAL_PLATFORM.GAMECENTER;
				}
				else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
				{
					currentPlatForm = SOCIAL_PLATFORM.FACEBOOK;
				}
				return currentPlatForm;					
			}
		}

		public static BUYTYPE GetBuyType
		{
			get
			{
				// Same split again, so the purchase type always agrees with
				// GetCurrentClientPlatForm on a given platform.
				var _buyType = BUYTYPE.ANDROID;
				if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					_buyType = BUYTYPE.IOS;
				}
				else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
				{
					_buyType = BUYTYPE.FACEBOOK;
				}
				return _buyType;
			}
		}

        /// <summary>
        /// Converts a store item code for the current platform, shortening its three-digit number
        /// to two digits. On iOS "ai_" becomes "ii_" and "ac_" becomes "ic_", and on the Windows or
        /// macOS players they become "fi_" and "fc_". For example, "ac_007" gives "ic_07" on iOS.
        /// Codes outside ai_001 to ai_004 and ac_001 to ac_011, and every code on other platforms,
        /// come back unchanged.
        /// </summary>
        public static string GetItemId(string _itemId)
        {
            string _id = _itemId;
            // IOS 아이템 코드 구분
            if (Application.platform == RuntimePlatform.IPhonePlayer && _itemId == "ai_001") { _id = "ii_01"; }
            if (Application.platform == RuntimePlatform.IPhonePlayer && _itemId == "ai_002") { _id = "ii_02"; }
            if (Application.platform == RuntimePlatform.IPhonePlayer && _itemId == "ai_003") { _id = "ii_03"; }
            if (Application.platform == RuntimePlatform.IPhonePlayer && _itemId == "ai_004") { _id = "ii_04"; }
            if (Application.platform == RuntimePlatform.IPhonePlayer && _itemId == "ac_001") { _id = "ic_01"; }
            if (Application.platform == RuntimePlatform.IPhonePlayer && _itemId == "ac_002") { _id = "ic_02"; }
            if (Application.platform == RuntimePlatform.IPhonePlayer && _itemId == "ac_003") { _id = "ic_03"; }
            if (Application.platform == RuntimePlatform.IPhonePlayer && _itemId == "ac_004") { _id = "ic_04"; }
            if (Application.platform == RuntimePlatform.IPhonePlayer && _itemId == "ac_005") { _id = "ic_05"; }
            if (Application.platform == RuntimePlatform.IPhonePlayer && _itemId == "ac_006") { _id = "ic_06"; }
            if (Application.platform == RuntimePlatform.IPhonePlayer && _itemId == "ac_007") { _id = "ic_07"; }
            if (Application.platform == RuntimePlatform.IPhonePlayer && _itemId == "ac_008") { _id = "ic_08"; }
            if (Application.platform == RuntimePlatform.IPhonePlayer && _itemId == "ac_009") { _id = "ic_09"; }
            if (Application.platform == RuntimePlatform.IPhonePlayer && _itemId == "ac_010") { _id = "ic_10"; }
            if (Application.platform == RuntimePlatform.IPhonePlayer && _itemId == "ac_011") { _id = "ic_11"; }

            // 페이스북 아이템 코드 구분
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && _itemId == "ai_001") { _id = "fi_01"; }
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && _itemId == "ai_002") { _id = "fi_02"; }
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && _itemId == "ai_003") { _id = "fi_03"; }
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && _itemId == "ai_004") { _id = "fi_04"; }
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && _itemId == "ac_001") { _id = "fc_01"; }
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && _itemId == "ac_002") { _id = "fc_02"; }
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && _itemId == "ac_003") { _id = "fc_03"; }
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && _itemId == "ac_004") { _id = "fc_04"; }
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && _itemId == "ac_005") { _id = "fc_05"; }
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && _itemId == "ac_006") { _id = "fc_06"; }
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && _itemId == "ac_007") { _id = "fc_07"; }
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && _itemId == "ac_008") { _id = "fc_08"; }
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && _itemId == "ac_009") { _id = "fc_09"; }
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && _itemId == "ac_010") { _id = "fc_10"; }
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) && _itemId == "ac_011") { _id = "fc_11"; }
            return _id;
        }
    }
}
