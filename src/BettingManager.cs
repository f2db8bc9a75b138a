/*
 * Drives a table game's betting panel: it turns the table's minimum stake and the user's balance
 * into the set of chip buttons that can be picked, tracks the chosen chip value, and scrolls the
 * chip list. Request methods build PREQ_Bet or PREQ_Deal messages, send them over the game socket
 * and pass each reply string to the service's ProcessRun. ChipAction and StartRebetChipAction take
 * PRES_Bet data and fly temporary chip objects to the target chair, then commit the chips to its
 * stacks and refresh balances and chip availability. Awake caches the singletons the request
 * methods use and shares the chip start area and position table with PGameAgent.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Service;
using Com.Selreria.Casino.Support;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BettingManager : MonoBehaviour
{
    private MasterAgent Master;
    private PGameAgent PgameAgent;
    private GameService Service;

    public GameObject[] ChipList;

    /// <summary>
    /// Parallel to ChipList by index. SetBetChip and InActiveBetChip read both arrays with
    /// ChipList's indices, so each must be at least as long as ChipList.
    /// </summary>
    public GameObject[] ChipInActiveCover;
    public GameObject[] ChipValueOFF;

    public Sprite InActiveChipBG;

    public Sprite ActiveChipBG;

    public GameObject ListParentObject;

    public Button[] ArrowList;

    public GameObject ChipArea;

    private int startIdx;
    private int endIdx;

    public Chip[] chips;

    /// <summary>
    /// Keyed by chip count 1 to 5, each entry holding that count's positions from Helper. Filled in
    /// Awake and handed to PgameAgent, which then shares the same dictionary.
    /// </summary>
    private Dictionary<int, Vector3[]> ChipSetPositionDic = new Dictionary<int, Vector3[]>();

    private int MaxChip = 5000;

    [Serializable]
    public class Chip
    {
        public string name;
        public Sprite sprite;
    }

    /// <summary>
    /// Face value of the selected chip, parsed from the chip object's name. Zero means nothing is
    /// selected, and Bet refuses to send while it is zero.
    /// </summary>
    private int currentSelectChip;

    public Dictionary<string, Sprite> ChipDic = new Dictionary<string, Sprite>();

    private void Awake()
    {
        Master = MasterAgent.Instance;
        PgameAgent = PGameAgent.Instance;
        Service = GameService.Instance;

        // Runs before ChipDic is filled, so it depends only on the inspector arrays and
        // UserInfo.userChip. It enables the arrows and limits the chips to the current balance.
        RefreshBetChip();
        for (int i = 0; i < chips.Length; i++)
        {
            // Dictionary.Add throws on a repeated key, so every Chip entry needs a distinct name.
            ChipDic.Add(chips[i].name, chips[i].sprite);
        }

        ChipSetPositionDic.Add(1, Helper.CHIPSET_ONE);
        ChipSetPositionDic.Add(2, Helper.CHIPSET_TWO);
        ChipSetPositionDic.Add(3, Helper.CHIPSET_THREE);
        ChipSetPositionDic.Add(4, Helper.CHIPSET_FOUR);
        ChipSetPositionDic.Add(5, Helper.CHIPSET_FIVE);

        PgameAgent.ChipStartPosition = ChipArea;
        PgameAgent.ChipSetPositionDic = ChipSetPositionDic;
    }

    public void BettingChipSetting(long maxChip, long minChip)
    {
        // The first test of each pair decides the branch, so this maps minChip up to 10 to index
        // 0, 11 to 50 to index 1, up to 100 to 2, 500 to 3, 1000 to 4, 2000 to 5 and 10000 to 6.
        // Example: minChip 100 gives startIdx 2. Above 10000 no branch matches, and startIdx keeps
        // its previous value.
        if (minChip <= 10 && minChip < 50)
        {
            startIdx = 0;
        }
        else if (minChip <= 50 && minChip < 100)
        {
            startIdx = 1;
        }
        else if (minChip <= 100 && minChip < 500)
        {
            startIdx = 2;
        }
        else if (minChip <= 500 && minChip < 1000)
        {
            startIdx = 3;
        }
        else if (minChip <= 1000 && minChip < 2000)
        {
            startIdx = 4;
        }
        else if (minChip <= 2000 && minChip < 10000)
        {
            startIdx = 5;
        }
        else if (minChip <= 10000)
        {
            startIdx = 6;
        }


        // Maps maxChip the other way round: 10000 and up gives 6, 2000 to 9999 gives 5, down to 10
        // to 49 giving 0. Below 10 no branch matches, and endIdx stays as it was.
        if (10000 <= maxChip)
        {
            endIdx = 6;
        }
        else if (2000 <= maxChip && maxChip < 10000)
        {
            endIdx = 5;
        }
        else if (1000 <= maxChip && maxChip < 2000)
        {
            endIdx = 4;
        }
        else if (500 <= maxChip && maxChip < 1000)
        {
            endIdx = 3;
        }
        else if (100 <= maxChip && maxChip < 500)
        {
            endIdx = 2;
        }
        else if (50 <= maxChip && maxChip < 100)
        {
            endIdx = 1;
        }
        else if (10 <= maxChip && maxChip < 50)
        {
            endIdx = 0;
        }

        Debug.Log("minChip : " + minChip);
        Debug.Log("maxChip : " + maxChip);

        // Balance limits are applied first. The chip at startIdx is then highlighted as the
        // default selection, whether or not the balance enabled it.
        SetBetChip();
        // The value is the second underscore-separated part of the chip's object name. A name such
        // as "Chip_100" selects 100. A name without an underscore makes the index throw.
        currentSelectChip = int.Parse(ChipList[startIdx].name.Split('_')[1]);
        SelreriaChain.SetActive(SelreriaChain.FindChild(ChipList[startIdx], "Effect_Cover"), true);
        SelreriaChain.FindChild(ChipList[startIdx], "ValueBG_Image").GetComponent<Image>().sprite = ActiveChipBG;
        SelreriaChain.SetActive(SelreriaChain.FindChild(ChipList[startIdx], "Value_ON_Image"), true);

        SetPosition(minChip);
    }

    private void SetPosition(long minChip)
    {
        float x = 0;
        // Scroll offset for the chip row, using the same minChip bands as startIdx: up to 50 gives
        // 150, up to 100 gives 100, up to 500 gives 0, up to 1000 gives -100, and up to 10000
        // gives -150. Above 10000 x stays 0. Every result lies inside the -150 to 150 range that
        // the arrow buttons clamp to.
        if (minChip <= 10 && minChip < 50)
        {
            x = 150f;
        }
        else if (minChip <= 50 && minChip < 100)
        {
            x = 150f;
        }
        else if (minChip <= 100 && minChip < 500)
        {
            x = 100f;
        }
        else if (minChip <= 500 && minChip < 1000)
        {
            x = 0f;
        }
        else if (minChip <= 1000 && minChip < 2000)
        {
            x = -100f;
        }
        else if (minChip <= 2000 && minChip < 10000)
        {
            x = -150f;
        }
        else if (minChip <= 10000)
        {
            x = -150f;
        }
        // Sets the position at once, without a tween, unlike the arrow buttons.
        SelreriaChain.rectTransform(ListParentObject).localPosition = new Vector3(x, 0, 0);
    }

    public void RightButton()
    {
        float curPosX = SelreriaChain.rectTransform(ListParentObject).localPosition.x;

        // Moves the row 100 units left, clamped at -150. From 0 it goes to -100. From -100 it goes
        // to -150 rather than -200.
        float value = (curPosX - 100) < -150 ? -150 : (curPosX - 100);
        // Reads localPosition but tweens the anchored X over 0.2 seconds with DOTween.
        SelreriaChain.rectTransform(ListParentObject).DOAnchorPosX(value, 0.2f);
    }

    public void LeftButton()
    {
        float curPosX = SelreriaChain.rectTransform(ListParentObject).localPosition.x;

        // Mirror of RightButton: 100 units right, clamped at 150. From 100 it goes to 150.
        float value = (curPosX + 100) > 150 ? 150 : (curPosX + 100);
        SelreriaChain.rectTransform(ListParentObject).DOAnchorPosX(value, 0.2f);
    }

    private void SetBetChip()
    {
        // Starts by dimming and disabling every chip (OFF value at alpha 100/255), then re-enables
        // only the affordable prefix below.
        for (int i = 0; i < ChipList.Length; i++)
        {
            ChipInActiveCover[i].SetActive(true);
            ChipValueOFF[i].GetComponent<Image>().color = new Color(1, 1, 1, 100f / 255f);
            ChipList[i].GetComponent<Button>().interactable = false;
        }

        long mainMoney = UserInfo.userChip;
        int curIdx = 0;

        // A balance under 10 returns here and leaves every chip disabled. The bands match the chip
        // indices: for example, a balance of 750 gives curIdx 3, so chips 0 to 3 are enabled.
        if (0 <= mainMoney && mainMoney < 10)
        {
            return;
        }
        else if (10 <= mainMoney && mainMoney < 50)
        {
            curIdx = 0;
        }
        else if (50 <= mainMoney && mainMoney < 100)
        {
            curIdx = 1;
        }
        else if (100 <= mainMoney && mainMoney < 500)
        {
            curIdx = 2;
        }
        else if (500 <= mainMoney && mainMoney < 1000)
        {
            curIdx = 3;
        }
        else if (1000 <= mainMoney && mainMoney < 2000)
        {
            curIdx = 4;
        }
        else if (2000 <= mainMoney && mainMoney < 10000)
        {
            curIdx = 5;
        }
        else if (10000 <= mainMoney)
        {
            curIdx = 6;
        }

        // Inclusive bound. A balance of 10000 or more enables indices 0 to 6, so ChipList needs at
        // least seven entries.
        for (int i = 0; i <= curIdx; i++)
        {
            ChipInActiveCover[i].SetActive(false);
            ChipValueOFF[i].GetComponent<Image>().color = new Color(1, 1, 1, 1f);
            ChipList[i].GetComponent<Button>().interactable = true;
        }
    }

    public void InActiveBetChip()
    {
        // Blocks scrolling while the chips are locked.
        for (int i = 0; i < ArrowList.Length; i++)
        {
            ArrowList[i].interactable = false;
        }

        // This loop resets each chip through its named children. The loop after it then covers,
        // dims and disables every chip through the parallel arrays, so the buttons end up
        // non-interactable.
        foreach (var chip in ChipList)
        {
            chip.GetComponent<Button>().interactable = true;
            SelreriaChain.SetActive(SelreriaChain.FindChild(chip, "InActive_Cover"), false);
            SelreriaChain.FindChild(chip, "Value_OFF_Image").GetComponent<Image>().color = new Color(1f, 1f, 1f);
        }

        for (int i = 0; i < ChipList.Length; i++)
        {
            ChipInActiveCover[i].SetActive(true);
            ChipValueOFF[i].GetComponent<Image>().color = new Color(1, 1, 1, 100f / 255f);
            ChipList[i].GetComponent<Button>().interactable = false;
        }
    }

    public void RefreshBetChip()
    {
        for (int i = 0; i < ArrowList.Length; i++)
        {
            ArrowList[i].interactable = true;
        }

        // Clears any lock left by InActiveBetChip before SetBetChip reapplies the balance limit.
        foreach (var chip in ChipList)
        {
            chip.GetComponent<Button>().interactable = true;
            SelreriaChain.SetActive(SelreriaChain.FindChild(chip, "InActive_Cover"), false);
            SelreriaChain.FindChild(chip, "Value_OFF_Image").GetComponent<Image>().color = new Color(1f, 1f, 1f);
        }
        SetBetChip();
    }

    public void SelectChip(GameObject obj)
    {
        // Uses the same name parsing as BettingChipSetting, so the button object passed in must
        // follow the "prefix_value" naming.
        int idx = int.Parse(obj.name.Split('_')[1]);

        // Picking the already selected value does nothing, so its highlight is not redrawn.
        if (currentSelectChip == idx)
            return;

        currentSelectChip = idx;

        // Removes the highlight from every chip and also reruns SetBetChip, so chip availability
        // is refreshed on each new selection.
        OffChipCover();
        SelreriaChain.SetActive(SelreriaChain.FindChild(obj, "Effect_Cover"), true);
        SelreriaChain.FindChild(obj, "ValueBG_Image").GetComponent<Image>().sprite = ActiveChipBG;
        SelreriaChain.SetActive(SelreriaChain.FindChild(obj, "Value_ON_Image"), true);
    }

    private void OffChipCover()
    {
        foreach (var chip in ChipList)
        {
            SelreriaChain.SetActive(SelreriaChain.FindChild(chip, "Effect_Cover"), false);
            SelreriaChain.FindChild(chip, "ValueBG_Image").GetComponent<Image>().sprite = InActiveChipBG;
            SelreriaChain.SetActive(SelreriaChain.FindChild(chip, "Value_ON_Image"), false);
            SelreriaChain.SetActive(SelreriaChain.FindChild(chip, "Value_OFF_Image"), true);
        }
        SetBetChip();
    }

    public void Bet(string areaInfo)
    {
        if (currentSelectChip == 0)
        {
            Debug.logger.Log("칩이 선택되지 않았습니다");
            return;
        }

        if (!PGameInfo.Is_BettingTime) return;

        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);


        // areaInfo is "prefix_chairNumber". A prefix of exactly "BET" sends a normal bet, and any
        // other prefix sends a PAIR bet. For example, "PAIR_2" targets chair 2's pair bet.
        string[] infoArray = areaInfo.Split('_');

        string scheck = infoArray[0];
        int chairNumber = int.Parse(infoArray[1]);

        PREQ_Bet bettingData = new PREQ_Bet();

        bettingData.tableId = PGameInfo.tableId;
        // The bet is placed from the user's own seat onto the chair parsed from areaInfo, with the
        // selected chip's value.
        bettingData.chairNumber = PGameInfo.mainChairNumber;
        bettingData.targetChairNumber = chairNumber;
        bettingData.betChip = currentSelectChip;
        bettingData.betType = (scheck == "BET" ? P_BET_TYPE.BET : P_BET_TYPE.PAIR);
        Master.GameSocketSend(bettingData, (string res) =>
        {
            Service.ProcessRun(res);
        });
    }

    public void Rebet()
    {
        if (PGameInfo.isRebet)
            return;

        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);
        // Disabled before sending, so further presses cannot send another rebet while the button
        // stays off.
        PgameAgent.RebetButton.interactable = false;
        PREQ_Bet data = new PREQ_Bet();
        data.tableId = PGameInfo.tableId;
        data.betChip = currentSelectChip;
        // No target chair is set. The REBET type together with the user's seat identifies the
        // request, and StartRebetChipAction later animates every chair listed in the reply.
        data.betType = P_BET_TYPE.REBET;
        data.chairNumber = PGameInfo.mainChairNumber;

        Master.GameSocketSend(data, (string res) =>
        {
            Service.ProcessRun(res);
        });
    }

    public void MaxBet(string chairInfo)
    {
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);

        // chairInfo uses the same "prefix_chairNumber" form as Bet, and only the number is used.
        // The chair is both the seat and the target.
        string[] infoArray = chairInfo.Split('_');

        string scheck = infoArray[0];
        int chairNumber = int.Parse(infoArray[1]);

        Chair chair = PgameAgent.GetChair(chairNumber);
        // Both the MAX and DOUBLE buttons of that chair are turned off before the request goes
        // out.
        chair.MAX_Button.GetComponent<Button>().interactable = false;
        chair.DOUBLE_Button.GetComponent<Button>().interactable = false;

        PREQ_Bet data = new PREQ_Bet();
        data.tableId = PGameInfo.tableId;
        data.chairNumber = chairNumber;
        data.targetChairNumber = chairNumber;
        data.betChip = currentSelectChip;
        data.betType = P_BET_TYPE.MAX;
        Master.GameSocketSend(data, (string res) =>
        {
            Service.ProcessRun(res);
        });
    }

    public void DoubleBet(string chairInfo)
    {
        // Turns off the global double button as well as the chair's own one, which then shrinks to
        // zero scale over 0.2 seconds.
        PgameAgent.DoubleButton.interactable = false;
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);

        string[] infoArray = chairInfo.Split('_');

        string scheck = infoArray[0];
        int chairNumber = int.Parse(infoArray[1]);

        Chair chair = PgameAgent.GetChair(chairNumber);
        chair.DOUBLE_Button.GetComponent<Button>().interactable = false;
        SelreriaChain.rectTransform(chair.DOUBLE_Button).DOScale(0, 0.2f);

        PREQ_Bet data = new PREQ_Bet();
        data.tableId = PGameInfo.tableId;
        data.chairNumber = chairNumber;
        data.targetChairNumber = chairNumber;
        data.betChip = currentSelectChip;
        data.betType = P_BET_TYPE.DOUBLE;
        Master.GameSocketSend(data, (string res) =>
        {
            Service.ProcessRun(res);
        });
    }

    public void ChipAction(PRES_Bet data)
    {
        // mainChair is looked up by user id, so it is the bettor's own seat even when the bet
        // lands on another chair.
        Chair targetChair = PgameAgent.GetChair(data.targetChairNumber);
        Chair mainChair = PgameAgent.GetUserMainChair(data.userId);

        // Pair bets fly to the chair's PairArea, and all other bet types fly to its BetArea.
        UnityEngine.Object toTarget = data.betType == P_BET_TYPE.PAIR ? targetChair.PairArea : targetChair.BetArea;

        // The local user's chips start from the shared chip area set in Awake, and other players'
        // chips start from the chip area of their seat.
        UnityEngine.Object targetArea = data.userId == UserInfo.userId ? PgameAgent.ChipStartPosition : PgameAgent.GetChair(data.chairNumber).ChipArea;

        Vector3 toVec = Vector3.zero;

        GameObject chipSet = Helper.LoadItem(ITEM.CHIP_SET, targetArea as GameObject);

        // Moves the target chair last among its siblings so the incoming chips draw above the
        // other chairs.
        targetChair.transform.SetAsLastSibling();
        chipSet.GetComponent<ChipSet>().AddChip(data.betChip, false, false);
        // The chip set is created under the start area and then reparented to the target. Tweening
        // its anchored position to zero then moves it to the target area's anchor over 0.6
        // seconds.
        SelreriaChain.SetParent(chipSet, toTarget as GameObject);

        Master.audioAgent.PlayAudio("EC_ChipThrow", 1f);
        SelreriaChain.rectTransform(chipSet).DOAnchorPos(toVec, 0.6f).OnComplete(() =>
       {
           // The chips are committed to the target chair before the temporary chip set is removed,
           // so the stack appears as the flying chip disappears.
           ChipSetAction(data);
           mainChair.RefreshChip(data.userChip);
           if (data.userId == UserInfo.userId)
           {
               // Only the local user's bet changes their balance here, so only then are the
               // selectable chips recomputed.
               RefreshBetChip();
           }

           Helper.RemoveItem(ITEM.CHIP_SET, chipSet);
       });
    }

    public void StartRebetChipAction(PRES_Bet data)
    {

        // Each bet entry gets its own coroutine, so all entries fly at the same time rather than
        // one after another.
        for (int i = 0; i < data.userBetList.Count; i++)
        {
            Chair chair = PgameAgent.GetChair(data.userBetList[i].chairNumber);
            chair.Is_Bet = true;
            chair.BetAnimation.GetComponent<BetArrow>().StopAnimation();
            StartCoroutine(RebetChipAction(data.chairNumber, data.userId, data.userChip, data.userBetList[i]));
        }
    }

    /// <summary>
    /// chairNumber is the bettor's seat and data.chairNumber is the chair receiving this entry.
    /// userChip is the bettor's new balance, while data.userChip is this entry's amount.
    /// </summary>
    IEnumerator RebetChipAction(int chairNumber, long targetUserId, long userChip, UserChipList data)
    {
        Chair targetChair = PgameAgent.GetChair(data.chairNumber);
        Chair mainChair = PgameAgent.GetChair(chairNumber);
        if (targetUserId == UserInfo.userId)
        {
            // For the local user, a chair that received a non-zero rebet has its max and double
            // options turned off.
            if (data.userChip > 0)
            {
                targetChair.InActiveMaxAndDoubleButton();
            }
        }

        UnityEngine.Object targetArea = targetUserId == UserInfo.userId ? PgameAgent.ChipStartPosition : mainChair.ChipArea;

        Vector3 toVec = Vector3.zero;

        GameObject chipBundle = Helper.LoadItem(ITEM.CHIP_BUNDLE, targetArea as GameObject);

        chipBundle.GetComponent<ChipBundle>().AddChip(chairNumber, data.userChip, false);
        // Rebets always go to the BetArea, never to the PairArea.
        SelreriaChain.SetParent(chipBundle, targetChair.BetArea);

        SelreriaChain.rectTransform(chipBundle).DOAnchorPos(toVec, 0.6f);

        Master.audioAgent.PlayAudio("EC_ChipThrow", 1f);
        // Waits as long as the 0.6 second tween so the chips are added to the stack only after the
        // bundle arrives.
        yield return new WaitForSeconds(0.6f);

        targetChair.BetChip[0].AddChip(chairNumber, data.userChip, false);
        Helper.RemoveItem(ITEM.CHIP_BUNDLE, chipBundle);
        mainChair.RefreshChip(userChip);
        // Runs once per coroutine, so the balance and chip limits are recomputed once for each
        // entry.
        RefreshBetChip();

    }

    public void ChipSetAction(PRES_Bet data)
    {
        Chair targetChair = PgameAgent.GetChair(data.targetChairNumber);
        // The chips are recorded under the bettor's main seat number rather than the chair that
        // sent the request.
        int mainChairNumber = PgameAgent.GetUserMainChairNumber(data.userId);
        targetChair.AddBetChip(mainChairNumber, data.betChip, data.betType);
    }

    public void DealAct()
    {
        PgameAgent.DealEffectButton.GetComponent<Button>().interactable = false;
        // The flag is set before the request is built, so PREQ_Deal carries the new value.
        PGameInfo.isDeal = true;
        Master.GameSocketSend(new PREQ_Deal(PGameInfo.isDeal), (string res) =>
        {
            Service.ProcessRun(res);
        });
    }

    public void DealCancelAct()
    {
        // Same as DealAct, with the flag cleared and the ready button turned off instead.
        PgameAgent.DealReadyButton.GetComponent<Button>().interactable = false;
        PGameInfo.isDeal = false;
        Master.GameSocketSend(new PREQ_Deal(PGameInfo.isDeal), (string res) =>
        {
            Service.ProcessRun(res);
        });
    }

    public void ClearBet()
    {
        PgameAgent.ClearBetButton.interactable = false;
        PREQ_Bet data = new PREQ_Bet();
        // Sends only the type and the user's seat. The chips are removed later through
        // ClearAction.
        data.betType = P_BET_TYPE.CLEAR;
        data.chairNumber = PGameInfo.mainChairNumber;
        Master.GameSocketSend(data, (string res) =>
        {
            Service.ProcessRun(res);
        });
    }

    /// <summary>
    /// Removes the chips of seat chairNumber from every chair's bet and pair stacks and from all
    /// insurance stacks. isDealerGet is passed through to decide how the chips leave.
    /// </summary>
    public void ClearAction(int chairNumber, bool isDealerGet = false)
    {
        List<Chair> list = PgameAgent.GetChairList();
        Chair mainChair = PgameAgent.GetChair(chairNumber);

        for (int i = 0; i < list.Count; i++)
        {
            #region BetChip
            // Checking Count first skips empty stacks before the key lookup.
            if (list[i].BetChip[0].Dic.Count > 0 && list[i].BetChip[0].Dic.ContainsKey(chairNumber))
            {
                // On chairs owned by the same user as chairNumber's seat, the whole stack goes
                // back to the player. On other players' chairs, only this seat's chips are
                // removed, and isDealerGet is not used there.
                if (mainChair.UserId == list[i].UserId)
                {
                    list[i].BetChip[0].MoveChipSetToPlayer(isDealerGet);
                }
                else
                {
                    list[i].BetChip[0].ClearOnlyMyChip(chairNumber, false);
                }
            }

            #endregion
            #region PairChip
            if (list[i].PairChip.Dic.Count > 0 && list[i].PairChip.Dic.ContainsKey(chairNumber))
            {
                if (mainChair.UserId == list[i].UserId)
                {
                    list[i].PairChip.MoveChipSetToPlayer(isDealerGet);
                }
                else
                {
                    list[i].PairChip.ClearOnlyMyChip(chairNumber, false);
                }
            }
            #endregion
        }

        for (int i = 0; i < PgameAgent.InsuranceChipList.Length; i++)
        {
            if (PgameAgent.InsuranceChipList[i].Dic.Count > 0 && PgameAgent.InsuranceChipList[i].Dic.ContainsKey(chairNumber))
            {
                // Insurance stacks always remove only this seat's chips, but unlike the bet and
                // pair stacks, isDealerGet is passed on here.
                PgameAgent.InsuranceChipList[i].ClearOnlyMyChip(chairNumber, isDealerGet);
            }
        }
    }
}
