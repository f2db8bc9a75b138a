/*
 * Settles a round when the dealer's cards arrive. On success it refreshes each listed user's chip
 * count, has the dealer take chips from losing hands and pay winners, and returns push stakes
 * after a delay. It then either pays insurance or sweeps insurance chips to the dealer. Finally it
 * clears the table and, one second later, checks whether the local user can still afford the
 * table. These animations run as separate coroutines, so several overlap in time. A reply arriving
 * while the play-now panel is open only clears the table, and a failed reply clears it and logs
 * serverStatus.
 */
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;
using System.Collections.Generic;

namespace Com.Selreria.Casino.Action {
  public class PDealerCardAction : BaseAction {
    public PDealerCardAction() {

    }

    public override void Action(BaseMessage message) {
      if(PGameMaster.PlayNowPanel.activeSelf == true) {
        PGameMaster.StartCoroutine(PGameMaster.Clear());
        return;
      }
      
      base.Action(message);
      PRES_DealerCard res = message as PRES_DealerCard;

      if (res.isSuccess == false) {

      } else {
        PGameMaster.SetChairTurnOFF();

        //유저 칩String
        for (int i = 0; i < res.userChipList.Count; i++) {
          // Users without a main chair at this table are skipped.
          Chair userMainChair = PGameMaster.GetUserMainChair(res.userChipList[i].userId);

          if(userMainChair != null) {
            userMainChair.RefreshChip(res.userChipList[i].userChip);
          }
        }

        if(res.loseUserList != null) { //패배자있으면
          if(res.loseUserList.Count != 0) {
            for (int i = 0; i < res.loseUserList.Count; i++) {
              // Each loser entry names a chair and a split hand, so a split chair can lose one
              // hand and keep the other.
              PGameMaster.DealerTakeChipFromLoser(res.loseUserList[i].chairNumber, res.loseUserList[i].splitIndex);
            }

          }
        }

        if(res.winUserList != null) { // 승리자 있으면
          if(res.winUserList.Count != 0) {
            PGameMaster.DealerGiveChipToWinner(res);
          }
        }

        if (res.pushUserList != null) {
          if (res.pushUserList.Count != 0) {
            Master.StartCoroutine(PushUserAnimation(res));
          }
        }

        // Insurance is either paid to its owners, or each non-empty insurance bundle is copied and
        // flown to the dealer chip area over 0.6 s. The copy is removed when its tween completes.
        if (res.insuranceUserList != null && res.insuranceUserList.Count != 0) { //보험받은사람있으면
          Master.StartCoroutine(InsurancePlayerGetChipAnimation(res));
        } else { // 없으면
          for(int i = 0; i < PGameMaster.InsuranceChipList.Length; i++) {
            if(PGameMaster.InsuranceChipList[i].Dic.Count == 0) {
              continue;
            }

            GameObject copyChipBundle = PGameMaster.InsuranceChipList[i].CopyChipBundle(PGameMaster.InsuranceChipAreaList[i]);
            copyChipBundle.transform.SetParent(PGameMaster.DealerChipArea.transform);

            Master.audioAgent.PlayAudio("EC_ChipThrow", 1f);
            SelreriaChain.rectTransform(copyChipBundle).DOAnchorPos(Vector2.zero, 0.6f).OnComplete(() => {
              Helper.RemoveItem(ITEM.CHIP_BUNDLE, copyChipBundle);
            });
          }
        }

        // Clear and UserStandUp start together, and the stand-up check waits its own second before
        // running.
        PGameMaster.StartCoroutine(PGameMaster.Clear());
        PGameMaster.StartCoroutine(UserStandUp());
      }

      if (res.isSuccess == true) {
        return;
      }
      PGameMaster.StartCoroutine(PGameMaster.Clear());
      if (res.serverStatus == "PDCS1") {
        PGameMaster.Log_Text.text = res.serverStatus + ": 실패";
      }else if (res.serverStatus == "PDCS8") {
        PGameMaster.Log_Text.text = res.serverStatus + ": 유저 정보 찾을 수 없음";
      }else if (res.serverStatus == "PDCS9") {
        PGameMaster.Log_Text.text = res.serverStatus + ":  서버 오류";
      }
    }

