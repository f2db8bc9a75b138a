using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.MessageSet;

public class LobbyEventManager : MonoBehaviour
{
    MasterAgent Master;
    private NewLobbyManager LobbyManager;
    public GameObject Canvas;

    // Use this for initialization
    void Awake()
    {
        Master = MasterAgent.Instance;
        LobbyManager = GameObject.Find("NewLobbyManager").GetComponent<NewLobbyManager>();
    }
    public void Setting_Click()
    {
        Helper.PrefabLoad("Prefabs/Popup/Setting_Panel", Canvas);
    }

    public void InBox_Click()
    {
         
#if UNITY_ANDROID || UNITY_IOS
        if (Application.platform == RuntimePlatform.IPhonePlayer
           || Application.platform == RuntimePlatform.Android)
        {
            if (Master.GoogleAdMob.IsLoaded() == false)//Admop
            {
                Master.GoogleAdMob.Destroy();
                Master.SetGoogleInterstitialAd();
            }
        }
#endif
        GameObject load = Helper.PrefabLoad("Prefabs/Popup/InBox_Panel_test", Canvas);
        load.GetComponent<InBox_Panel>().Request_MessageList("NOTICE");

        if (UserInfo.isAdmop)
        {
#if UNITY_ANDROID || UNITY_IOS
            if (Application.platform == RuntimePlatform.IPhonePlayer
           || Application.platform == RuntimePlatform.Android)
            {
                if (Master.GoogleAdMob.IsLoaded() == false)//Admop
                {
                    Master.GoogleAdMob.Destroy();
                    Master.SetGoogleInterstitialAd();
                }
                Master.GoogleAdMob.Show();
            }
#endif
        }
    }

    public void Friend_Click()
    {
        Helper.PrefabLoad("Prefabs/Popup/Friend_Panel_Test", Canvas);
    }

    public void Mission_Click()
    {
        Helper.PrefabLoad("Prefabs/Popup/Mission_Panel", Canvas);
    }

    public void Profile_Click()
    {
        Helper.PrefabLoad("Prefabs/Popup/UserProfile_Panel", Canvas);
    }

    public void UserImage_Click(Text obj)
    {
        Helper.ShowProfilePopup(obj);
    }

    public void PlayNow_Click()
    {
        Helper.PrefabLoad("Prefabs/Popup/SelectRoom_Panel", Canvas);
    }

    public void MiniSlot_Click()
    {
        Helper.PrefabLoad("Prefabs/Popup/MiniSlot", Canvas);
    }

    public void LimitIcon_Click()
    {
        GameObject load = Helper.PrefabLoad("Prefabs/Popup/Shop_Panel", Canvas);
        load.GetComponent<ShopPopup>().InitShopInfo(false);
    }

    public void HowToPlay_Click()
    {
        Helper.PrefabLoad("Prefabs/Popup/New_Tutorial_Panel", Canvas);
    }

    public void Reward_Click() //초대이벤트
    {
#if UNITY_ANDROID || UNITY_IOS
        if (Application.platform == RuntimePlatform.IPhonePlayer && Global.TargetServer == Global.TargetServerType.STAGE)
            return; //스테이지에선 리워드 테스트안함
#endif

        Master.HttpSend<RES_UserProfile>("api/status", false, new REQ_ApiStatus("Reward"),
                    delegate(RES_UserProfile res)
                    {
                        if (res.code == "MAIANTENANCE")
                        {
                            Helper.ShowModalPopup(ScriptLocalization.Get("notice.RewardMaiantenance"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
                        }
                        else
                        {
                            Helper.PrefabLoad("Prefabs/Popup/VipReward_Panel", Canvas);
                        }
                    });        
    }

    public void Megaphone_Click()
    {
        Helper.PrefabLoad("Prefabs/Popup/Megaphone_Panel", Canvas);
    }

    public void GradeIcon_Click()
    {
        Helper.PrefabLoad("Prefabs/Popup/VIP_Panel", Canvas);
    }

    public void LeaderBoard_Click()
    {
        GameObject load = Helper.PrefabLoad("Prefabs/Popup/LeaderBoard_Panel", Canvas);
    }

    public void Shop_Click()
    {
        GameObject load = Helper.PrefabLoad("Prefabs/Popup/Shop_Panel", Canvas);
        load.GetComponent<ShopPopup>().InitShopInfo(false);
    }

    public void Notice_Click()
    {
        Master.NaverPlugOpen(true);
    }
}
