/*
 * Handles the server's bet-start reply for the pontoon table. A successful reply for the current
 * table resets the shared PGameInfo betting timer and flags. It also starts the countdown
 * animation and opens the seating area, and a seated user gets the betting bar and per-chair bet
 * controls. A failed reply is routed by serverStatus: one code returns chips and clears the table,
 * and the others only write the log text.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

namespace Com.Selreria.Casino.Action {
  public class PBetStartAction : BaseAction {
    public PBetStartAction() {

    }

    public override void Action(BaseMessage message) {
      base.Action(message);
      PRES_BetStart res = message as PRES_BetStart;

      if (res.isSuccess == false) {

      } else {
        // Replies addressed to another table are ignored.
        if (res.tableId != PGameInfo.tableId) {
          return;
        }

        // Both timers take the same server value, and the flags mark the betting phase as open and
        // play as not running.
        PGameInfo.betTime = res.betTime;
        PGameInfo.totalBetTime = res.betTime;
        PGameInfo.Is_BettingTime = true;
        PGameInfo.Is_Play = false;

        PGameMaster.StartCoroutine(PGameMaster.BetTimeCountAnimation());
        PGameMaster.PlayNowPanel.SetActive(false);
        PGameMaster.PlaceYourBet.SetActive(true); // 배팅하세요

        PGameMaster.ActiveSitArea();
        if (PGameInfo.isSit) {
          PGameMaster.ShowBettingBar();

          List<Chair> sitChairs = PGameMaster.GetUserSitChair(UserInfo.userId); //유저의 자리체크
          if (sitChairs != null) {
            for (int i = 0; i < sitChairs.Count; i++) {
              sitChairs[i].ActiveMaxAndDoubleButton();
              sitChairs[i].BetAnimation.SetActive(true);
            }
          }
        }
      }

      // Success ends here, so everything below handles a failed reply.
      if (res.isSuccess == true) {
        return;
      }

      if (res.serverStatus == "PBSS1") {
        // Each chair the user sits in has its bet and pair chips moved back to the player before
        // all chairs and the dealer's cards are cleared.
        List<int> sitChairNumber = PGameMaster.GetUserSitChairNumber();
        if (sitChairNumber != null) {
          foreach (int number in sitChairNumber) {
            Chair chair = PGameMaster.GetChair(number);
            Master.StartCoroutine(chair.MoveBetChipAndPairChipToPlayer());
          }
        }
        PGameMaster.PlayNowPanel.SetActive(false);
        PGameMaster.AllChairClear();
        Master.StartCoroutine(PGameMaster.DealerCardClear(0f));
        PGameMaster.HideBettingBar();
        PGameMaster.PlaceYourBet.SetActive(false);
      } else if (res.serverStatus == "PBSS2") {
        PGameMaster.Log_Text.text = res.serverStatus + ": 배팅 중지";

      } else if (res.serverStatus == "PBSS9") {
        PGameMaster.Log_Text.text = res.serverStatus + ": 점검 시작";
      }
    }

  }
}
