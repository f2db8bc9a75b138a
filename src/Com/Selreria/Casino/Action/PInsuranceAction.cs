/*
 * Handles the reply to an insurance request. Failure codes are reported by log or notice, and a
 * successful reply for another table is dropped. On success, the local user's insurance button for
 * that seat is disabled, a chip animation starts, and the user's main chair and the insurance
 * panel get the new chip total.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Com.Selreria.Casino.Action
{
    public class PInsuranceAction : BaseAction
    {
        /// <summary>
        /// A reply that is not a PRES_Insurance gives a null res, so the first member access
        /// throws.
        /// </summary>
        public override void Action(BaseMessage message)
        {
            // 블랙잭 죽는 에러 때문에 Refresh Start() 부터 방어
            if (PGameMaster.PlayNowPanel.activeSelf) return;

            base.Action(message);
            var res = message as PRES_Insurance;

            if (res.isSuccess == false)
            {
                if (res.serverStatus == "PINS1")
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ": 실패";
                }
                else if (res.serverStatus == "PINS2")
                {
                    // Only the requesting user gets the insurance button back with a notice and a
                    // log line; other clients show nothing.
                    if (res.userId == UserInfo.userId)
                    {
                        PGameMaster.InsurancePanel.ActiveInsuranceButton(res.insuranceChairNumber);
                        PGameMaster.NoticeText.ShowNotice(ScriptLocalization.Get("modal.notEnoughChips", false, 0));
                        PGameMaster.Log_Text.text = res.serverStatus + ": 유저칩 부족";
                    }
                }
                else if (res.serverStatus == "PINS3")
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ": 배팅상태가 아님";
                }
                else if (res.serverStatus == "PINS4")
                {
                    if (res.userId == UserInfo.userId)
                    {
                        PGameMaster.NoticeText.ShowNotice("인슐런스 상태가 아님");
                    }
                }
                else if (res.serverStatus == "PINS8")
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ": 유저정보 찾을 수 없음";
                }
                else if (res.serverStatus == "PINS9")
                {
                    PGameMaster.Log_Text.text = res.serverStatus + ": 서버오류";
                }
                return;
            }

            // Failures are handled before this check, so they are reported whatever the tableId.
            if (res.tableId != PGameInfo.tableId)
            {
                return;
            }
            
            Debug.Log("인슐런스");

            if (res.userId == UserInfo.userId)
            {
                // 받은 사람의 인슐런스 버튼 처리
                PGameMaster.InsurancePanel.GetComponent<InsurancePanel>().InActiveInsuranceButton(res.insuranceChairNumber);
            }

            // The animation starts first, but the chip totals below change at once, without
            // waiting for it.
            Master.StartCoroutine(Animation(res));
            // 유저 칩 갱신
            Chair mainChair = PGameMaster.GetUserMainChair(res.userId);
            mainChair.RefreshChip(res.userChip);
            PGameMaster.InsurancePanel.GetComponent<InsurancePanel>().RefreshUserChip(res.chairNumber, res.userChip);
        }



        IEnumerator Animation(PRES_Insurance res)
        {
            // A zero insurance bet skips the animation.
            if (res.insuranceChip == 0)
            {
                Debug.Log("인슐런스 칩이 0");
                yield break;
            }

            // 애니메이션
            Chair chair = PGameMaster.GetChair(res.chairNumber);

            var chip = new ChipSet
            {
                ChipValue = res.insuranceChip,
            };


            GameObject copyChipBundle = chair.BetChip[0].CopyChipSetChipBundle(res.chairNumber, chair.BetArea, res.insuranceChip, false);
            // insuranceChairNumber is 1-based, so seat 3 uses index 2 of the area list.
            copyChipBundle.rectTransform().SetParent(PGameMaster.InsuranceChipAreaList[res.insuranceChairNumber - 1].transform);
            copyChipBundle.rectTransform().DOAnchorPos(Vector2.zero, 0.6f);

            Master.audioAgent.PlayAudio("EC_ChipThrow", 1f);

            yield return new WaitForSeconds(0.6f);

            Helper.RemoveItem(ITEM.CHIP_BUNDLE, copyChipBundle);

            // The real insurance chip is added only after the 0.6 s copy has been removed, keyed
            // by the betting chair's number.
            PGameMaster.InsuranceChipList[res.insuranceChairNumber - 1].AddChip(res.chairNumber, res.insuranceChip, false);

        }
    }
}
