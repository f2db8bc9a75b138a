/*
 * Holds the signed-in player's session, profile, bonus and setting state as static fields shared
 * by the whole process, so any code can read or overwrite them without an instance. The properties
 * mostly pass straight through to private backing fields. The game server URL is worked out lazily
 * from the build's target server and the active scene, then cached. IsSigned reads the id and
 * access token, and ClearInfo resets them so that it returns false.
 */
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using Facebook.Unity;
using UnityEngine;

namespace Com.Selreria.Casino.Common
{
	public class UserInfo
	{
		private static long _userId;
		public static string userName;
		public static string uniqueId;
		public static int level;
		private static string _accessToken;
		private static string _gameServerUrl;
		public static long remainBonusTime;
		public static int remainBonusCount;
		public static int totalBonusCount;
		public static long totalBonusTime;
		public static bool isFacebookConnect;
		public static bool isSocialLogin;
		public static string email;
		public static string imageUrl;
		public static CLIENT_PLATFORM clientPlatform;
		public static long userChip
		{
			get
			{
				return _userChip;
			}
			set
			{
				_userChip = value;
			}
		}

		/// <summary>
		/// 버전체크(임시)
		/// </summary>
		public static string ClientVersion;
		/// <summary>
		/// 해당유저가 광고를 클릭 했는지 체크
		/// </summary>
		public static bool isAdmop;

		/// <summary>
		/// 로비에서 네이버 플러그 출력여부
		/// </summary>
		public static bool isLobbyNaverPlug;

		private static long _userChip;
		
		public static string userGrade;
		public static string apiWebsocketUrl;
		public static bool isUpdateUserGrade;
		public static bool isLoginVipPoint;
		public static bool isNewPlayer;
        public static bool isInsider;
        public static bool isKoreaIp;

        public static string tableId;
		//Setting info
		public static bool isSound;
		public static bool isSoundEffect;
		public static bool isFriendNotification;
		public static bool isNewLogin;

		public static string DeviceId;
		public static string FBAccessToken;
		
		public static long userId
		{
			get
			{   
				return _userId;
			}
			
			set
			{
				_userId = value;
			}
		}

		public static bool isSignUp;
		/// <summary>
		/// User Access Token
		/// </summary>
		public static string accessToken
		{
			get
			{
				return _accessToken;
			}
			
			set
			{
				_accessToken = value;
			}
		}

		public static string gameServerUrl
		{
			get
			{
				// An empty or null value means not yet resolved, so setting it to empty forces
				// this selection to run again on the next read. If the target matches none of the
				// four branches, the value stays null, is returned as null and is resolved again
				// on the next read.
				if (string.IsNullOrEmpty(_gameServerUrl))
				{
					if (Global.TargetServer == Global.TargetServerType.PUBLISH)
					{
						_gameServerUrl = "wss://203.0.113.30:8080/selreria-casino-tongit/tongit";
					}
					else if (Global.TargetServer == Global.TargetServerType.DEV)
					{
						_gameServerUrl = "wss://dev.casino-server.example:8443/selreria-casino-tongit/tongit";
					}
					else if (Global.TargetServer == Global.TargetServerType.STAGE)
					{
						_gameServerUrl = "ws://stage.casino-server.example:91/selreria-casino-tongit/tongit";
					}
					else if(Global.TargetServer == Global.TargetServerType.LOCAL)
                    {
                        _gameServerUrl = "ws://localhost:8080/selreria-casino-tongit/tongit";
                    }

                    //게임 블랙잭
                    if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Pontoon")
                    {
                        // The null-conditional keeps an unmatched target as null instead of
                        // throwing.
                        _gameServerUrl = _gameServerUrl?.Replace("selreria-casino-tongit/tongit", "selreria-casino-pontoon/pontoon");
                    }
				}
				return _gameServerUrl;

			}
			set
			{
				_gameServerUrl = value;
			}
		}

		private static string _token = string.Empty;

		public static string token
		{
			get
			{
				// Only the DEV target replaces an empty token with a fixed default on read. Other
				// targets return the stored value, which starts as empty.
				if (Global.TargetServer == Global.TargetServerType.DEV)
				{
					if (string.IsNullOrEmpty(_token))
						_token = "27";
				}

				return _token;
			}
			set
			{
				_token = value;
			}
		}

		/// <summary>
		/// Check User Sign State
		/// </summary>
		/// <returns></returns>
		public static bool IsSigned()
		{
			// Both conditions are needed, so the long.MinValue id written by ClearInfo makes this
			// false even if a token remains.
			if (userId > 0 && !string.IsNullOrEmpty(accessToken))
			{
				return true;
			}
			return false;
		}

		public static void ClearInfo()
		{
			userId = long.MinValue;
			userName = string.Empty;
			uniqueId = string.Empty;
			level = int.MinValue;
			accessToken = string.Empty;
			// Empty rather than null makes the getter resolve the URL again on its next read.
			gameServerUrl = string.Empty;
			remainBonusTime = long.MinValue;
			remainBonusCount = int.MinValue;
			isFacebookConnect = false;
			email = string.Empty;
			imageUrl = string.Empty;
			// Fields not assigned here, such as token, isSocialLogin and the setting flags, keep
			// their current values.
			clientPlatform = CLIENT_PLATFORM.ANDROID;
			userChip = long.MinValue;
			apiWebsocketUrl = string.Empty;
			isNewLogin = false;
		}
	}
}
