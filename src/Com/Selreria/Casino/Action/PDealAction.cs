/*
 * Handles the server's deal reply, dropping it before base handling while the play-now panel is
 * shown. On success it clears every chair named in the stand list. When the reply concerns the
 * local user, it swaps the deal buttons after a short delay and locks or reopens seating and
 * betting depending on isDeal. On failure it resets the local deal flag, re-enables the deal
 * buttons and reports serverStatus as log text or a localized notice.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using I2.Loc;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Com.Selreria.Casino.Action {
  public class PDealAction : BaseAction {
    public PDealAction() {

    }

    public override void Action(BaseMessage message) {
      if(PGameMaster.PlayNowPanel.activeSelf == true) {
        return;
      }
      
      base.Action(message);
      PRES_Deal res = message as PRES_Deal;
      
      if (res.isSuccess == false) {

      } else {
        // standChairNumbers is a comma-separated list, so "2,5" clears chairs 2 and 5; each entry
        // goes through int.Parse, which throws on a non-numeric entry.
        if(string.IsNullOrEmpty(res.standChairNumbers) == false) {
          string[] standNumbers = res.standChairNumbers.Split(',');
          for (int i = 0; i < standNumbers.Length; i++) {
            Chair standChair = PGameMaster.GetChair(int.Parse(standNumbers[i]));
            standChair.Clear();
          }
        }

        if (res.userId == UserInfo.userId) {
          Master.StartCoroutine(DealButtonON(res.isDeal));

          // A deal in progress locks seating and betting, and a withdrawn deal opens them again.
          if (res.isDeal == true) {
            PGameMaster.InActiveSitArea();
            PGameMaster.InActiveBettingBar();
          } else {
            PGameMaster.ActiveSitArea();
            PGameMaster.ActiveBettingBar();
          }
        }
      }

      if (res.isSuccess == true) {
        return;
      }

      // The flag and both deal buttons are reset so the user can press deal again after a rejected
      // request.
      PGameInfo.isDeal = false;
      PGameMaster.DealButton.interactable = true;
      PGameMaster.DealEffectButton.GetComponent<Button>().interactable = true;

      if (res.serverStatus == "PDES1") {
        PGameMaster.Log_Text.text = res.serverStatus + ": 실패";
      } else if (res.serverStatus == "PDES2") {
        PGameMaster.Log_Text.text = res.serverStatus + ": 배팅 상태가 아님";
      } else if (res.serverStatus == "PDES3") {
        PGameMaster.Log_Text.text = res.serverStatus + ": 유저 정보 찾을 수 없음";
      } else if (res.serverStatus == "PDES4") {
        PGameMaster.NoticeText.ShowNotice(ScriptLocalization.Get("pontoon.PDES4"));
      } else if (res.serverStatus == "PDES5") {
        PGameMaster.NoticeText.ShowNotice(ScriptLocalization.Get("pontoon.PBTS11"));
      } else if (res.serverStatus == "PDES9") {
        PGameMaster.Log_Text.text = res.serverStatus + ": 서버오류";
      }
    }

    /// <summary>
    /// After a 0.1 s wait, shows and enables exactly one of the two buttons: isDeal true gives the
    /// ready button, false gives the effect button.
    /// </summary>
    IEnumerator DealButtonON(bool isDeal) {
      yield return new WaitForSeconds(0.1f);
      PGameMaster.DealEffectButton.GetComponent<Button>().interactable = !isDeal;
      PGameMaster.DealReadyButton.GetComponent<Button>().interactable = isDeal;
      PGameMaster.DealEffectButton.SetActive(!isDeal);
      PGameMaster.DealReadyButton.SetActive(isDeal);
    }

  }
}
