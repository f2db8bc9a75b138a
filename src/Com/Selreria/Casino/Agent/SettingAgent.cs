/*
 * Holds the player's music, sound-effect, friend-online and in-game notification settings as
 * PlayerPrefs strings "true" or "false". The constructor reads the two sound flags back. The
 * public setters write them out, and the music setter also starts or stops audio through the
 * master agent. SetSound replays the backing values through those setters so their side effects
 * run again.
 */
using UnityEngine;
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.Agent
{
    public class SettingAgent : AbstractAgent
    {

        public string PreClientVersion = "1.1.11111";

        /// <summary>
        /// The constructor sets this to true, and load sets it to true when its stored entry is
        /// empty; a stored value is never copied into it.
        /// </summary>
        public bool IsNotificationInGame
        {
            get;set;
        }

        //게임 내 알림 ( true : 알림 받음 / false : 알림 받지 않음 );
        public SettingAgent(MasterAgent masterAgent) : base(masterAgent) 
        {
            // Any stored text other than exactly "true" reads as false, and a missing key defaults
            // to "true", so a first run starts with sound on.
            _IsSound = PlayerPrefs.GetString("IsSound_BGM", "true") == "true" ? true : false;
            _IsSoundEffect = PlayerPrefs.GetString("IsSound_Effect", "true") == "true" ? true : false;
			this.IsNotificationInGame = true;
        }

        public string Language { get; set; }

        /// <summary>
        /// These backing values skip the side effects of the matching properties, so assigning one
        /// directly changes neither audio nor PlayerPrefs.
        /// </summary>
        public bool _IsSound { get; set; }

        public bool _IsSoundEffect { get; set; }

		public bool _IsFriendOnline { get; set; }

        public bool IsSound
        {
            get { return _IsSound; }
            set
            {
                _IsSound = value;
                if (value == true)
                {
                    // Turning music on in the scene named "Room" returns before PlayAudio and
                    // before saving, so the flag changes in memory while the stored value stays as
                    // it was.
                    if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Room")
                    {
                        return;
                    }
                    Master.audioAgent.PlayAudio("bgm", 1f);
                    PlayerPrefs.SetString("IsSound_BGM", "true");
                }
                else
                {
                	Master.audioAgent.stopAudio ();
                    PlayerPrefs.SetString("IsSound_BGM", "false");
                }
            }
        }

        public bool IsSoundEffect
        {
            get { return _IsSoundEffect; }
            set
            {
                _IsSoundEffect = value;
                if (value == true)
                {
                    PlayerPrefs.SetString("IsSound_Effect", "true");
                }
                else
                {
                    PlayerPrefs.SetString("IsSound_Effect", "false");
                }
            }
        }

		public bool IsFriendOnline
		{
			get { return _IsFriendOnline; }
			set
			{
				_IsFriendOnline = value;
				if (value == true)
				{
					PlayerPrefs.SetString("IsFriendOnline", "true");
				}
				else
				{
					PlayerPrefs.SetString("IsFriendOnline", "false");
				}
			}
		}

        public void SetSound()
        {
            // Each self-assignment reruns a setter. For example, with _IsSound true outside "Room"
            // the music restarts and "true" is saved again, and with it false the audio is stopped
            // and "false" saved.
            IsSound = _IsSound;
            IsSoundEffect = _IsSoundEffect;
			IsFriendOnline = _IsFriendOnline;
        }
        //버전 표시
        public string ClientVersion
        {
            get
            {
                // Built as a platform letter, then the first letter of the TargetServer enum name,
                // then Application.version. For example, Android on PUBLISH with version 1.0.3
                // gives "AP1.0.3", and an unlisted platform such as the editor gets "U".
                string a = string.Empty;

                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        a = "A";
                        break;
                    case RuntimePlatform.IPhonePlayer:
                        a = "I";
                        break;
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.WindowsPlayer:
                        a = "F";
                        break;
                    default:
                        a = "U";
                        break;
                }
                a = a + Global.TargetServer.ToString().Substring(0, 1) + Application.version;
                return a;
            }
        }

		public void load()
		{
			// PlayerPrefs.GetString returns an empty string for a key that was never set, so these
			// steps only seed first-run defaults and leave existing entries alone.
			if (PlayerPrefs.GetString ("IsNotificationInGame") == string.Empty) {
				PlayerPrefs.SetString ("IsNotificationInGame", "true");
				IsNotificationInGame = true;
			}
            if(PlayerPrefs.GetString("IsSoundBGM") == string.Empty)
            {
                PlayerPrefs.SetString("IsSoundBGM", "true");
            }
		}
    }
}
