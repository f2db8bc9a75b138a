/*
 * Runs the deal animation for a shuffle response. It stores the deck count and pots, resets each
 * seated player's hand, and lays out 52 face-down deck cards. SetPlayerCard then moves cards to
 * the players one at a time, calling itself again from each tween's completion callback until the
 * hitter holds 13 cards. After that, SetDeckCardSort collapses the remaining deck and SetDeckCard
 * spreads it out again before giving the hitter the turn. GameInfo.isShuffle stays true for the
 * whole chain, and hitterUserId carries the hitter from the response to the last step.
 */
namespace Com.Selreria.Casino.Action
{
    using Com.Selreria.Casino;
    using Com.Selreria.Casino.Common;
    using Com.Selreria.Casino.MessageSet;
    using Com.Selreria.Casino.Support;
    using DG.Tweening;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class ShuffleAction : BaseAction
    {
        /// <summary>
        /// Set in Action and read only in SetDeckCard, where the hitter receives the pick and the
        /// turn once the deck is laid out.
        /// </summary>
        private long hitterUserId;

        public override void Action(BaseMessage message)
        {
            base.Action(message);
            // Set before success is checked; it returns to false only when dealing finishes in
            // SetPlayerCard or SetDeckCard.
            GameInfo.isShuffle = true;
            RES_Shuffle res = message as RES_Shuffle;
            Player hitter = GameMaster.GetPlayer(res.userId);

            if (res.isSuccess)
            {
                Master.audioAgent.PlayAudio("EC_GameStart", 1f);
                GameInfo.deckCardCount = res.deckCardCount;
                GameInfo.potList = res.potList;
                SelreriaChain.Clear(GameMaster.DeckPanel);
                GameMaster.BlockPanel.SetActive(true);
                this.hitterUserId = res.hitterUserId;
                foreach (KeyValuePair<long, Player> pair in GameMaster.GetPlayers)
                {
                    if (!pair.Value.IS_Sit)
                    {
                        continue;
                    }
                    SelreriaChain.Clear(pair.Value.HandCardPanel);
                    pair.Value.HitterOff();
                    pair.Value.MeldOff();
                    pair.Value.BlockOff();
                    pair.Value.TurnOff();
                    pair.Value.MissionOff();
                    // A fresh HandCard gives empty card dictionaries, which matters because
                    // dealing adds keys with Add and a repeated card code would throw.
                    pair.Value.handCards = new HandCard();
                }
                // Slot 0 holds the hitter's chair and the next slots follow the chairs cyclically.
                // For hitter chair 2 the order is chairs 2, 3, 1. A chair with no user leaves a
                // null slot that SetPlayerCard skips.
                Player[] playerCardList = new Player[3];
                if (res.hitterChairNumber == 1)
                {
                    foreach (MessageSet.User u in res.userList)
                    {
                        if (u.chairNumber == 1)
                        {
                            playerCardList[0] = GameMaster.GetPlayer(u.userId);
                        }
                        if (u.chairNumber == 2)
                        {
                            playerCardList[1] = GameMaster.GetPlayer(u.userId);
                        }
                        if (u.chairNumber == 3)
                        {
                            playerCardList[2] = GameMaster.GetPlayer(u.userId);
                        }
                    }
                }
                else if (res.hitterChairNumber == 2)
                {
                    foreach (MessageSet.User u2 in res.userList)
                    {
                        if (u2.chairNumber == 2)
                        {
                            playerCardList[0] = GameMaster.GetPlayer(u2.userId);
                        }
                        if (u2.chairNumber == 3)
                        {
                            playerCardList[1] = GameMaster.GetPlayer(u2.userId);
                        }
                        if (u2.chairNumber == 1)
                        {
                            playerCardList[2] = GameMaster.GetPlayer(u2.userId);
                        }
                    }
                }
                else if (res.hitterChairNumber == 3)
                {
                    foreach (MessageSet.User u3 in res.userList)
                    {
                        if (u3.chairNumber == 3)
                        {
                            playerCardList[0] = GameMaster.GetPlayer(u3.userId);
                        }
                        if (u3.chairNumber == 1)
                        {
                            playerCardList[1] = GameMaster.GetPlayer(u3.userId);
                        }
                        if (u3.chairNumber == 2)
                        {
                            playerCardList[2] = GameMaster.GetPlayer(u3.userId);
                        }
                    }
                }
                // Panels for cards 1 to 52 are placed 9 units apart, starting at x 35, so the last
                // one lands at 35 + 51 * 9 = 494. Each card sits at x 42.3 inside its panel.
                float deckCardY = 0f;
                float x = 35f;
                for (int i = 1; i < 53; i++)
                {
                    GameObject deckCard = UnityEngine.Object.Instantiate<GameObject>(
                        Helper.ResourceLoad<GameObject>("Prefabs/Game/DeckCard")
                    );
                    GameObject panel =UnityEngine.Object.Instantiate<GameObject>(
                        Helper.ResourceLoad<GameObject>("Prefabs/Game/DeckCard_Panel")
                    );
                    SelreriaChain.SetParent(panel, GameMaster.DeckPanel);
                    SelreriaChain.anchoredPosition(panel, x, deckCardY);
                    SelreriaChain.localScale(panel, Helper.DefaultScale);
                    // The panel's own image is hidden so that only the card sprite shows.
                    panel.GetComponent<Image>().enabled = false;
                    deckCard.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + GameInfo.cardName);
                    SelreriaChain.SetParent(deckCard, panel);
                    SelreriaChain.localScale(deckCard, Helper.DefaultScale);
                    SelreriaChain.anchoredPosition(deckCard, 42.3f, 0f);
                    x += 9f;
                }
                // The score text is shown only when the player looked up with long.MinValue is
                // seated.
                if (GameMaster.GetPlayer(long.MinValue).IS_Sit)
                {
                    ((Component)GameMaster.ScoreText).gameObject.SetActive(true);
                }
                // Dealing starts from slot 0, the hitter.
                this.SetPlayerCard(playerCardList, res, 0);
                if (GameInfo.isMission == true && !string.IsNullOrEmpty(res.missionCards))
                {
                    // The mission card codes are separated by spaces in the response.
                    GameInfo.missionCards = res.missionCards.Split(new char[] { ' ' });
                    GameInfo.missionMultiFly = res.missionMultiFly;
                    Master.StartCoroutine(this.SetMissionTimer(res));
                }
            }
            if (!res.isSuccess)
            {
                GameMaster.BlockPanel.SetActive(false);
            }
        }

