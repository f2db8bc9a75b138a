/*
 * Groups the chip stacks that several seats place on one table spot. It keeps one ChipSet per
 * chair number from 1 to 5 in Dic and lays out the shown ones using positions that the agent
 * provides for the current stack count. AddChip creates or tops up a chair's stack. The CopySet
 * and Copy methods fill stacks from another bundle or dictionary, and the Copy methods spawn a
 * pooled bundle at this one's position and scale. MoveChipSetToPlayer and ClearOnlyMyChip spawn a
 * pooled chip set that flies to the player's or dealer's chip area and goes back to the pool when
 * its tween ends. Clear runs whenever the bundle is enabled.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using Random = System.Random;
using DG.Tweening;
using System.Runtime.CompilerServices;

public class ChipBundle : MonoBehaviour
{
    public ChipSet[] ChipSetList;                  //칩 셋 배열

    public P_CHIPBUNDLE_TYPE type;                 //Type

    /// <summary>
    /// Keys are chair numbers, and each value is that chair's entry in ChipSetList, indexed
    /// chairNum - 1. Only chairs currently shown are present.
    /// </summary>
    public Dictionary<int, ChipSet> Dic = new Dictionary<int, ChipSet>();         //의자 번호별 칩 셋 딕셔너리

    private void OnEnable()
    {
        Clear();
    }

    /// <summary>
    /// 칩 추가
    /// </summary>
    /// <param name="chairNum"></param>
    /// <param name="chipValue"></param>
    /// <param name="isResult"></param>
    public void AddChip(int chairNum, long chipValue, bool isResult = false)
    {
        // Chair numbers outside 1 to 5 and zero amounts are logged and dropped, so this path
        // indexes ChipSetList only from 0 to 4.
        if (chairNum <= 0 || chairNum > 5)
        {
            Debug.Log("Chair Number is Wrong. Your Chair Number Is : " + chairNum);
            return;
        }

        if (chipValue == 0)
        {
            Debug.Log(" ChipValue 가 0 이다. AddChip 할 수 없음. ");
            return;
        }

        if (Dic.ContainsKey(chairNum))
        {            // 딕셔너리에 존재하는 번호이면 해당 의자에 칩을 추가한다
            // For an existing stack, the amount is added to it, with the insurance flag taken from
            // this bundle's type.
            Dic[chairNum].AddChip(chipValue, type == P_CHIPBUNDLE_TYPE.INSURANCE, isResult);
        }
        else // 딕셔너리에 존재하지 않는 의자 번호이면
        {
            // For a new stack, the chair's fixed ChipSet is registered and every stack is
            // repositioned for the new count before the new one is shown and marked as the local
            // user's or not.
            Dic.Add(chairNum, ChipSetList[chairNum - 1]);
            SetPositionChipSet();

            Dic[chairNum].gameObject.SetActive(true);
            Dic[chairNum].isMine = PGameAgent.Instance.IsMyChair(chairNum);
            Dic[chairNum].AddChip(chipValue, type == P_CHIPBUNDLE_TYPE.INSURANCE, isResult);
            ChipSetList[chairNum - 1].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 칩셋 위치 조정
    /// </summary>
    public void SetPositionChipSet()
    {
        if (Dic.Count == 0)
        {
            return;
        }

        // The position list is chosen by how many stacks are shown and handed out in Dic's
        // enumeration order. For example, with chairs 2 and 4 present, the list for count 2 is
        // used and each stack takes the next entry.
        var list = PGameAgent.Instance.ChipSetPositionDic[Dic.Count];
        var i = 0;

        foreach (var chipSet in Dic.Values)
        {
            chipSet.gameObject.localPosition(list[i++]);
        }
    }

    /// <summary>
    /// Clear.
    /// </summary>
    public void Clear()
    {

        // Hides every ChipSet, not just those in Dic, and then forgets all chairs; no chips fly
        // anywhere.
        foreach (var chipSet in ChipSetList)
        {
            chipSet.gameObject.SetActive(false);
        }

        Dic.Clear();
    }

    /// <summary>
    /// Clear.
    /// </summary>
    public void Clear(int targetChairNum)
    {
        // Only re-lays out the current stacks, and returns at once when none are shown.
        if (Dic.Count == 0)
        {
            return;
        }

        SetPositionChipSet();
    }

    /// <summary>
    /// 칩값 가져온다.
    /// </summary>
    /// <param name="chairNum"></param>
    /// <returns></returns>
    public long GetChipValue(int chairNum)
    {
        // Throws KeyNotFoundException when the chair has no stack in this bundle.
        return Dic[chairNum].ChipValue;
    }

    /// <summary>
    /// Adds the source's per-chair amounts through AddChip, so existing stacks grow rather than
    /// being replaced. A DOUBLE bundle then takes Helper.DOUBLE_CHIP_SIZE scale; any other type is
    /// scaled to zero and stays invisible until something scales it up.
    /// </summary>
    public void CopySet(ChipBundle chipBundle)
    {
        foreach (var chairNum in chipBundle.Dic.Keys)
        {
            AddChip(chairNum, chipBundle.Dic[chairNum].ChipValue);
        }

        gameObject.localScale(type == P_CHIPBUNDLE_TYPE.DOUBLE ? Helper.DOUBLE_CHIP_SIZE : Vector3.zero);

    }

    /// <summary>
    /// Same as the plain copy, but chairs listed in noBetChairList are skipped. For example, source
    /// chairs 1 and 3 with the list {3} copy only chair 1.
    /// </summary>
    public void CopySet(ChipBundle chipBundle, List<int> noBetChairList)
    {
        bool isTrue = true;

        foreach (var chairNum in chipBundle.Dic.Keys)
        {
            isTrue = true;

            foreach (var noChairNum in noBetChairList)
            {
                if (chairNum == noChairNum)
                {
                    isTrue = false;
                }
            }

            if (isTrue)
                AddChip(chairNum, chipBundle.Dic[chairNum].ChipValue);
        }

        gameObject.localScale(type == P_CHIPBUNDLE_TYPE.DOUBLE ? Helper.DOUBLE_CHIP_SIZE : Vector3.zero);
    }

    public void CopySet(ChipBundle chipBundle, Dictionary<int, ChipSet> dic)
    {
        // Amounts come from the given dictionary, and the scale follows the same rule as the other
        // CopySet overloads.
        foreach (var chairNum in dic.Keys)
        {
            AddChip(chairNum, dic[chairNum].ChipValue);
        }

        gameObject.localScale(type == P_CHIPBUNDLE_TYPE.DOUBLE ? Helper.DOUBLE_CHIP_SIZE : Vector3.zero);

    }

    /// <summary>
    /// 칩 번들 생성
    /// </summary>
    /// <param name="isClear"></param>
    /// <returns></returns>
    public GameObject CopyChipBundle(GameObject parentPos, bool isClear = false)
    {
        // The new bundle is parented under parentPos, filled with this bundle's per-chair amounts
        // and given this bundle's local position and scale. With isClear, this bundle is then
        // emptied without animation.
        GameObject ChipBundlePref = Helper.LoadItem(ITEM.CHIP_BUNDLE, parentPos);
        ChipBundle chipBundle = ChipBundlePref.GetComponent<ChipBundle>();

        foreach (var chairNum in Dic.Keys)
        {
            Debug.Log("chairNum : " + chairNum);
            Debug.Log("Dic[chairNum].ChipValue : " + Dic[chairNum].ChipValue);
            chipBundle.AddChip(chairNum, Dic[chairNum].ChipValue);
        }

        ChipBundlePref.localPosition(gameObject.localPosition());
        ChipBundlePref.localScale(gameObject.localScale());

        if (isClear)
        {
            Debug.Log("===== Copy 함과 동시에 칩번들을 클리어 시킨다 =====");
            Clear();
        }

        return ChipBundlePref;
    }

    public GameObject CopyDicChipBundle(Dictionary<int, ChipSet> Dic, GameObject parentPos, bool isClear = false, bool isResult = false)
    {
        // Returns null rather than an empty bundle when the dictionary holds no chairs.
        if (Dic.Count == 0)
            return null;

        GameObject ChipBundlePref = Helper.LoadItem(ITEM.CHIP_BUNDLE, parentPos);
        ChipBundle chipBundle = ChipBundlePref.GetComponent<ChipBundle>();

        foreach (var chairNum in Dic.Keys)
        {
            chipBundle.AddChip(chairNum, Dic[chairNum].ChipValue, isResult);
        }


        ChipBundlePref.localPosition(gameObject.localPosition());
        ChipBundlePref.localScale(gameObject.localScale());

        if (isClear)
        {
            Clear();
        }

        return ChipBundlePref;
    }

    public GameObject CopyChipSetChipBundle(int chairNum, GameObject parentPos, long chipValue = 0, bool isClear = false)
    {

        GameObject ChipBundlePref = Helper.LoadItem(ITEM.CHIP_BUNDLE, parentPos);
        ChipBundle chipBundle = ChipBundlePref.GetComponent<ChipBundle>();

        // A chair that belongs to the local user is redirected to the main chair number. With
        // chipValue 0, the amount is then read from the main chair's stack, which must exist in
        // Dic.
        if (PGameAgent.Instance.IsMyChair(chairNum))
        {
            chairNum = PGameInfo.mainChairNumber;
        }

        if (chipValue == 0)
        {
            chipBundle.AddChip(chairNum, Dic[chairNum].ChipValue);
        }
        else
        {
            chipBundle.AddChip(chairNum, chipValue);
        }
        ChipBundlePref.localPosition(gameObject.localPosition());
        ChipBundlePref.localScale(gameObject.localScale());

        // isClear hides and removes only this chair's stack, and leaves the other stacks where
        // they are.
        if (isClear)
        {
            Dic[chairNum].gameObject.SetActive(false);
            Dic.Remove(chairNum);
        }

        return ChipBundlePref;
    }

    public void ClearOnlyMyChip(int chairNum, bool isDealerGet = false)
    {

        // A pooled chip set holding the chair's amount is spawned on the chair's stack, and the
        // stack itself is hidden so that only the pooled set is seen moving.
        if (Dic.ContainsKey(chairNum))
        {
            GameObject chipSetObj = Helper.LoadItem(ITEM.CHIP_SET, Dic[chairNum].gameObject);
            ChipSet chipSet = chipSetObj.GetComponent<ChipSet>();
            chipSet.isMine = PGameAgent.Instance.IsMyChair(chairNum);
            chipSet.AddChip(Dic[chairNum].ChipValue, type == P_CHIPBUNDLE_TYPE.INSURANCE, false);

            Dic[chairNum].gameObject.SetActive(false);
            // The local user's chips go to the dealer's area when isDealerGet is set, and
            // otherwise to the betting manager's chip area. Another user's chips go to the chip
            // area of that user's main chair; if no main chair is found, the set stays under the
            // hidden stack.
            if (PGameAgent.Instance.IsMyChair(chairNum))
            {
                if (isDealerGet)
                {
                    chipSetObj.SetParent(PGameAgent.Instance.DealerChipArea);
                }
                else
                {
                    chipSetObj.SetParent(PGameAgent.Instance.bettingManager.ChipArea);
                }
            }
            else
            {
                var mainChair = PGameAgent.Instance.GetUserMainChair(PGameAgent.Instance.GetChair(chairNum).UserId);
                if (mainChair != null)
                {
                    chipSetObj.SetParent(mainChair.ChipArea);
                }
            }
            // The flying set goes back to the pool when its 0.6 s slide to the new parent's anchor
            // ends.
            chipSetObj.rectTransform().DOAnchorPos(Vector2.zero, 0.6f).OnComplete(() =>
            {
                Helper.RemoveItem(ITEM.CHIP_SET, chipSetObj);
            });
        }

        // Removing a chair that isn't present does nothing, and the remaining stacks are laid out
        // again either way.
        Dic.Remove(chairNum);
        SetPositionChipSet();
    }

    /// <summary>
    /// Merges another dictionary's per-chair amounts into this bundle; an empty dictionary is
    /// ignored.
    /// </summary>
    public void AddChipBundle(Dictionary<int, ChipSet> Dic, bool isResult = false)
    {
        if (Dic.Count == 0)
        {
            return;
        }

        foreach (var chairNum in Dic.Keys)
        {
            AddChip(chairNum, Dic[chairNum].ChipValue, isResult);
        }
    }

    /// <summary>
    /// 칩셋 위치를 플레이어에게로 이동
    /// </summary>
    public void MoveChipSetToPlayer(bool isDealerGet = false)
    {

        if (Dic.Count == 0)
        {
            return;
        }

        // Each chair's stack is sent as in ClearOnlyMyChip, with a chip sound per stack. Dic is
        // changed only after the loop, since changing it during enumeration would throw.
        foreach (var chairNum in Dic.Keys)
        {
            GameObject chipSetObj = Helper.LoadItem(ITEM.CHIP_SET, Dic[chairNum].gameObject);
            ChipSet chipSet = chipSetObj.GetComponent<ChipSet>();

            chipSet.isMine = PGameAgent.Instance.IsMyChair(chairNum);
            chipSet.AddChip(Dic[chairNum].ChipValue, type == P_CHIPBUNDLE_TYPE.INSURANCE, false);

            Dic[chairNum].gameObject.SetActive(false);
            if (PGameAgent.Instance.IsMyChair(chairNum))
            {
                if (isDealerGet)
                {
                    chipSetObj.SetParent(PGameAgent.Instance.DealerChipArea);
                }
                else
                {
                    chipSetObj.SetParent(PGameAgent.Instance.bettingManager.ChipArea);
                }

            }
            else
            {
                var mainChair = PGameAgent.Instance.GetUserMainChair(PGameAgent.Instance.GetChair(chairNum).UserId);
                if (mainChair != null)
                {
                    chipSetObj.SetParent(mainChair.ChipArea);
                }
            }
            MasterAgent.Instance.audioAgent.PlayAudio("EC_ChipBring", 1f);
            chipSetObj.rectTransform().DOAnchorPos(Vector2.zero, 0.6f).OnComplete(() =>
            {
                Helper.RemoveItem(ITEM.CHIP_SET, chipSetObj);
            });
        }

        // Stacks are hidden and forgotten right away while their pooled copies are still flying.
        Clear();
    }
}
