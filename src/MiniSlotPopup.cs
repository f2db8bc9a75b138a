/*
 * Drives the mini slot popup: a three-reel spin whose result comes from the server, with bet
 * selection, an auto-spin mode, a pay table and win effects. PressSpinButton sends the bet and, on
 * an OK reply, stores the result in Data and starts the repeating Spin tick. That tick moves
 * slotStage from Received through FirstOpen, SecondOpen and ThirdOpen as SPIN_TIMER passes each
 * threshold. Update counts SPIN_TIMER whenever slotStage is not Waiting, and most stage changes
 * reset it. After the third reel, a three-of-a-kind enters Congraturation with panel, lights and
 * particles; otherwise ResetSlot returns to Waiting, and auto mode presses spin again one second
 * later.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Com.Selreria.Casino;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using I2.Loc;

public class MiniSlotPopup : PopupManager
{
    private MasterAgent Master;

    private GameObject Canvas;

    private GameObject Lobby;

    public GameObject[] SlotItemList;

    public GameObject[] SlotSpinningItemList;

    public GameObject[] SlotResultItemList;

    public Sprite[] SlotItemImageList;

    public Sprite[] SlotSpinningItemImageList;

    public GameObject[] BackLightImageList;

    public GameObject SpinButton;

    public GameObject AutoButton;

    public Sprite[] AutoImageList;

    public Text BetText;

    public Material[] EffectChipMaterialList;

    public Image SlotLogo;

    public Sprite[] SlotLogoImageList;

    public GameObject[] BetButton;

    public GameObject ResultPanel;

    public Image[] ResultImageList; //0~4 Slot Result Images.

    public Text ResultText;

    public GameObject[] ResultNeonList; //0~1 NeonChange.

    public Text UserChipText;

    public GameObject PopChipsEffect;

    public Text SpinCountText;

    /// <summary>
    /// Counts successful spins in this popup only, shown as "My Spin : n".
    /// </summary>
    int SpinCount = 0;

    public GameObject PayTable;

    public Text[] PayTableTextList; //0 ~ 7 Pay Texts.    

    /// <summary>
    /// Latest server result. It stays null until the first OK reply, which BeforeClosePopup checks.
    /// </summary>
    RES_Slot Data;

    long UserChip;

    long TargetChip;

    Color InabledColor = new Color(1f, 1f, 1f, 1f);

    Color DisabledColor = new Color(.8f, .8f, .8f, 1f);

    /// <summary>
    /// Payout multipliers read by OpenPayTable, one per pay table row, each multiplied by the
    /// current bet.
    /// </summary>
    long[] MultiPlyList = new long[] { 100, 48, 24, 12, 4, 2, 1 };

    /// <summary>
    /// Particle caps and win sounds, indexed by the winning symbol number, so on a win slot1img
    /// must be below 7.
    /// </summary>
    int[] MaxParticles = new int[] { 120, 100, 100, 80, 80, 50, 30 };

    string[] SoundList = new string[] { "slotWinChip1", "slotWinChip1", "slotWinChip1", "slotWinChip2", "slotWinChip2", "slotWinChip2", "slotWinChip2" };

    const float POS_UP = 200f;

    const float POS_CENTER = 0f;

    const float POS_DOWN = -200f;

    float ANIMATION_TIME = 0.2f;

    float TOTAL_TIME = 3f;

    /// <summary>
    /// Minimum time from the spin press to the first reel stop. SPIN_TIMER starts counting at
    /// ServerWaiting, so the server wait is included.
    /// </summary>
    float MIN_ANIMAITON_TIME = 3f;

    float SPIN_TIMER = 0f;

    float INTERVAL_TIME = 1f;

    float RESULT_INTERVAL_TIME = 0.8f;

    float CONGRATURATION_TIME = 4f;

    float BACKLIGHTEFFECT_TIME = 0.1f;

    /// <summary>
    /// Spin lifecycle. Only Waiting accepts a new spin, and Spin moves forward one stage per tick
    /// once the matching timer is exceeded.
    /// </summary>
    enum SlotStage
    {
        Waiting,
        ServerWaiting,
        Received,
        FirstOpen,
        SecondOpen,
        ThirdOpen,
        Congraturation
    }

    SlotStage slotStage = SlotStage.Waiting;

    delegate void StopAnimaionDelegate(int n);

    /// <summary>
    /// Bet choices. BetChipIndex stays within 0 to 3 through PressMinusButton and PressPlusButton.
    /// </summary>
    long[] BetChipValue = new long[] { 10, 100, 500, 1000 };

    int BetChipIndex = 0;

    /// <summary>
    /// Toggled by PressAutoButton and checked after each spin to decide whether to schedule the
    /// next one.
    /// </summary>
    bool IsAutoButton_On = false;

    // Use this for initialization
    void Awake()
    {
        Master = MasterAgent.Instance;

        Canvas = GameObject.Find("Canvas");

        Lobby = GameObject.Find("NewLobbyManager");

        open(); //IMP!!! GO POPUP ANIMATION.

        BetText.text = Helper.FormatComma(BetChipValue[BetChipIndex]);

        UserChipText.text = Helper.FormatComma(UserInfo.userChip);

        foreach (GameObject SlotItem in SlotItemList)
        {
            // Each reel starts on a random symbol until ResetSlot copies in the first result.
            SlotItem.GetComponent<Image>().sprite = SlotItemImageList[Random.Range(0, SlotItemImageList.Length)];
        }

        InvokeRepeating("LogoAnimation", 0f, .5f);

        if (UserInfo.isKoreaIp) //국내는 AUTO 버튼 지운다.
        {
            AutoButton.SetActive(false);
            // With the auto button hidden, the spin button is moved to a fixed anchored position.
            SpinButton.rectTransform().anchoredPosition = new Vector2(420, 144);
        }
        else
        {
            AutoButton.SetActive(true);
        }
    }

    void Update()
    {
        if (slotStage != SlotStage.Waiting)
        {
            SPIN_TIMER += Time.deltaTime;
        }
    }

    public void PressSpinButton()
    {
        if (slotStage != SlotStage.Waiting)
        {
            return;
        }

        // Set before the request so repeated presses while waiting for the reply are ignored.
        slotStage = SlotStage.ServerWaiting;

        REQ_Slot reqData = new REQ_Slot();
        reqData.betChip = BetChipValue[BetChipIndex];

        // A reply code other than the three handled ones returns slotStage to Waiting, so a later
        // spin is accepted.
        Master.HttpSend<RES_Slot>("game/slot", false, reqData, delegate (RES_Slot res) {

            if (res.code == "OK")
            {
                Data = (RES_Slot)res;

                SetSpinCount();

                // StartSpin runs before the stage becomes Received. Spin only opens reels from
                // Received onward, so the reels keep spinning until the minimum time has passed.
                StartSpin();

                // The bet is deducted locally for display; the server's balance replaces it on a
                // win or when the popup closes.
                UserInfo.userChip -= BetChipValue[BetChipIndex];
                MinusUserChip(BetChipValue[BetChipIndex]);
                Lobby.GetComponent<NewLobbyManager>().RefreshUserChip();

                slotStage = SlotStage.Received;

                // Bet buttons stay locked until the result check after the third reel.
                SetBetButton(false);
            }
            else if (res.code == "NOT_FOUND_USER")
            {
                slotStage = SlotStage.Waiting;
                Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", MODAL_TYPE.OK_ONLY);
            }
            else if (res.code == "NOT_ENOUGH_USERCHIP")
            {
                slotStage = SlotStage.Waiting;
                Helper.ShowModalPopup(ScriptLocalization.Get("modal.notEnoughChips"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY);
            }
            else
            {
                slotStage = SlotStage.Waiting;
            }

        });
    }

    private void SetBetButton(bool active) //베팅칩 버튼 상태 변경. 슬롯 기능 Active
    {
        if (active)
        {
            foreach (GameObject Button in BetButton)
            {
                Button.GetComponent<Image>().color = InabledColor;
                Button.GetComponent<Button>().interactable = true;
            }
        }
        else
        {
            foreach (GameObject Button in BetButton)
            {
                Button.GetComponent<Image>().color = DisabledColor;
                Button.GetComponent<Button>().interactable = false;
            }
        }
    }

    public void RefreshUserChip()
    {
        UserChipText.text = Helper.FormatComma(UserInfo.userChip);
    }

    /// <summary>
    /// Spawns a blue "+amount" label under the chip text that rises to (0, 50) over 3 seconds and
    /// is then destroyed. The caller sets UserInfo.userChip first, so the text shows the new
    /// balance.
    /// </summary>
    public void PlusUserChip(long chipValue)
    {
        GameObject chipPrefab = Helper.PrefabLoad("Prefabs/Particle/ChipChange", UserChipText.gameObject, false);
        chipPrefab.GetComponent<Text>().text = "+" + Helper.FormatComma(chipValue);
        chipPrefab.GetComponent<Outline>().effectColor = new Color(0, 0, 1);

        UserChipText.text = Helper.FormatComma(UserInfo.userChip);

        Master.audioAgent.PlayAudio("getChip", 1f);

        chipPrefab.rectTransform().DOAnchorPos(new Vector2(0, 50f), 3f).OnComplete(delegate {

            Destroy(chipPrefab);

        });
    }

    /// <summary>
    /// Same floating label in red with a minus sign, lasting 2 seconds and playing no sound.
    /// PressSpinButton subtracts the bet before calling this.
    /// </summary>
    public void MinusUserChip(long chipValue)
    {
        GameObject chipPrefab = Helper.PrefabLoad("Prefabs/Particle/ChipChange", UserChipText.gameObject, false);
        chipPrefab.GetComponent<Text>().text = "-" + Helper.FormatComma(chipValue);
        chipPrefab.GetComponent<Outline>().effectColor = new Color(1, 0, 0);

        UserChipText.text = Helper.FormatComma(UserInfo.userChip);

        chipPrefab.rectTransform().DOAnchorPos(new Vector2(0, 50f), 2f).OnComplete(delegate {

            Destroy(chipPrefab);
        });
    }

    private void StartSpin()
    {
        Master.audioAgent.PlayAudio("slotStart", 1f);

        foreach (GameObject SlotItem in SlotItemList)
        {
            // Slides the resting symbols out downwards; the first Spin tick is delayed 0.5 seconds
            // to match this move.
            SlotItem.transform.DOMoveY(POS_DOWN, 0.5f);
        }

        // Ticks every 0.25 seconds, slightly longer than the 0.2 second strip move, so each
        // spinning strip finishes its fall before it is reset.
        InvokeRepeating("Spin", 0.5f, ANIMATION_TIME + 0.05f);
    }

    private void Spin()
    {
        // Shows reel n's result: n of 0 to 2 selects slot1img to slot3img, the sprite is set, and
        // the result symbol drops from above to the centre with an overshoot.
        StopAnimaionDelegate loadResultImage = delegate (int n) {

            int slotImageNum = 0;
            switch (n)
            {
                case 0:
                    slotImageNum = Data.slot1img;
                    break;

                case 1:
                    slotImageNum = Data.slot2img;
                    break;

                case 2:
                    slotImageNum = Data.slot3img;
                    break;
            }

            SlotResultItemList[n].GetComponent<Image>().sprite = SlotItemImageList[slotImageNum];

            SlotResultItemList[n].transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.OutBack, 1f);

            Master.audioAgent.PlayAudio("slotStop", 1f);
        };

        // Worked timing, with the press at t=0: the first reel opens once SPIN_TIMER passes 3 s,
        // the second 1 s later, the third 1 s after that, and the result check 0.8 s later. Each
        // is checked on the 0.25 s tick, so the stops land at roughly 3, 4, 5 and 5.8 seconds.
        if (slotStage == SlotStage.Received && SPIN_TIMER > MIN_ANIMAITON_TIME)
        {
            slotStage = SlotStage.FirstOpen;

            SPIN_TIMER = 0f;
            loadResultImage(0);
        }
        else if (slotStage == SlotStage.FirstOpen && SPIN_TIMER > INTERVAL_TIME)
        {
            slotStage = SlotStage.SecondOpen;

            SPIN_TIMER = 0f;
            loadResultImage(1);
        }
        else if (slotStage == SlotStage.SecondOpen && SPIN_TIMER > INTERVAL_TIME)
        {
            slotStage = SlotStage.ThirdOpen;
            
            SPIN_TIMER = 0f;
            loadResultImage(2);
        }
        else if (slotStage == SlotStage.ThirdOpen && SPIN_TIMER > RESULT_INTERVAL_TIME)
        {
            SetBetButton(true);

            Lobby.GetComponent<NewLobbyManager>().RefreshUserChip();

            // A win needs all three symbols equal. The server's userChip and resultChip are
            // applied here only on this path.
            if (Data.slot1img == Data.slot2img && Data.slot2img == Data.slot3img && Data.slot3img == Data.slot1img)
            {
                slotStage = SlotStage.Congraturation;

                // Takes the server balance before PlusUserChip displays it.
                UserInfo.userChip = Data.userChip;
                PlusUserChip(Data.resultChip);

                TurnOnResultPanel();

                InvokeRepeating("TurnOn_BackLightEffect", 0f, BACKLIGHTEFFECT_TIME);

                GameObject PopChips = Instantiate(PopChipsEffect);
                PopChips.AddComponent<RectTransform>();

                PopChips.SetParent(gameObject);

                PopChips.rectTransform().localPosition = new Vector3(0, 0, 1000);

                // The winning symbol number also selects the chip material, so
                // EffectChipMaterialList needs an entry for it.
                PopChips.GetComponent<ParticleSystem>().GetComponent<ParticleSystemRenderer>().material = EffectChipMaterialList[Data.slot1img];
                PopChips.GetComponent<ParticleSystem>().maxParticles = MaxParticles[Data.slot1img];

                // Rises to world height POS_UP over 5 seconds and is then destroyed, which is
                // longer than the Congraturation stage lasts.
                PopChips.rectTransform().DOMove(new Vector3(0, POS_UP, 1000f), 5f).OnComplete(delegate {

                    DestroyImmediate(PopChips);

                });

                Master.audioAgent.PlayAudio(SoundList[Data.slot1img], 1f);
                Master.audioAgent.PlayAudio("slotWin", 1f);
            }
            else
            {
                // On a loss the tick stops here and the reels reset at once, without a
                // Congraturation stage.
                CancelInvoke("Spin");
                ResetSlot();

                if (IsAutoButton_On)
                {
                    // Auto mode chains spins by pressing spin again after 1 second;
                    // PressSpinButton still ignores the press unless the stage is Waiting.
                    Invoke("PressSpinButton", 1f);
                }
            }
        }
        else if (slotStage == SlotStage.Congraturation && SPIN_TIMER > CONGRATURATION_TIME)
        {
            // SPIN_TIMER is not reset on entering Congraturation, so the 4 second limit counts
            // from the third reel stop. The win display therefore lasts about 4 - 0.8 = 3.2
            // seconds, plus tick rounding.
            CancelInvoke("Spin");

            TurnOff_BackLightEffect();
            ResetSlot();
            TurnOffResultPanel();

            if (IsAutoButton_On)
            {
                Invoke("PressSpinButton", 1f);
            }
        }

        // After a CancelInvoke above this is false, so no strip animation runs on the final tick.
        if (IsInvoking("Spin"))
        {
            // Reels whose result is already shown stop animating: reel 0 from FirstOpen, reels 0
            // and 1 from SecondOpen, and every reel from ThirdOpen on.
            for (int n = 0; n < SlotSpinningItemList.Length; ++n)
            {
                bool spinState = true;

                if (slotStage == SlotStage.FirstOpen && n <= 0)
                {
                    spinState = false;
                }
                else if (slotStage == SlotStage.SecondOpen && n <= 1)
                {
                    spinState = false;
                }
                else if (slotStage == SlotStage.ThirdOpen)
                {
                    spinState = false;
                }
                else if (slotStage == SlotStage.Congraturation)
                {
                    spinState = false;
                }

                if (spinState)
                {
                    // Each tick restarts the strip at the top with a random symbol and drops it to
                    // POS_DOWN, giving the rolling effect.
                    SlotSpinningItemList[n].rectTransform().anchoredPosition = new Vector2(0, POS_UP);

                    SlotSpinningItemList[n].GetComponent<Image>().sprite = SlotSpinningItemImageList[Random.Range(0, SlotSpinningItemImageList.Length)];

                    SlotSpinningItemList[n].transform.DOLocalMoveY(POS_DOWN, ANIMATION_TIME, false);
                }
            }
        }
    }

    /// <summary>
    /// Returns to Waiting and copies each result sprite onto its resting symbol, so the last result
    /// stays visible. It then parks the result symbols POS_UP above for the next drop.
    /// SlotResultItemList needs at least as many entries as SlotItemList.
    /// </summary>
    private void ResetSlot()
    {
        slotStage = SlotStage.Waiting;

        SPIN_TIMER = 0f;

        for (int n = 0; n < SlotItemList.Length; ++n)
        {
            SlotItemList[n].GetComponent<Image>().sprite = SlotResultItemList[n].GetComponent<Image>().sprite;

            SlotItemList[n].transform.localPosition = new Vector3(0, 0, 0);

            SlotResultItemList[n].transform.localPosition = new Vector3(0, POS_UP, 0);
        }
    }

    #region 버튼 함수
    public void PressAutoButton()
    {
        Master.audioAgent.PlayAudio("button", 1f);

        // Turning auto on while idle starts a spin right away. Turning it off does not stop a spin
        // in progress, only the next automatic press.
        if (!IsAutoButton_On && slotStage == SlotStage.Waiting)
        {
            PressSpinButton();
        }
        
        if (!IsAutoButton_On)
        {
            // Sprite 0 marks auto as on, sprite 1 as off.
            AutoButton.GetComponent<Image>().sprite = AutoImageList[0];
            IsAutoButton_On = true;
        }
        else
        {
            AutoButton.GetComponent<Image>().sprite = AutoImageList[1];
            IsAutoButton_On = false;
        }
    }

    private void SetSpinCount()
    {
        SpinCount += 1;

        SpinCountText.text = "My Spin : " + SpinCount;
    }

    private void TurnOn_BackLightEffect()
    {
        // Alternates the two back lights on each 0.1 second call.
        if (BackLightImageList[0].activeInHierarchy)
        {
            BackLightImageList[0].SetActive(false);
            BackLightImageList[1].SetActive(true);
        }
        else
        {
            BackLightImageList[0].SetActive(true);
            BackLightImageList[1].SetActive(false);
        }
    }

    private void TurnOff_BackLightEffect()
    {
        // Stops the repeating toggle first, so neither light is switched back on afterwards.
        CancelInvoke("TurnOn_BackLightEffect");
        BackLightImageList[0].SetActive(false);
        BackLightImageList[1].SetActive(false);
    }

    public void PressMinusButton()
    {
        // Already at the smallest bet, so nothing changes.
        if (BetChipIndex <= 0)
        {
            return;
        }

        BetChipIndex -= 1;

        BetText.text = Helper.FormatComma(BetChipValue[BetChipIndex]);

        Master.audioAgent.PlayAudio("slotBettingButton", 1f);
    }

    public void PressPlusButton()
    {
        // Already at the largest bet, so nothing changes.
        if (BetChipIndex >= (BetChipValue.Length - 1))
        {
            return;
        }

        BetChipIndex += 1;

        BetText.text = Helper.FormatComma(BetChipValue[BetChipIndex]);

        Master.audioAgent.PlayAudio("slotBettingButton", 1f);
    }

    public void ClosePayTable()
    {
        Master.audioAgent.PlayAudio("button", 1f);

        PayTable.SetActive(false);
    }

    public void OpenPayTable()
    {
        // Values are computed only when the table opens, so they reflect the bet chosen at that
        // moment.
        if (!PayTable.activeInHierarchy)
        {
            for (int n = 0; n < PayTableTextList.Length; ++n)
            {
                // Example: with a bet of 500, the first row shows 100 * 500 = 50,000 and a row
                // with multiplier 1 shows 500. Each text reads MultiPlyList at its own index.
                PayTableTextList[n].text = Helper.FormatComma(MultiPlyList[n] * BetChipValue[BetChipIndex]);
            }

            Master.audioAgent.PlayAudio("button", 1f);

            PayTable.SetActive(true);
        }
    }

    private void LogoAnimation()
    {
        // Alternates the logo between two sprites every 0.5 seconds.
        if (SlotLogo.sprite == SlotLogoImageList[0])
        {
            SlotLogo.sprite = SlotLogoImageList[1];
        }
        else
        {
            SlotLogo.sprite = SlotLogoImageList[0];
        }
    }

    private void ResultNeonAnimaiton()
    {
        if (ResultNeonList[0].activeInHierarchy)
        {
            ResultNeonList[0].SetActive(false);
            ResultNeonList[1].SetActive(true);
        }
        else
        {
            ResultNeonList[1].SetActive(false);
            ResultNeonList[0].SetActive(true);
        }
    }

    private void TurnOnResultPanel()
    {
        ResultPanel.SetActive(true);

        foreach (Image img in ResultImageList)
        {
            // Every result image shows slot1img, which equals the other two reels on a win.
            img.sprite = SlotItemImageList[Data.slot1img];
        }

        ResultText.text = Helper.FormatComma(Data.resultChip);

        // The neon alternates every 0.2 seconds until TurnOffResultPanel cancels it.
        InvokeRepeating("ResultNeonAnimaiton", 0f, .2f);
    }

    private void TurnOffResultPanel()
    {
        ResultPanel.SetActive(false);

        CancelInvoke("ResultNeonAnimaiton");
    }

    public void BeforeClosePopup() //미니 슬롯에서 돌려받은 칩 갱신
    {
        // Restores the server's last balance before the lobby refreshes, since locally only the
        // bet was taken off. This is skipped if no spin ever succeeded.
        if(Data != null)
        {
            UserInfo.userChip = Data.userChip;
            Lobby.GetComponent<NewLobbyManager>().RefreshUserChip();
        }
    }
    #endregion
}