        /// <summary>
        /// Waits five seconds after the shuffle before turning the mission display on.
        /// </summary>
        private IEnumerator SetMissionTimer(RES_Shuffle resMessage)
        {
            yield return new WaitForSeconds(5f);
            GameMaster.MissionOn();
        }

        /// <summary>
        /// Deals one card to list[idx], then calls itself with the next index, wrapping from the
        /// end of the array back to 0. Calls for the other players and the local player happen from
        /// tween callbacks, so each deal starts only after the previous card has finished moving.
        /// </summary>
        private void SetPlayerCard(Player[] list, RES_Shuffle shuffle, int idx)
        {
            Player player = list[idx];
            // Null slots are skipped at once without any animation.
            if (player == null)
            {
                idx++;
                if (idx == list.Length)
                {
                    idx = 0;
                }
                this.SetPlayerCard(list, shuffle, idx);
                return;
            }
            // If no hitter is found, dealing stops here and the sort controls are enabled right
            // away.
            if (GameMaster.GetPlayer(shuffle.hitterUserId) == null)
            {
                GameMaster.BlockPanel.SetActive(false);
                GameMaster.SortPanel.SetActive(true);
                SelreriaChain.SetActive(GameMaster.SuitSortButton, true);
                GameMaster.SortPanel.SetActive(true);
                GameInfo.isShuffle = false;
            }
            else
            {
                // The deck panels are looked up again on each call, and the last one is always the
                // next card to deal.
                GameObject[] deckCardList = SelreriaChain.findGameObjectsWithTag(GameMaster.DeckPanel, "DeckCardPanel");
                // Thirteen cards on the hitter is the stop condition. The deck is then collapsed
                // starting from index deckCardCount - 1.
                if (GameMaster.GetPlayer(shuffle.hitterUserId).CardCount == 13)
                {
                    GameMaster.GetPlayer(long.MinValue).SetCardTotal(shuffle.jumsu);
                    SetDeckCardSort(deckCardList, GameInfo.deckCardCount - 1);
                }
                else
                {
                    float x = 0f;
                    float y = 0f;
                    // The card button is moved into the player's hand panel and its deck panel is
                    // destroyed immediately, so the next lookup finds one panel fewer.
                    GameObject card = deckCardList[deckCardList.Length - 1].GetComponentInChildren<Button>().gameObject;
                    SelreriaChain.SetParent(card, player.HandCardPanel);
                    SelreriaChain.sizeDelta(card, Helper.MinCardSize);
                    SelreriaChain.localScale(card, Helper.DefaultScale);
                    card.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + player.cardName);
                    UnityEngine.Object.DestroyImmediate(deckCardList[deckCardList.Length - 1]);
                    // Other players get face-down cards. The card's text is set to the number of
                    // cards now in that hand and then hidden.
                    if (player.userId != UserInfo.userId)
                    {
                        x = 25f;
                        y = 15f;
                        Button[] cardButtonList = player.HandCardPanel.GetComponentsInChildren<Button>();
                        card.GetComponentInChildren<Text>().font = (Font)Resources.Load("Font/ALLER_RG");
                        card.GetComponentInChildren<Text>().text = cardButtonList.Length.ToString();
                        card.GetComponentInChildren<Text>().gameObject.SetActive(false);
                        if (cardButtonList.Length > 1)
                        {
                            // Each card is placed 13 units to the right of the previous one, so
                            // the first card is at 25 and the second at 38.
                            x = SelreriaChain.anchoredPosition(cardButtonList[cardButtonList.Length - 2]).x + 13f;
                        }
                        // From the eighth card on, cards go to a second row at y -10. The eighth
                        // card is at 31.5 and the ninth at 44.5.
                        if (cardButtonList.Length > 7)
                        {
                            x = 31.5f + ((float) (cardButtonList.Length - 8)) * 13f;
                            y = -10f;
                        }
                        SelreriaChain.rectTransform(card).DOAnchorPos(new Vector2(x, y), 0.05f, false).OnComplete(delegate {
                            idx++;
                            if (idx == list.Length)
                            {
                                idx = 0;
                            }
                            this.SetPlayerCard(list, shuffle, idx);
                        });
                    }
                    else
                    {
                        Master.audioAgent.PlayAudio("EC_ShufflePick", 1f);
                        // The local player's next card code is the first two characters of the
                        // trimmed handCards string. Replace then strips every occurrence of that
                        // code from the string.
                        string str = shuffle.handCards.Trim().Substring(0, 2);
                        shuffle.handCards = shuffle.handCards.Replace(str, string.Empty).Trim();
                        // The code is the key in both dictionaries, so the card object can later
                        // be found by its code.
                        player.handCards.cards.Add(str, new Card(str));
                        player.handCards.cardsGameObject.Add(str, card);
                        card.name = str;
                        UnityEngine.Object.DestroyImmediate(card.GetComponentInChildren<Text>());
                        x = 267f;
                        y = -10f;
                        // The x position grows by 80 per card. With CardCount at 3 it is 267 + 2 *
                        // 80 = 427.
                        if (player.handCards.cards.Count > 1)
                        {
                            x = 267f + ((float)(player.CardCount - 1) * 80);
                        }
                        // Only after the move does the card grow to hand size, show its face
                        // sprite and get the click handler for CardChoice; then dealing continues.
                        SelreriaChain.rectTransform(card).DOAnchorPos(new Vector2(x, y), 0.1f, false).OnComplete(delegate {
                            SelreriaChain.sizeDelta(card, Helper.HandCardSize);
                            card.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + str);
                            card.GetComponent<Button>().onClick.AddListener(delegate {
                                player.handCards.CardChoice(card);
                            });
                            idx++;
                            if (idx == list.Length)
                            {
                                idx = 0;
                            }
                            this.SetPlayerCard(list, shuffle, idx);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Works from index down to 1. Each step moves card index to the x of card index - 1 and
        /// snaps every later card there too, so the whole deck ends up stacked on card 0's x. At
        /// index 0 it hands over to SetDeckCard starting at 1.
        /// </summary>
        private void SetDeckCardSort(GameObject[] deckCardList, int index)
        {
            try
            {
                if (index == 0)
                {
                    this.SetDeckCard(deckCardList, 1);
                }
                else
                {
                    Master.audioAgent.PlayAudio("EC_Shuffle", 1f);

                    float prevX = SelreriaChain.anchoredPosition(deckCardList[index - 1]).x;
                    SelreriaChain.rectTransform(deckCardList[index]).DOAnchorPos(new Vector2(prevX, 0f), 0.001f, false).OnComplete(delegate {
                        for (int j = index; j < GameInfo.deckCardCount; j++)
                        {
                            SelreriaChain.anchoredPosition(deckCardList[j], prevX, 0f);
                        }
                        index--;
                        this.SetDeckCardSort(deckCardList, index);
                    });
                }
            }
            catch (Exception e)
            {
                MasterAgent.Log("ShuffleAction : " + e.StackTrace);
            }
        }

        /// <summary>
        /// Works from deckIdx up to deckCardCount - 1. Each step places card deckIdx and all later
        /// cards at deckIdx * width + 35, so in the end card i sits at i * width + 35.
        /// </summary>
        private void SetDeckCard(GameObject[] deckCardList, int deckIdx = 1)
        {
            Debug.Log("deckIdx" + deckIdx);
            Debug.Log("GameInfo.deckCardCount : " + GameInfo.deckCardCount);
            // Reaching deckCardCount finishes the shuffle. Other players get their hand counts
            // shown, the hitter gets the pick, the turn and the hitter marker, and the sort and
            // block panels are restored.
            if (deckIdx == GameInfo.deckCardCount)
            {
                foreach (KeyValuePair<long, Player> pair in GameMaster.GetPlayers)
                {
                    if (!pair.Value.IS_Sit)
                    {
                        continue;
                    }
                    if (pair.Value.userId != UserInfo.userId)
                    {
                        pair.Value.SetHandCardCount(true);
                    }
                    if (pair.Value.userId == this.hitterUserId)
                    {
                        pair.Value.IS_Pick = true;
                        pair.Value.IS_Turn = true;
                        pair.Value.HitterOn();
                        pair.Value.TurnOn(true, -1f);
                    }
                }
                GameMaster.GetPlayer(long.MinValue).SetCardTotal();
                GameMaster.SortPanel.SetActive(true);
                GameMaster.BlockPanel.SetActive(false);
                SelreriaChain.SetActive(GameMaster.SuitSortButton, true);
                GameMaster.SetLastDeckCardCount(-1);
                GameInfo.isShuffle = false;
            }
            else
            {
                // A 27-card deck uses narrower spacing. For example, deckIdx 3 gives 3 * 18.5 + 35
                // = 90.5, against 3 * 34.5 + 35 = 138.5 otherwise.
                float width = (GameInfo.deckCardCount == 27) ? 18.5f : 34.5f;
                float x = (((float)deckIdx) * width) + 35f;
                // Any tween still running on this card is killed without completing before the new
                // move starts.
                deckCardList[deckIdx].transform.DOKill(false);
                SelreriaChain.rectTransform(deckCardList[deckIdx]).DOAnchorPos(new Vector2(x, 0f), 0.001f, false).OnComplete(delegate {
                    for (int i = deckIdx; i < GameInfo.deckCardCount; i++)
                    {
                        SelreriaChain.anchoredPosition(deckCardList[i], x, 0f);
                    }
                    deckIdx++;
                    this.SetDeckCard(deckCardList, deckIdx);
                });
            }
        }
    }
}
