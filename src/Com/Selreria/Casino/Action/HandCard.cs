/*
 * Keeps a player's hand as card data keyed by name, a matching on-screen button object for each
 * card, and the set of cards the player has selected. AddCard creates and places each card object
 * and wires its click to CardChoice, which toggles selection, raises or lowers the card and
 * records its state in choiceCards. The sort methods reorder cards, and CardSortPosition then
 * tweens the objects into that order, with clicks turned off until the tweens finish.
 * RestoreChoiceCard brings selected cards back to the hand panel, and IsStraight and IsTriple test
 * the current selection.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG;
using DG.Tweening;


namespace Com.Selreria.Casino.Action
{
    public class HandCard
    {
        // 카드 정보를 관리
        public Dictionary<string, Card> cards;
        // 카드 Object 정보 관리
        public Dictionary<string, GameObject> cardsGameObject;
        // 선택된 카드 관리
        private Dictionary<string, Hashtable> choiceCards;
        /// <summary>
        /// Each selected card's Hashtable holds its object, world position, suit, rank, rotation,
        /// name and sibling index as they were when it was selected, under the keys set in
        /// CardChoice.
        /// </summary>
        public Dictionary<string, Hashtable> GetChoiceCards { get { return choiceCards; } }
        
                // 사이즈
        private const float CARD_WIDTH = 100.0f;

        // 매니저
        private GameAgent GameMaster;
        /// <summary>
        /// Starts with empty collections; GameMaster is read once from GameAgent.Instance and
        /// supplies the hand panel and the meld and sort button calls.
        /// </summary>
        public HandCard()
        {
            cards           = new Dictionary<string, Card>();
            choiceCards     = new Dictionary<string, Hashtable>();
            cardsGameObject = new Dictionary<string, GameObject>();

            GameMaster = GameAgent.Instance;
        }
		
        /// <summary>
        /// Card 추가
        /// </summary>
        /// <param name="card">카드정보</param>
        /// <param name="is_animation">애니메이션 여부</param>
        public void AddCard(Card card, bool is_animation = true)
        {
            AddCard(true, card, Vector3.zero,is_animation);
        }


        /// <summary>
        /// Card 추가
        /// </summary>
        /// <param name="card"> 카드정보</param>
        /// <param name="position"> 추가되는 카드 포지션</param>
        /// <param name="is_animation"> 카드 추가될때 애니메이션</param>
        public void AddCard(Card card, Vector3 position, bool is_animation = true)
        {
            AddCard(true, card, position, is_animation);
        }

        /// <summary>
        /// Card 추가
        /// </summary>
        /// <param name="name">카드명</param>
        /// <param name="is_animation">애니메이션 여부</param>
        public void AddCard(string name, bool is_animation = true)
        {
            AddCard(true, new Card(name), Vector3.zero, is_animation);
        }

        /// <summary>
        /// Card 추가
        /// </summary>
        /// <param name="name">카드명</param>
        /// <param name="position">추가되는 카드 포지션</param>
        /// <param name="is_animation">애니메이션 여부</param>
        public void AddCard(string name, Vector3 position, bool is_animation= true)
        {
            AddCard(true, new Card(name), position, is_animation);
        }

        /// <summary>
        /// Card 추가
        /// </summary>
        /// <param name="bolCheck">검사여부</param>
        /// <param name="card">카드정보</param>
        /// <param name="position">추가되는 카드 포지션</param>
        /// <param name="is_animation">애니메이션 여부</param>
        private void AddCard(bool bolCheck, Card card, Vector3 position, bool is_animation = true)
        {
            // Adding first means a duplicate name throws ArgumentException before any object is
            // created, and cards.Count already includes the new card when its slot is computed
            // below.
            cards.Add(card.name, card);

            // The new object comes from the PlayerHandCard prefab, is parented to the hand panel,
            // starts at position and gets the sprite named after the card.
            GameObject newCard = GameObject.Instantiate(Helper.ResourceLoad<GameObject>("Prefabs/Game/PlayerHandCard"));
            newCard.name = card.name;
            newCard.SetParent(GameMaster.HandCardPanel);
            newCard.localScale(Helper.DefaultScale);
            newCard.sizeDelta(Helper.HandCardSize);
            newCard.position(position);


            newCard.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + card.name);


            // Slots start at x 267 and step 80 per card, so the third card gets 267 + 2 × 80 =
            // 427, with y at -10.
            float endPosition = 267f;

            if (cards.Count > 1)
            {
                endPosition = 267f + ((cards.Count - 1) * 80f);
            }

            // With animation the card slides to its slot over 0.3 seconds; without it, it jumps
            // there at once.
            if (is_animation)
            {
                newCard.rectTransform().DOAnchorPos3D(new Vector3(endPosition, -10f, 0.0f), 0.3f);
            }
            else
            {
                newCard.anchoredPosition(endPosition, -10f);
            }

            // 이벤트 등록
            newCard.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The closure holds newCard, so a click toggles the selection of this exact object
                // through CardChoice.
                CardChoice(newCard);
            });

            MasterAgent.Log(newCard.name + " ::: " + newCard);
            cardsGameObject.Add(newCard.name, newCard);
        }

	    /// <summary>
	    /// 카드 삭제
	    /// </summary>
	    /// <param name="card"></param>
        public void RemoveCard(Card card)
        {
            // Only the dictionary entries are removed; the card's object stays on the panel and is
            // not destroyed here.
            cards.Remove(card.name);
            cardsGameObject.Remove(card.name);
        }

	    /// <summary>
	    /// 카드 삭제
	    /// </summary>
	    /// <param name="name"></param>
        public void RemoveCard(string name)
        {
            // A throwaway Card is built only to reuse the removal by name, so name needs at least
            // two characters.
            RemoveCard(new Card(name));
        }

        /// <summary>
        /// 카드 목록을 정리
        /// </summary>
        public void ClearCard()
        {
            // Clears the card data and the object map and calls Clear on the hand panel;
            // choiceCards is not cleared here.
            if (cards == null)
            {
                return;
            }
            cards.Clear();
            cardsGameObject.Clear();
            GameMaster.HandCardPanel.Clear();
        }

        /// <summary>
        /// 선택한 카드 목록 clear
        /// </summary>
        public void ChoiceCardsClear()
        {
            choiceCards.Clear();
        }


        /// <summary>
        /// 카드 정보 조회
        /// </summary>
        /// <param name="name">Card</param>
        /// <returns></returns>
        public Card GetCard(string name)
        {
            // Returns null both when the hand is empty and when no card has that name.
            if (cards.Count < 1)
            {
                return null;
            }
            return cards.ContainsKey(name) == true ? cards[name] : null;
        }


        /// <summary>
        /// 선택된 카드 중 스트레이트가 있는지
        /// </summary>
        public bool IsStraight
        {
            get 
            {
                // Fails as soon as a selected card's suit differs from the first card's, then
                // sorts the ranks and requires each to be one more than the one before. Aces count
                // as 1, so 5H, 6H, 7H and AH, 2H, 3H pass, while QH, KH, AH and 5H, 7H fail. An
                // empty or one-card selection returns true.
                int cardCount = 0;
                var tempSuit = SUIT.NONE;
                List<int> ranks = new List<int>();

                foreach (var item in choiceCards)
                {
                    ranks.Add((int)item.Value["rank"]);
                    cardCount++;

                    if (cardCount == 1)
                    {
                        tempSuit = (SUIT)item.Value["suit"];
                    }
                    else
                    {
                        if (tempSuit != (SUIT)item.Value["suit"])
                        {
                            return false;
                        }
                    }
                }
                
                if (ranks.Count > 0 )
                {
                    ranks.Sort();

                    int tmp = ranks[0];

                    for (int i = 1; i < ranks.Count; i++)
                    {
                        if (ranks[i] != (tmp + 1))
                            return false;

                        tmp = ranks[i];
                    }
                }                
                
                return true;
            }
        }


        /// <summary>
        /// 선택된 카드 중 트리플이 있는지
        /// </summary>
        public bool IsTriple
        {
            get
            {
                // Returns true when every selected card has the first card's rank, whatever the
                // count, so an empty selection, one card or four of a kind all pass; e.g. 9S, 9D,
                // 9C passes and 9S, 9D, TC fails.
                int cardCount = 0;
                int tempRank = 0;
                foreach (var item in choiceCards)
                {
                    cardCount++;

                    if (cardCount == 1)
                    {
                        tempRank = (int)item.Value["rank"];
                    }
                    else
                    {
                        if (tempRank != (int)item.Value["rank"])
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }


        // 카드 선택 했을때 제스처 이벤트
        private void SetChoiceCardDragEvnet(bool isEventAdd)
        {
            // With isEventAdd false, each selected card's tweens are killed, its DragObject is
            // removed and its y is snapped to 75 if it is tagged CardChoice or to -10 otherwise;
            // with true, only cards tagged CardChoice get a DragObject.
            foreach (var item in choiceCards)
            {
                GameObject choiceCard = item.Value["object"]as GameObject;
                if (!isEventAdd)
                {
                    choiceCard.rectTransform().DOKill();
                    GameObject.Destroy(choiceCard.GetComponent<DragObject>());

                    if (choiceCard.tag == "CardChoice")
                    {
                        choiceCard.anchoredPosition(choiceCard.anchoredPosition().x, 75f);
                    }
                    else
                    {
                        choiceCard.anchoredPosition(choiceCard.anchoredPosition().x, -10f);
                    }
                }
                else
                {
                    if (choiceCard.tag == "CardChoice")
                    {
                        choiceCard.AddComponent<DragObject>();
                    }
                    else
                    {
                        GameObject.Destroy(choiceCard.GetComponent<DragObject>());
                    }
                }
            }
        }

        /// <summary>
        /// 카드 선택
        /// </summary>
        /// <param name="card"></param>
        public void CardChoice(GameObject card)
        {
            float yValue = 0f;
            var player = GameMaster.GetPlayer(Int64.MinValue);
			
			// Listeners are removed first so further clicks do nothing while the 0.3-second move
			// runs; the OnComplete below adds the listener back.
			card.GetComponent<Button>().onClick.RemoveAllListeners();

            MasterAgent.Log("CardChoice card.name :::::::::::: "+card.name);
            MasterAgent.Log("CardChoice card.tag  :::::::::::: " + card.tag);

            // The CardChoice tag marks a selected card. Selecting saves the card's state into
            // choiceCards for RestoreChoiceCard and lifts it to y 75; deselecting drops the entry
            // and lowers it to y -10. cards[card.name] throws KeyNotFoundException for an object
            // whose name is not in the hand.
            if (card.tag != "CardChoice")
            {
                MasterAgent.Instance.audioAgent.PlayAudio("EC_CardChoice", 1f);


                card.tag = "CardChoice";
                Hashtable hash = new Hashtable();
                hash.Add("object", card);
                hash.Add("position", card.position());
                hash.Add("suit", cards[card.name].suit);
                hash.Add("rank", cards[card.name].rank);
                hash.Add("rotation", card.rectTransform().rotation);
                hash.Add("cardName", card.name);
                hash.Add("siblingIndex", card.transform.GetSiblingIndex());
                
                choiceCards.Add(card.name, hash);
                yValue = 75f;
            }
            else
            {
                card.tag = "Untagged";
                choiceCards.Remove(card.name);

                yValue = -10f;
            }
            MasterAgent.Log("CARD.TAG ::::::::::::::::::::::::: " + card.tag);
            MasterAgent.Log("CARD.TAG ::::::::::::::::::::::::: " + card.name);

            // Only y changes, so the card keeps the x of its slot; once the move ends, the card
            // gets a DragObject if it is still selected and loses it otherwise.
            card.rectTransform().DOAnchorPos(new Vector2(card.anchoredPosition().x, yValue), 0.3f).OnComplete(() =>
            {
                card.GetComponent<Button>().onClick.AddListener(() =>
                {
                    CardChoice(card);
                });
                if (card.tag == "CardChoice")
                {
                    card.AddComponent<DragObject>();
                }
                else
                {
                    GameObject.Destroy(card.GetComponent<DragObject>());
                }
            });

            GameMaster.SetMeldActivity();
        }

        /// <summary>
        /// 숫자 순 정렬
        /// </summary>
        public void NumberCardSort()
        {
            var player = GameMaster.GetPlayer(Int64.MinValue);

            // The sorted pairs are written back into cards so that its enumeration order, which
            // CardSortPosition uses for the slots, follows rank.
            var sortedCardInfo = CardSort(cards);
            cards.Clear();

            foreach (var item in sortedCardInfo)
            {
                cards.Add(item.Key, item.Value);
            }
            CardSortPosition();
        }

        /// <summary>
        /// 문양 순 정렬
        /// </summary>
        public void SuitCardSort()
        {
            // Cards are split into one dictionary per suit, each group is sorted by rank, and the
            // groups are appended in spade, diamond, heart, clover order. A card whose suit is
            // none of these four goes into no group and is not added back to cards.
            Dictionary<string, Card> cardInfoSpade = new Dictionary<string, Card>();
            Dictionary<string, Card> cardInfoDiamond = new Dictionary<string, Card>();
            Dictionary<string, Card> cardInfoHeart = new Dictionary<string, Card>();
            Dictionary<string, Card> cardInfoClover = new Dictionary<string, Card>();

            foreach (var item in cards)
            {
                switch (item.Value.suit)
                {
                    case SUIT.SPADE:
                        cardInfoSpade.Add(item.Key, item.Value);
                        break;
                    case SUIT.DIAMOND:
                        cardInfoDiamond.Add(item.Key, item.Value);
                        break;
                    case SUIT.HEART:
                        cardInfoHeart.Add(item.Key, item.Value);
                        break;
                    case SUIT.CLOVER:
                        cardInfoClover.Add(item.Key, item.Value);
                        break;
                }
            }
            cards.Clear();


            var sortedCardInfoSpade = CardSort(cardInfoSpade);
            foreach (var item in sortedCardInfoSpade)
            {
                cards.Add(item.Key, item.Value);
            }

            var sortedCardInfoDiamond = CardSort(cardInfoDiamond);
            foreach (var item in sortedCardInfoDiamond)
            {
                cards.Add(item.Key, item.Value);
            }

            var sortedCardInfoHeart = CardSort(cardInfoHeart);
            foreach (var item in sortedCardInfoHeart)
            {
                cards.Add(item.Key, item.Value);
            }

            var sortedCardInfoClover = CardSort(cardInfoClover);
            foreach (var item in sortedCardInfoClover)
            {
                cards.Add(item.Key, item.Value);
            }

            CardSortPosition();
        }
        
        /// <summary>
        /// 선택 정렬
        /// </summary>
        /// <param name="cardInfo"></param>
        /// <returns></returns>
        private List<KeyValuePair<string, Card>> CardSort(Dictionary<string, Card> cardInfo)
        {
            // Selection sort on a copy, by ascending rank with ties broken by the numeric order of
            // SUIT; e.g. 3S, 2D, 3H comes out with 2D first, then the two threes in suit order.
            List<KeyValuePair<string, Card>> sortedCardInfo = new List<KeyValuePair<string, Card>>(cardInfo);
            {
                int iMin;

                //consider each element of array of size n – 1
                for (int i = 0; i < sortedCardInfo.Count - 1; i++)
                {
                    //assume element with index i is the minimum
                    iMin = i;
                    //test against element with index m smaller than number of elements
                    for (int j = i + 1; j < sortedCardInfo.Count; j++)
                    {
                        var SourceInfo = sortedCardInfo[iMin].Value;
                        var compareInfo = sortedCardInfo[j].Value;

                        int sourceRank = SourceInfo.rank;
                        SUIT sourcesuit = SourceInfo.suit;

                        int compareRank = compareInfo.rank;
                        SUIT comparesuit = compareInfo.suit;

                        // Number
                        if (sourceRank > compareRank)
                        {
                            iMin = j;
                        }
                        else if (sourceRank == compareRank)
                        {
                            // Suit
                            if (sourcesuit > comparesuit)
                            {
                                iMin = j;
                            }
                        }                        
                    }

                    // The RemoveAt and Insert steps swap positions i and iMin: with [a, b, c], i 0
                    // and iMin 2 the list goes [a, b], [a, b, a], [b, a], then [c, b, a]; when
                    // iMin equals i the list is left unchanged.
                    var _tmp = sortedCardInfo[iMin];
                    sortedCardInfo.RemoveAt(iMin);
                    sortedCardInfo.Insert(iMin, sortedCardInfo[i]);
                    sortedCardInfo.RemoveAt(i);
                    sortedCardInfo.Insert(i, _tmp);
                }
            }
            return sortedCardInfo;
        }
        
        // 카드 선택 이벤트
        public void CardOneClickEvent(bool check)
        {
            // With check false, every hand card loses its click listeners and its DragObject; with
            // true, each gets one listener that calls CardChoice and the sort button is switched
            // on. Listeners are removed first in both cases, so repeated calls do not stack them.
            foreach (var item in cardsGameObject)
            {
                GameObject card = item.Value;
                if (card.GetComponent<Button>().onClick != null)
                {
                    card.GetComponent<Button>().onClick.RemoveAllListeners();
                }
                if (!check)
                {
                    GameObject.Destroy(card.GetComponent<DragObject>());
                }
                else
                {
                    card.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        CardChoice(card);
                    });
                }        
            }
            if (check)
            {
                GameMaster.SetSortButtonActive(true);
            }
        }

        /// <summary>
        /// 카드 이동 포지션  slot 기반으로 변경
        /// </summary>
        public void CardSortPosition()
        {
            GameAgent _GameMaster = GameAgent.Instance;
            
            int cardIndex = 0, completeCount = 0, cardCount= cards.Count;
            // Clicks stay off while the cards move so no card is selected mid-sort; the last
            // OnComplete turns them back on.
            CardOneClickEvent(false);

            foreach (var item in cards)
            {
                // Slots use the same 267 + index × 80 rule as AddCard, e.g. index 3 gives 507;
                // cardIndex only rises for cards found on the panel, so a skipped card leaves no
                // gap.
                float endPosition = cardIndex > 0 ? 267f + (cardIndex * 80f) : 267f;

                try
                {
                    // A card missing from the panel is logged and skipped, and cardCount is
                    // lowered so clicks are still turned back on once the rest finish.
                    var card = _GameMaster.HandCardPanel.FindChild(item.Key).gameObject;

                    card.tag = "Untagged";
                    card.rectTransform().DOAnchorPos(new Vector2(endPosition, -10f), 0.1f).OnComplete(() =>
                    {
                        completeCount++;
                        // Each card moves to the end of the sibling list as its own tween
                        // finishes, so drawing order follows finishing order and later cards draw
                        // on top.
                        card.transform.SetAsLastSibling();
                        if (completeCount == cardCount)
                        {
                            CardOneClickEvent(true);        
                        }
                    });
                    cardIndex++;
                }catch(System.Exception ex)
                {
                    MasterAgent.Log("Player CardSortPosition : " + ex.Message);
                    cardCount--;
                }                
            }
        }

        /// <summary>
        /// 선택해놓은 카드 원복
        /// </summary>
        public void RestoreChoiceCard()
        {
            if (choiceCards.Count < 1)
            {
                return;
            }

            // Drag components and running tweens are cleared first, so no drag or earlier move is
            // still acting on a card while it is sent back.
            SetChoiceCardDragEvnet(false);

            // Listeners are removed from every selected card before any card moves, so none can
            // re-enter CardChoice during the restore; the entries are copied to an array in the
            // dictionary's order.
            Hashtable[] tempChoiceCards = new Hashtable[choiceCards.Count];
            int i = 0;
            foreach (var item in choiceCards)
            {
                var temp = item.Value;
                var tempCard = temp["object"] as GameObject;
                tempCard.GetComponent<Button>().onClick.RemoveAllListeners();
                tempChoiceCards[i] = temp;
                i++;
            }


            i = 0;
            foreach (var _choice in tempChoiceCards)
            {
                var choiceCard = _choice["object"] as GameObject;
                Vector3 position = (Vector3)_choice["position"];
                GameObject validationObject = null;

                // If a selected card's parent is tagged DumpCardPanel or MeldPanel, that parent is
                // noted and destroyed only after the card is reparented below, so the card is not
                // destroyed along with it.
                if (choiceCard.transform.parent != null)
                {
                    if (choiceCard.transform.parent.tag == "DumpCardPanel" || choiceCard.transform.parent.tag == "MeldPanel")
                    {
                        validationObject = choiceCard.transform.parent.gameObject;
                    }
                }

                // A CanvasGroup is added if missing so blocksRaycasts can be set back to true,
                // which lets the card receive clicks again.
                if (!choiceCard.GetComponent<CanvasGroup>())
                {
                    choiceCard.AddComponent<CanvasGroup>();
                }

                choiceCard.tag = "Untagged";

                #region HandCard Anchor Middle Left
                // Anchors, parent, scale, rotation and sibling index are reset to hand values; the
                // sibling index is the one stored when the card was selected.
                choiceCard.anchorMax(Helper.MiddleLeft);
                choiceCard.anchorMin(Helper.MiddleLeft);
                #endregion HandCard Anchor Middle Left


                choiceCard.SetParent(GameMaster.HandCardPanel);
                choiceCard.localScale(Helper.DefaultScale);


                choiceCard.GetComponent<CanvasGroup>().blocksRaycasts = true;

                choiceCard.transform.eulerAngles = Vector3.zero;
                choiceCard.transform.SetSiblingIndex((int)_choice["siblingIndex"]);

                choiceCard.rectTransform().DOSizeDelta(Helper.HandCardSize, 0.3f);
                // DOMove targets the world position stored at selection, and the click listener
                // returns only after the 0.3-second move ends.
                choiceCard.rectTransform().DOMove(position, 0.3f).OnComplete(() =>
                {
                    choiceCard.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        CardChoice(choiceCard);
                    });
                });
                if (validationObject != null)
                {
                    GameObject.DestroyImmediate(validationObject);
                }
            }

            choiceCards.Clear();


            GameMaster.SetMeldActivityClear();
        }

        /// <summary>
        /// 드래그이벤트 삭제 
        /// </summary>
        /// <param name="card"></param>
        public void SetDragClear(GameObject card)
        {
            // Works through the player returned by GetPlayer(Int64.MinValue) and restores that
            // player's hand, which need not be this instance.
            GameObject.Destroy(card.GetComponent<DragObject>());
            var player = GameMaster.GetPlayer(Int64.MinValue);
            player.handCards.RestoreChoiceCard();
        }

    }
}
