/*
 * Fills one mission row from a MissionList record and handles claiming its reward, either directly
 * or after a Facebook share. InitMissionItem must run first, because it stores the record and the
 * owning panel that every later handler reads. A claim posts to mission/accept. On OK it updates
 * UserInfo.userChip, floats a chip label, spins the accept button, then swaps it for the complete
 * button and raises the panel's completed count. The share path may first link the Facebook
 * account through social/connect, and on a user change it resets login data and returns to the
 * Login scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;
using Facebook.Unity;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;

public class MissionItem : MonoBehaviour {
    MasterAgent Master;
    GameObject Lobby;
    public Sprite[] IconImageList;
    public Sprite[] IconTextList;
    public Sprite[] GiftIconList;
    public GameObject[] RateUs_ButtonList;
    public GameObject[] Submit_ButtonList;
    public GameObject[] Accept_ButtonList;
    public GameObject Complete_Button;
    public Image IconImage;
    public Image IconText;
    public Text TitleText;
    public Text DescriptionText;
    public Slider Slider;
    public Text SliderCountText;
    public Image RewardImage;
    public Text RewardValueText;
    public Text RewardText;
    // member variable
    public int Status = 0;
    /// <summary>
    /// Mission record from InitMissionItem; the handlers read its missionType, title, description
    /// and imageUrl.
    /// </summary>
    MissionList Data;
    GameObject MissionPanel;
    /// <summary>
    /// In this class Accept_ButtonList is indexed only with ON, so element 1 is the object the
    /// handlers enable, animate and hide.
    /// </summary>
    const int OFF = 0;
    const int ON = 1;

    /// <summary>
    /// Server strings matched exactly in the switches of InitMissionItem; a value not listed falls
    /// through to index 0.
    /// </summary>
    const string PLAY = "PLAY";
    const string TONGIT = "TONGIT";
    const string BIGPOTWON = "BIGPOTWON";
    const string LOST = "LOST";
    const string WIN = "WIN";
    const string FOURCARD = "FOURCARD";
    const string BONUSCARD = "BONUSCARD";
    const string LOGIN = "LOGIN";
    const string WINCHIP = "WINCHIP";
    const string CHIP = "CHIP";
    const string VIP = "VIP";
    const string ITEM = "ITEM";
    // Use this for initialization
    void Awake() {
        Master = MasterAgent.Instance;
        Lobby = GameObject.Find("NewLobbyManager");
    }

    public void InitMissionItem(MissionList data, GameObject missionPanel) {
        Data = data;
        MissionPanel = missionPanel;
        // One index serves both IconImageList and IconTextList, so the two arrays must stay
        // aligned and hold at least 14 entries. For example, WINCHIP selects element 12 of each,
        // and an unlisted type keeps 0.
        int iconIndex = 0;
        switch (Data.missionType) {
            case PLAY: iconIndex = 2; break;
            case TONGIT: iconIndex = 3; break;
            case BIGPOTWON: iconIndex = 4; break;
            case LOST: iconIndex = 5; break;
            case WIN: iconIndex = 6; break;
            case FOURCARD: iconIndex = 7; break;
            case BONUSCARD: iconIndex = 8; break;
            case WINCHIP: iconIndex = 12; break;
            case LOGIN: iconIndex = 13; break;
        }
        IconImage.sprite = IconImageList[iconIndex];
        IconText.sprite = IconTextList[iconIndex];
        TitleText.text = Data.title;
        DescriptionText.text = Data.description;
        // The slider's maximum is set before its value because Unity clamps value to the current
        // range; in the other order a count above the old maximum would be cut down.
        SliderCountText.text = Data.currentCount.FormatComma() + "/" + Data.totalCount.FormatComma();
        Slider.maxValue = Data.totalCount;
        Slider.value = (float)Data.currentCount;
        int iconIndex2 = 0;
        string rewardText = string.Empty;
        // An unknown giftType leaves the sprite at index 0 and an empty reward label.
        switch (Data.giftType) {
            case CHIP: iconIndex2 = 0; rewardText = CHIP; break;
            case VIP: iconIndex2 = 1; rewardText = VIP; break;
            case ITEM: iconIndex2 = 2; rewardText = ITEM; break;
        }
        RewardImage.sprite = GiftIconList[iconIndex2];
        RewardValueText.text = Data.giftValue;
        RewardText.text = rewardText;
        Status = Data.status;
        // Status 1 reveals the accept button and 2 the complete button; 0 or any other value
        // leaves both as the prefab has them.
        switch (Data.status) {
            case 0: break;
            case 1: Accept_ButtonList[ON].SetActive(true); break;
            case 2: Complete_Button.SetActive(true);  break;
        }
    }

    public void AcceptButton() {
        // Disabled before sending so a second tap cannot post a duplicate claim; nothing here
        // enables it again, so after an error reply it stays disabled.
        Accept_ButtonList[ON].GetComponent<Button>().interactable = false;
        REQ_MissionAccept req = new REQ_MissionAccept();
        req.isAll = false;
        req.isShare = false;
        req.missionType = Data.missionType;
        Master.HttpSend<RES_MissionAccept>("mission/accept", true, req, (res) => {
            // Only the OK branch changes chips or UI state; the two known error codes show a modal
            // built from the code string, and any other code does nothing.
            if (res.code == "OK") {
                UserInfo.userChip = res.userChip;
                GameObject chipPrefab = Helper.PrefabLoad("Prefabs/Particle/ChipChange", Accept_ButtonList[ON], false);
                chipPrefab.GetComponent<Text>().text = "+" + res.resultChip.FormatComma();
                Master.audioAgent.PlayAudio("getChip", 1.0f);
                // The label rises to (0, 50) in 0.5 s and is destroyed, then the button makes a
                // full turn about X in 1 s; only when that ends are the panel count raised and the
                // buttons swapped.
                SelreriaChain.rectTransform(chipPrefab).DOAnchorPos(new Vector2(0, 50f), 0.5f).OnComplete(() => {
                    Destroy(chipPrefab);
                    SelreriaChain.rectTransform(Accept_ButtonList[ON]).DOLocalRotate(new Vector3(360.00f, 0, 0), 1f, RotateMode.FastBeyond360).SetEase(Ease.InOutCubic).OnComplete(() =>
                    {
                        MissionPanel.GetComponent<Mission_Panel>().ResetCompleteCount();
                        Accept_ButtonList[ON].SetActive(false);
                        Complete_Button.SetActive(true);
                    });
                });
                // Mission Alram icon 욱직임 제어
                MissionPanel.GetComponent<Mission_Panel>().RefreshAlarmIcon();
                // This and the alarm refresh above run as soon as the reply arrives, not after the
                // animation.
                Lobby.GetComponent<NewLobbyManager>().RefreshUserChip();
                return;
            } else if (res.code == "NOT_FOUND_USER") {
                Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY);
                return;
            } else if (res.code == "NOT_REWARD") {
                Helper.ShowModalPopup("NOT_REWARD", "ERROR", MODAL_TYPE.OK_ONLY);
            }
        });
    }

    /// <summary>
    /// If Facebook is already connected the share starts at once and the claim happens in
    /// ShareCallback. Otherwise it logs in, asks whether to share, links the account on the server,
    /// and then shares.
    /// </summary>
    public void AcceptShareButton()
    {
        if (UserInfo.isFacebookConnect)
        {
            Master.Facebook.FaceBookShareLink(string.Empty, Data.title, Data.description, Data.imageUrl, ShareCallback);
        }
        else
        {
            Master.Facebook.Authentication((result) =>
            {
                // A failed or cancelled login ends here with no request and no message.
                if (result.Error != null || result.Cancelled) return;

                // value is the choice reported by the modal; either choice still sends
                // social/connect, carrying value as isShare.
                Helper.ShowModalPopup(ScriptLocalization.Get("modal.facebookShare"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_AND_CANCEL, (value) =>
                {
                    REQ_SocialConnect req = new REQ_SocialConnect();
                    req.socialId = result.AccessToken.UserId;
                    req.socialToken = result.AccessToken.TokenString;
                    req.isShare = value;
                    req.socialPlatform = SOCIAL_PLATFORM.FACEBOOK;
                    Master.HttpSend<RES_SocialConnect>("social/connect", true, req, (res) =>
                    {
                        // Cleared before the code is examined, so it is false after every reply.
                        MasterAgent.Instance.IsFacebookSharing = false;
                        switch (res.code)
                        {
                            case "OK":
                                // With value true two shares start, the first with empty fields
                                // and no callback; only the second, with the mission data, leads
                                // to ShareCallback and the claim.
                                if (value)
                                {
                                    Master.Facebook.FaceBookShareLink(string.Empty, string.Empty, string.Empty, string.Empty, null);
                                }
                                Master.Facebook.FaceBookShareLink(string.Empty, Data.title, Data.description, Data.imageUrl, ShareCallback);

                                Lobby.GetComponent<NewLobbyManager>().LobbyInit();

                                break;
                            case "SOCIAL_FAILED":
                                Helper.ShowModalPopup(ScriptLocalization.Get("facebook.shareFailed"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
                                break;
                            case "ALREADY_CONNECTED":
                                GameObject.Find("NewLobbyManager").GetComponent<NewLobbyManager>().LobbyInit();
                                Helper.ShowModalPopup(ScriptLocalization.Get("facebook.alreadyShared"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
                                break;
                            // After sharing and a notice, the stored access token and socket URL
                            // are emptied and the socket is closed before the Login scene is
                            // loaded.
                            case "USERCHANGE":
                                if (value)
                                {
                                    Master.Facebook.FaceBookShareLink(string.Empty, string.Empty, string.Empty, string.Empty, null);
                                }
                                Master.Facebook.FaceBookShareLink(string.Empty, Data.title, Data.description, Data.imageUrl, ShareCallback);
                                Helper.ShowModalPopup(ScriptLocalization.Get("inbox.fbConnect"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
                                // 데이터 초기화
                                PlayerPrefs.SetString("NewAccessToken", string.Empty);
                                UserInfo.apiWebsocketUrl = string.Empty;
                                Master.ApiSocketClose(false);
                                Helper.SceneLoad("Login");
                                break;
                        }
                    });
                });
            });
        }
    }
    /// <summary>
    /// Runs after a share: an error shows a failure modal, a cancel does nothing, and only a
    /// completed share posts mission/accept with isShare true.
    /// </summary>
    void ShareCallback(IShareResult result)
    {
        if (result.Error != null)
        {
            Helper.ShowModalPopup(ScriptLocalization.Get("facebook.shareFailed"), ScriptLocalization.Get("label.error"), MODAL_TYPE.OK_ONLY);
            return;
        }
        else if (result.Cancelled) return;
        REQ_MissionAccept req = new REQ_MissionAccept();
        req.isAll = false;
        req.isShare = true;
        req.missionType = Data.missionType;
        Master.HttpSend<RES_MissionAccept>("mission/accept", true, req, (res) => {
            if (res.code == "OK")
            {
                UserInfo.userChip = res.userChip;
                // Unlike AcceptButton, the chip label is parented to the AcceptShare_Button_ON
                // child, and the button is not disabled before the request.
                GameObject chipPrefab = Helper.PrefabLoad("Prefabs/Particle/ChipChange", SelreriaChain.FindChild(Accept_ButtonList[ON], "AcceptShare_Button_ON").gameObject, false);
                chipPrefab.GetComponent<Text>().text = "+" + res.resultChip.FormatComma();
                Master.audioAgent.PlayAudio("getChip", 1.0f);
                SelreriaChain.rectTransform(chipPrefab).DOAnchorPos(new Vector2(0, 50f), 0.5f).OnComplete(() => {
                    Destroy(chipPrefab);
                    SelreriaChain.rectTransform(Accept_ButtonList[ON]).DOLocalRotate(new Vector3(360.00f, 0, 0), 1f, RotateMode.FastBeyond360).SetEase(Ease.InOutCubic).OnComplete(() =>
                    {
                        MissionPanel.GetComponent<Mission_Panel>().ResetCompleteCount();
                        Accept_ButtonList[ON].SetActive(false);
                        Complete_Button.SetActive(true);
                    });
                });
                // Mission Alram icon 욱직임 제어
                MissionPanel.GetComponent<Mission_Panel>().RefreshAlarmIcon();
                Lobby.GetComponent<NewLobbyManager>().RefreshUserChip();
                return;
            }
            else if (res.code == "NOT_FOUND_USER")
            {
                Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY);
                return;
            }
            else if (res.code == "NOT_REWARD")
            {
                Helper.ShowModalPopup("NOT_REWARD", "ERROR", MODAL_TYPE.OK_ONLY);
            }
        });
    }

    /// <summary>
    /// Plays the same spin and button swap as a successful claim but sends nothing and leaves the
    /// panel's completed count unchanged.
    /// </summary>
    public void ChangeState() {
        SelreriaChain.rectTransform(Accept_ButtonList[ON]).DOLocalRotate(new Vector3(360.00f, 0, 0), 1f, RotateMode.FastBeyond360).SetEase(Ease.InOutCubic).OnComplete(() =>
        {
            Accept_ButtonList[ON].SetActive(false);
            Complete_Button.SetActive(true);
        });
    }
}
