/*
 * Event popup with three tabbed panels: a pickup-count event, cash-back reward tiers and a
 * coin-collecting event. On Awake it opens itself, then requests event/status; on an OK response
 * it stores the event list and fills each panel from the entries matched by specialEventType.
 * Submit buttons open a registration popup, and a successful result switches the matching panel to
 * its claimed state. PressTab changes the highlighted tab and brings its panel to the front.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Common;

public class OpenEvent_Panel : PopupManager
{
    public GameObject Canvas;

    /// <summary>
    /// Cached in Awake and used for the HTTP request.
    /// </summary>
    private MasterAgent Master;

    public GameObject[] TabList;
    public Text[] TabTextList;
    public GameObject[] EventPanelList;

    public Color ON_Color;
    public Color OFF_Color;

    //성장 이벤트
    public GameObject Panel_01_Submit_Button;
    public Text Panel_01_Submit_Count_Text;
    public GameObject Panel_01_Complete_Button;

    //캐쉬 돌려주기
    public Slider Panel_02_slider;
    public Text Panel_02_Slider_MyScore;
    public Image[] Panel_02_GetLoadImageList;            // 3개의 아이템 목록
    public Sprite[] Panel_02_GetLoadSpriteList;

    //코인모으기 이벤트
    public GameObject[] Panel_03_CoinList;
    public GameObject Panel_03_SubmitButton;
    public Text Panel_03_SubmitButton_Text;
    public GameObject Panel_03_CompleteButton;
    public GameObject Panel_03_CompleteImage;
    public Text Panel_03_ContentText;

    /// <summary>
    /// Indexes into Panel_02_GetLoadSpriteList: 0 is the locked sprite, 1 the claimable one.
    /// </summary>
    private const int OFF = 0;
    private const int ON = 1;

        /// <summary>
        /// These strings must equal the server's specialEventType values and the type argument
        /// passed to PressSubmitbutton.
        /// </summary>
        private const string ManGo_Pickup =         "MANGOPICKUP";
        private const string CashBack_60000 =       "CASHBACK60000";
        private const string CashBack_120000 =      "CASHBACK120000";
        private const string CashBack_180000 =      "CASHBACK180000";
        private const string Money_Pinkup =         "MONEYPICKUP";

    /// <summary>
    /// Starts at 0, so PressTab(0) returns at once until another tab has been chosen.
    /// </summary>
    private int CurrentTab;
    private List<EventList> DataList;
    /// <summary>
    /// Reward thresholds in the same order as the CashBack_* types and Panel_02_GetLoadImageList.
    /// </summary>
    private long[] CashBackArray = new long[] { 60000, 120000, 180000 };

    void Awake()
    {
        Master = MasterAgent.Instance;
        Canvas = GameObject.Find("Canvas").gameObject;
        open();
        Init_OpenEventPanel();
    }

    private void Init_OpenEventPanel()
    {
        // Only an OK response sets DataList and fills the panels; the two error codes show a
        // modal, and any other code leaves the panels unchanged.
        Master.HttpSend<RES_EventStatus>("event/status", true, new REQ_EventStatus(), (RES_EventStatus res) =>
        {
            if (res.code == "OK")
            {
                DataList = res.eventList;
                Open_1st_Event();
                Open_2st_Event();
                Open_3st_Event();
            }
            else if (res.code == "NOT_FOUND_USER")
            {
                Helper.ShowModalPopup("NOT_FOUND_USER", I2.Loc.ScriptLocalization.Get("modal.error"), MODAL_TYPE.OK_ONLY);
            }
            else if (res.code == "ENDEVENT")//이벤트 종료되었을 때
            {
                Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("event.alreadyFinished"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
            }
        });
    }
    /// <summary>
    /// Linear scan that returns the first entry of the given type, or null when there is none;
    /// DataList is only set after an OK response.
    /// </summary>
    public EventList SelectData(string type)
    {
        foreach (EventList data in DataList)
        {
            if (data.specialEventType == type)
            {
                return data;
            }
        }
        return null;
    }

    private void Open_1st_Event()
    {
        var result = SelectData(ManGo_Pickup);

        if (result == null)
        {
            return;
        }

        // Claimed shows the complete button; otherwise the submit button shows "count/20" and is
        // enabled from 20 up, so 7 gives "7/20" and disabled.
        if (result.isSubmit)
        {
            Panel_01_Complete_Button.SetActive(true);
        }
        else
        {
            if (result.eventCount >= 20)
            {
                Panel_01_Submit_Button.SetActive(true);
                Panel_01_Submit_Count_Text.text = result.eventCount + "/20";
                Panel_01_Submit_Button.GetComponent<Button>().interactable = true;
            }
            else
            {
                Panel_01_Submit_Button.SetActive(true);
                Panel_01_Submit_Count_Text.text = result.eventCount + "/20";
                Panel_01_Submit_Button.GetComponent<Button>().interactable = false;
            }
        }
    }

    private bool SetGetLoad(EventList data)
    {
        if (data.isSubmit) { return true; }
        else return false;
    }

    private void Open_2st_Event()
    {
        var result = new EventList[]
        {
            SelectData(CashBack_60000), SelectData(CashBack_120000),
            SelectData(CashBack_180000)
        };

        // All three tiers must be present, otherwise this panel is left untouched.
        if (result[0] == null || result[1] == null || result[2] == null) { return; }

        for (int i = 0; i < result.Length; i++)
        {
            if (SetGetLoad(result[i]))//보상을 받았다면 버튼을 숨깁니다
            {
                Panel_02_GetLoadImageList[i].gameObject.SetActive(false);
            }
            else
            {
                // With a count of 130000, tiers 0 and 1 (60000 and 120000) become clickable and
                // pulse endlessly between scale 1 and 1.1, while tier 2 stays locked.
                if (result[i].eventCount >= CashBackArray[i])
                {
                    Panel_02_GetLoadImageList[i].sprite = Panel_02_GetLoadSpriteList[ON];
                    Panel_02_GetLoadImageList[i].GetComponent<Button>().interactable = true;
                    Panel_02_GetLoadImageList[i].transform.DOScale(1.1f, 0.8f).SetLoops(-1, LoopType.Yoyo);
                }
                else
                {
                    Panel_02_GetLoadImageList[i].sprite = Panel_02_GetLoadSpriteList[OFF];
                    Panel_02_GetLoadImageList[i].GetComponent<Button>().interactable = false; // 인터렉션 => 클릭 불가
                }
            }
        }
        // Score text and slider both show the count of the first tier's entry.
        Panel_02_Slider_MyScore.text = Helper.FormatComma(result[0].eventCount);
        Panel_02_slider.value = result[0].eventCount;
    }

    private void Open_3st_Event()
    {
        var result = SelectData(Money_Pinkup);

        if (result == null) { return; }

        Panel_03_ContentText.text = I2.Loc.ScriptLocalization.Get("event.collectCoin");
        if (result.isSubmit)
        {
            Panel_03_CompleteButton.SetActive(true);
            Panel_03_CompleteImage.SetActive(true);
        }
        else
        {
            // Same 20 threshold as the first panel, but no count text is shown.
            if (result.eventCount >= 20)
            {
                Panel_03_SubmitButton.SetActive(true);
                Panel_03_SubmitButton.GetComponent<Button>().interactable = true;
            }
            else
            {
                Panel_03_SubmitButton.SetActive(true);
                Panel_03_SubmitButton.GetComponent<Button>().interactable = false;
            }
        }

        // Capped at 20 coins: a count of 27 shows 20 and a count of 5 shows the first 5, so
        // Panel_03_CoinList needs at least 20 entries.
        int num = ((int)result.eventCount >= 20) ? 20 : (int)result.eventCount;

        for (int i = 0; i < num; i++)
        {
            Panel_03_CoinList[i].SetActive(true);
        }
    }

    public void PressTab(int index)
    {
        if (CurrentTab == index) { return; }

        CurrentTab = index;

        // TabTextList must be at least as long as TabList.
        for (int i = 0; i < TabList.Length; i++)
        {
            TabList[i].GetComponent<Image>().enabled = false;
            TabTextList[i].color = OFF_Color;
        }

        TabList[index].GetComponent<Image>().enabled = true;
        TabTextList[index].color = ON_Color;
        // Panels are not hidden; the chosen one is moved last among its siblings so it draws on
        // top.
        EventPanelList[index].transform.SetAsLastSibling();
    }

    /// <summary>
    /// 이벤트 받기 버튼 클릭시
    /// </summary>
    /// <param name="type">MANGOPICKUP, CASHBACK60000, CASHBACK120000, CASHBACK180000, MONEYPICKUP</param>
    public void PressSubmitbutton(string type)
    {
        // The registration popup is created under Canvas and reports back through the callback
        // below.
        var createEventRegist = Helper.PrefabLoad("Prefabs/Popup/EventRegist_Popup", Canvas, false);
        var script = createEventRegist.GetComponent<EventRegistPopup>();

        script.Init_EventRegist(type, (bool result)=> 
        {
            // Only a successful result changes the panel, and only the local UI changes: DataList
            // is not reloaded.
            if (result)
            {
                switch (type)
                {
                    case ManGo_Pickup:
                        {
                            Panel_01_Submit_Button.SetActive(false);
                            Panel_01_Complete_Button.SetActive(true);
                        }
                        break;
                    case CashBack_60000:
                        {
                            // Tier indexes 0 to 2 follow the CashBack_* order, matching
                            // Open_2st_Event.
                            Panel_02_GetLoadImageList[0].gameObject.SetActive(false);
                        }
                        break;
                    case CashBack_120000:
                        {
                            Panel_02_GetLoadImageList[1].gameObject.SetActive(false);
                        }
                        break;
                    case CashBack_180000:
                        {
                            Panel_02_GetLoadImageList[2].gameObject.SetActive(false);
                        }
                        break;
                    case Money_Pinkup:
                        {
                            Panel_03_SubmitButton.SetActive(false);
                            Panel_03_CompleteButton.SetActive(true);
                            Panel_03_CompleteImage.SetActive(true);
                        }
                        break;
                    default: break;
                }
            }
        });
    }
}
