/*
 * Starts a round when the server's shuffle reply arrives. It resets the round flags in PGameInfo,
 * clears the panel, frees the chairs listed as standing and hides the local user's max and double
 * controls. The ShuffleAnimation coroutine, run on Master, then may play the reshuffle, sets the
 * shoe count and dealer card, and gives each matching player their two cards. It also refreshes
 * chip counts and hands the deal order to PGameMaster.CardAnimation. Replies are ignored while the
 * play-now panel is visible.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Com.Selreria.Casino.Action
{
    public class PShuffleAction : BaseAction
    {
        public PShuffleAction()
        {
            
        }

        public override void Action(BaseMessage message)
        {
            // This returns before base.Action, so nothing from the reply is applied while the
            // play-now panel is open.
            if (PGameMaster.PlayNowPanel.activeSelf == true)
                return;

            base.Action(message);
            PRES_Shuffle res = (PRES_Shuffle)message;

            if (!res.isSuccess)
                return;

            PGameInfo.Is_FirstBet = false;
            PGameInfo.Is_BettingTime = false;
            PGameInfo.Is_ShuffleTime = true;
            PGameInfo.Is_Play = true;
            // Zero means no chair holds the turn while the cards are dealt.
            PGameInfo.PlayingChairNumber = 0;

            // Clearing runs before any new state from the reply is drawn.
            PGameMaster.ClearPanel();

            PGameInfo.turnTime = res.turnTime;
            PGameMaster.InActiveSitArea();

            Master.audioAgent.PlayAudio("EC_GameStart", 1.0f);

            if (!string.IsNullOrEmpty(res.standChairNumbers))
            {
                // standChairNumbers is a comma-separated list such as "2,4"; int.Parse throws on
                // any entry that is not a number.
                string[] _strings = res.standChairNumbers.Split(new char[] { ',' });

                foreach (string s in _strings)
                {

                    Chair _standChair = PGameMaster.GetChair(int.Parse(s));
                    _standChair.Clear();

                    _standChair.SitArea.SetActive(false);

                    PGameMaster.bettingManager.ClearAction(_standChair.ChairNumber);

                }
            }

            if (PGameInfo.isSit && PGameMaster.GetUserSitChair(UserInfo.userId) != null)
            {
                List<Chair> _chair = PGameMaster.GetUserSitChair(UserInfo.userId);

                foreach (var v in _chair)
                {
                    v.InActiveMaxAndDoubleButton();
                    v.BetAnimation.SetActive(false);
                }
            }

            // The flags and clearing above are already applied when no one is playing; only the
            // dealing is skipped.
            if (res.tableUserInfoList.Count <= 0)
            {
                return;
            }

            Master.StartCoroutine(ShuffleAnimation(res));
        }

        IEnumerator ShuffleAnimation(PRES_Shuffle res)
        {
            if (res.isReshuffle == true)
            {
                PGameMaster.ShuffleAnimation();
                // The shoe text set after this wait is overwritten straight away by the count
                // below.
                yield return new WaitForSeconds(Helper.P_SHUFFLE_TIME);
                PGameMaster.ShoeCountText.text = res.shoeCardCount.ToString();
            }

            // Example: 300 cards left and 3 players give 300 + 6 + 2 = 308.
            int shoeCount = res.shoeCardCount + (res.tableUserInfoList.Count * 2) + 2; // (유저수의 2배) + 딜러 카드 2장
            PGameMaster.ShoeCountText.text = shoeCount.ToString();

            //딜러 카드 보여주기
            PGameMaster.SetDealerCard(res.dealerCard, res.dealerCardPoint);

            List<int> _playChairNumberList = new List<int>();

            foreach (P_TableUserCard _playUserInfo in res.tableUserInfoList)
            {
                Chair s = PGameMaster.GetChair(_playUserInfo.chairNumber);

                // Cards are set only where the chair's current occupant matches the reply's
                // userId.
                if (s.UserId == _playUserInfo.userId)
                {
                    _playChairNumberList.Add(s.ChairNumber);

                    s.SetCard(s.CardIndex, _playUserInfo.cards, _playUserInfo.cardPoint, P_CARD_RESULT.NONE);
                }
            }

            // Sorting makes the deal run in ascending chair order.
            _playChairNumberList.Sort();

            int length = res.tableUserInfoList.Count * 2;

            Chair[] _chairList = new Chair[length];
            string[] _shoeCards = new string[length];
            GameObject[] _cardPos = new GameObject[length];
            Vector3[] _cardDetailPos = new Vector3[length];

            // Slot i holds a player's first card and slot i plus the player count holds the
            // second, so the cards go round the table twice. With chairs 1, 3 and 5, slots 0 to 2
            // are first cards and slots 3 to 5 are second cards, both rounds in the same chair
            // order.
            for (int i = 0; i < _playChairNumberList.Count; i++)
            {
                Chair _chair = PGameMaster.GetChair(_playChairNumberList[i]);
                int a = i + res.tableUserInfoList.Count;

                if (_chair.Is_Sit)
                {
                    _chairList[i] = _chair;
                    _chairList[a] = _chair;

                    _shoeCards[i] = _chair.Card[_chair.CardIndex].Cards[0];
                    _shoeCards[a] = _chair.Card[_chair.CardIndex].Cards[1];

                    _cardPos[i] = _chair.CardArea[_chair.CardIndex];
                    _cardPos[a] = _chair.CardArea[_chair.CardIndex];

                }
            }

            if (res.userChipList != null)
            {
                for (int i = 0; i < res.userChipList.Count; i++)
                {
                    // Chip totals go to the user's main chair, not to every chair they hold.
                    Chair _chair = PGameMaster.GetUserMainChair(res.userChipList[i].userId);
                    if (_chair != null)
                    {
                        _chair.RefreshChip(res.userChipList[i].userChip);
                    }

                }
            }

            // The deal is started on PGameMaster rather than awaited, so this coroutine ends as
            // soon as the deal begins.
            PGameMaster.StartCoroutine(PGameMaster.CardAnimation(_chairList, _shoeCards, _cardPos, res.dealerCard, res.dealerCardPoint));

        }
    }
}