    /// <summary>
    /// If the local user's chips fell below the table minimum, stands them up and offers the shop;
    /// the shop popup opens only when the user confirms.
    /// </summary>
    IEnumerator UserStandUp() {
      yield return new WaitForSeconds(1f);

      if(UserInfo.userChip < PGameInfo.minChip) {
        GameObject.Find("PontoonManager").GetComponent<PontoonManager>().Stand_Act();
        Helper.ShowModalPopup(ScriptLocalization.Get("game.shop"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_AND_CANCEL, (bool bol) => {
          if (bol == false) {
            return;
          }
          GameObject popup = Helper.PrefabLoad("Prefabs/Popup/Shop_Panel", GameObject.Find("Canvas"));
          popup.GetComponent<ShopPopup>().InitShopInfo(false);
        });
      }

    }

    /// <summary>
    /// Runs in two passes that both skip empty bundles: first each insurance bundle receives a copy
    /// flown in from the dealer area, and 0.5 s after those start, each bundle is moved to its
    /// player.
    /// </summary>
    IEnumerator InsurancePlayerGetChipAnimation(PRES_DealerCard res) {
      for (int i = 0; i < PGameMaster.InsuranceChipList.Length; i++) {
        if (PGameMaster.InsuranceChipList[i].Dic.Count == 0) {
          continue;
        }

        Master.StartCoroutine(InsuranceCopyChip(PGameMaster.InsuranceChipList[i]));
      }

      yield return new WaitForSeconds(0.5f);
      
      for (int i = 0; i < PGameMaster.InsuranceChipList.Length; i++) {
        if (PGameMaster.InsuranceChipList[i].Dic.Count == 0) {
          continue;
        }
        
        PGameMaster.InsuranceChipList[i].MoveChipSetToPlayer(false);
      }
    }

    /// <summary>
    /// The copy is created at the dealer chip area, reparented under the bundle and tweened to
    /// anchored position zero within it. After the 0.6 s tween the copy is removed and the bundle's
    /// own Dic is passed to AddChipBundle.
    /// </summary>
    IEnumerator InsuranceCopyChip(ChipBundle insuranceChipBundle) {
      GameObject copyChipBundle = insuranceChipBundle.CopyChipBundle(PGameMaster.DealerChipArea, false);
      copyChipBundle.transform.SetParent(insuranceChipBundle.transform);
      SelreriaChain.rectTransform(copyChipBundle).DOAnchorPos(Vector2.zero, 0.6f);
      
      yield return new WaitForSeconds(0.6f);

      Helper.RemoveItem(ITEM.CHIP_BUNDLE, copyChipBundle);
      insuranceChipBundle.AddChipBundle(insuranceChipBundle.Dic, false);

    }

    IEnumerator InsuranceCopyChipMoveToPlayer(ChipBundle insuranceChipBundle, Chair chair, GameObject parentObj) {
      GameObject copyChipBundle = insuranceChipBundle.CopyDicChipBundle(insuranceChipBundle.Dic, parentObj, true, false);
      copyChipBundle.transform.SetParent(chair.BetArea.transform);
      SelreriaChain.rectTransform(copyChipBundle).DOAnchorPos(Vector2.zero, 0.6f);
      yield return new WaitForSeconds(0.6f);

      Helper.RemoveItem(ITEM.CHIP_BUNDLE, copyChipBundle);
      chair.BetChip[0].AddChipBundle(insuranceChipBundle.Dic, false);
    }


    /// <summary>
    /// Waits one second, then returns each push hand's chips to its player and marks that hand's
    /// card as a tie. A split chair's cards are offset by one, so splitIndex 0 marks Card[1] on a
    /// split chair but Card[0] on an unsplit one.
    /// </summary>
    IEnumerator PushUserAnimation(PRES_DealerCard res) {
      yield return new WaitForSeconds(1f);

      for(int i = 0; i < res.pushUserList.Count; i++) {
        Chair chair = PGameMaster.GetChair(res.pushUserList[i].chairNumber);
        
        chair.MoveChipToPlayer(res.pushUserList[i].splitIndex);
        if (chair.Is_Split == true) {
          chair.Card[res.pushUserList[i].splitIndex + 1].SetTie();
        } else {
          chair.Card[res.pushUserList[i].splitIndex].SetTie();
        }
      }
    }
  }
}
