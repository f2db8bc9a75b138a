/*
 * Processes a stand-up response for the current table. A success, or the failure status PSTS4,
 * runs the Stand coroutine. PSTS4 first ends betting time and passes true for isAllChairEmpty; the
 * other listed failure statuses only write a message to the log text. Stand clears the user's bets
 * and chairs and resets local state when the user is the local player. After one second it passes
 * the turn to the next chair, and if that chair belongs to the local player it enables the play
 * buttons 0.3 seconds later.
 */
namespace Com.Selreria.Casino.Action
{
	using Support;
	using System;
	using System.Runtime.CompilerServices;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;
	using DG.Tweening;
	using MessageSet;

	using Common;
	using static Common.PGameInfo;

	public class PStandAction : BaseAction
	{
		public override void Action(BaseMessage message)
		{
			base.Action(message);
			PRES_Stand res = message as PRES_Stand;
			if(res.isSuccess)
			{
				// Responses for another table are dropped before any chair is touched.
				if(res.tableId != PGameInfo.tableId) return;

				Master.StartCoroutine(Stand(res, false));
			}
			if(!res.isSuccess) {
				if(res.serverStatus == "PSTS1") {
					PGameMaster.Log_Text.text = res.serverStatus + ": 실패";
				}
				else if(res.serverStatus == "PSTS2") {
					PGameMaster.Log_Text.text = res.serverStatus + ": 일어서기 (서버에서 내림)";
				}
				else if(res.serverStatus == "PSTS4") {
					if(res.tableId != PGameInfo.tableId) return;
					PGameInfo.betTime = 0;
					PGameInfo.Is_BettingTime = false;
					PGameMaster.PlaceYourBet.SetActive(false);
					Master.StartCoroutine(Stand(res,true));

					PGameMaster.PlayNowPanel.SetActive(false);
				}
				else if(res.serverStatus == "PSTS8") {
					PGameMaster.Log_Text.text = res.serverStatus + ":  유저정보 찾을 수 없음";
				}
				else if(res.serverStatus == "PSTS9") {
					PGameMaster.Log_Text.text = res.serverStatus + ":  서버 오류";
				}
			}
		}


		IEnumerator Stand(PRES_Stand res,bool isAllChairEmpty) {
			
			// Bets are cleared through the user's main chair number before the chairs themselves
			// are emptied below.
			PGameMaster.bettingManager.ClearAction(PGameMaster.GetUserMainChair(res.userId).ChairNumber, PGameInfo.Is_Play);
			List<Chair> chairList = PGameMaster.GetUserSitChair(res.userId);
			if(chairList != null) {
				// Every chair is stood up before any chair is cleared, and sit areas are hidden
				// only while isDeal is set.
				foreach(Chair chair in chairList) {
					chair.StandUpAndClear();
				}
				foreach (Chair chair in chairList) {
					chair.Clear();
					if (Com.Selreria.Casino.Common.PGameInfo.isDeal) chair.SitArea.SetActive(false);
				}
			}
			
			//! 나
			if (res.userId== UserInfo.userId) {

				PGameInfo.Clear(false);
				PGameMaster.ClearPanel();
				//! 나가기를 눌렀다면 로비로 Out시키기..
                if(Com.Selreria.Casino.Common.PGameInfo.Is_LeaveRequest)
                {
                    Debug.Log("아웃요청 함 : ");

                    // The flag is reset before leaving so a later stand response does not call
                    // Out_Act again; yield break also skips the next-turn handoff.
                    Com.Selreria.Casino.Common.PGameInfo.Is_LeaveRequest = false;
					GameObject.Find("PontoonManager").GetComponent<PontoonManager>().Out_Act();
					yield break;
				}
			}

			//! 좌석이 전부 비어있음
			if (isAllChairEmpty) {
				Master.StartCoroutine(PGameMaster.DealerCardClear(3f));
				PGameMaster.ActiveSitArea();
				
			}



			yield return new WaitForSeconds(1f);
			//! 다음 순서
			if (res.nextChairNumber == 0)
			{
				yield break;
			}

            Chair nextChair = PGameMaster.GetChair(res.nextChairNumber);
			// On a mismatch the coroutine stops without turning any chair on or updating
			// PlayingChairNumber.
			if (nextChair.UserId != res.nextUserId)
			{
				Debug.Log(" NextUser 의 아이디와 체어주인 아이디가 상이합니다");
				yield break;
			}


			if (res.nextUserId == UserInfo.userId)
			{
                MasterAgent.Instance.audioAgent.PlayAudio("EC_MyTurn", 1.0F);


                PGameInfo.Is_SplitON = res.nextUserIsSplit;
				PGameInfo.Is_DoubleON = res.nextUserIsDouble;

				// PlayingChairNumber still holds the previous chair here because it is updated
				// only at the end. For example, previous chair 2, next chair 3 and no insurance
				// turns surrender on.
				if (!PGameInfo.Is_Insurance && PGameInfo.PlayingChairNumber != res.nextChairNumber)
				{
					PGameInfo.Is_SurrenderON = true;
				}
				else
				{
					PGameInfo.Is_SurrenderON = false;
				}
				

                Master.StartCoroutine(PlayButtonON(nextChair, res.nextUserIsDouble));

			}
            nextChair.TurnON();



			PGameInfo.PlayingChairNumber = res.nextChairNumber;
			PGameInfo.Is_ShuffleTime = false;
			PGameInfo.Is_DealerTurnTime = false;

		}


        IEnumerator PlayButtonON(Chair chair,bool isDouble=false)
        {

            yield return new WaitForSeconds(.3f);

            PGameMaster.PlayButtonON(chair, isDouble);

        }


    }

}
