/*
 * Handles the server's reply to a layoff, where one player adds a card from their hand to a meld
 * already on the board. If the layoff failed, only the local player's cards are restored. If it
 * succeeded, the code plays a sound and runs a lock-panel animation on the meld's owner. For other
 * senders it also moves their last hand card into the target meld. It rebuilds the meld's cards
 * from its button names, then places the new card: the same rank at both ends means a set, one
 * rank below the first card extends the run downward, and one rank above the last card extends it
 * upward. Side seats stack cards vertically in 35-unit steps and the center seat lays them out
 * horizontally, and a coroutine re-sorts the meld panel once the move tweens finish.
 */
using System.Collections;
using System.Collections.Generic;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;
using DG.Tweening;
using DG.Tweening.Plugins;
using UnityEngine;
using UnityEngine.UI;

namespace Com.Selreria.Casino.Action
{
    public class LayoffAction : BaseAction
    {
        public LayoffAction()
        {
        }

        /// <summary>
        /// The message is cast to RES_Layoff. userId is the player whose hand supplies the card,
        /// and layoffUserId owns the meld that receives it, so the two Player objects can differ.
        /// </summary>
        public override void Action(BaseMessage message)
        {
            base.Action(message);

            RES_Layoff resMessage = message as RES_Layoff;
            Player player = GameMaster.GetPlayer(resMessage.userId);

            // On failure nothing is drawn. The layoff is undone through SetCardRestore with the
            // LAYOFF state, and only when the local player sent it.
            if (!resMessage.isSuccess)
            {
                if (UserInfo.userId == resMessage.userId)
                {
                    GameMaster.SetCardRestore(resMessage, ACTION_STATE.LAYOFF);
                }
                return;
            }

            Master.audioAgent.PlayAudio("EC_DumpMeldLayoff", 1f);

            Player layoffPlayer = GameMaster.GetPlayer(resMessage.layoffUserId);
            // BlockOn and the lock animation below act on the meld owner, not on the player who
            // sent the card.
            layoffPlayer.BlockOn();

			// Mission cards are activated only for the player who laid off when that player is the
			// local player; missionCards is split on single spaces.
			if(GameInfo.isMission) {
				if(resMessage.userId == UserInfo.userId) {
					string[] missionCards = resMessage.missionCards.Split(' ');
	                GameMaster.Mission.GetComponent<MissionPopup>().ActivateCard(missionCards);
				}
			}

			GameObject lockPanel = layoffPlayer.LockPanel;
			GameObject unLockImage = layoffPlayer.UnLockImage;
			GameObject lockImage = layoffPlayer.LockImage;

			lockPanel.SetActive(true);
			unLockImage.SetActive(true);
			lockImage.SetActive(false);

			// The tween chain slides the panel to (0,0) with a bounce over 0.8 s. Two scale-to-1
			// tweens on an already unit scale serve only as waits: 0.3 s before the unlock image
			// gives way to the lock image, then a 2 s hold. The lock image then fades out over 0.3
			// s, about 3.4 s in all. The chain runs on its own, so the code below continues at
			// once.
			lockPanel.rectTransform().DOAnchorPos(new Vector2(0, 0), 0.8f).SetEase(Ease.OutBounce).OnComplete(delegate ()
			{
				lockPanel.rectTransform().DOScale(1, 0.3f).OnComplete(delegate ()
				{
					unLockImage.SetActive(false);
					lockImage.SetActive(true);
					lockPanel.rectTransform().DOScale(1, 2).OnComplete(delegate ()
					{
						lockImage.GetComponent<Image>().DOFade(0, 0.3f).OnComplete(delegate ()
						{
							lockPanel.SetActive(false);
							// Moving the panel back to (0,160) and restoring the image alpha to 1
							// resets the start state for the next slide-in and fade.
							lockPanel.anchoredPosition(0, 160);
							lockImage.GetComponent<Image>().DOFade(1, 0.001f);

						});
					});
				});
			});

            // When the local player is the sender, only the score total from jumsu is applied and
            // the board is not rebuilt here.
            if (UserInfo.userId == player.userId)
            {
                player.SetCardTotal(resMessage.jumsu);
                return;
            }

            // 보드에서 선택한 카드
            GameObject layoffMeldPanel = layoffPlayer.MeldPanel;
            // Meld objects are named "Meld_<chair>_<index>", so chair 2 and index 1 find the child
            // "Meld_2_1", matching the names MeldAction gives new melds.
            string meldIndex = "Meld_" + resMessage.layoffChairNumber + "_" + resMessage.layoffMeldIndex;
            GameObject layoffMeld = layoffMeldPanel.FindChild(meldIndex).gameObject;
            Card layoffCard = new Card(resMessage.layoffCard);
            // GetComponentsInChildren returns buttons in hierarchy order, so cards[0] and
            // cards[Count - 1] are the meld's first and last children. The set and run tests below
            // rely on that order.
            Button[] layoffCards = layoffMeld.GetComponentsInChildren<Button>();
            List<Card> cards = new List<Card>();
            foreach (Button item in layoffCards)
            {
                MasterAgent.Log("LayoffAction btn name : " + item.name);
                // Each button's name holds the card code, which the Card constructor parses to
                // recover suit and rank.
                cards.Add(new Card(item.name));
            }

            // 손에서 선택한 카드
            GameObject panelCard = player.GetLastHandCard();
            panelCard.transform.eulerAngles = Vector3.zero;

            panelCard.name = resMessage.layoffCard;
            panelCard.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + resMessage.layoffCard);

            // 카드 배치 정보 셋팅
            panelCard.anchorMin(Helper.TopCenter);
            panelCard.anchorMax(Helper.TopCenter);
            panelCard.localScale(Helper.DefaultScale);
            panelCard.anchoredPosition(Vector2.zero);

            // A Text child of the hand card is destroyed before the card joins the meld, and the
            // scale is set again after reparenting.
            Object.DestroyImmediate(panelCard.GetComponentInChildren<Text>());
            panelCard.SetParent(layoffMeld.gameObject);

            panelCard.localScale(Helper.DefaultScale);

            float meldWidth = 0;
            float meldHeight = 0;
            // For side seats the meld grows 35 units taller. mul is -1 under a LeftPlayerMeld
            // panel, where cards hang down from a top anchor, and +1 for the bottom-anchored right
            // side.
            if (layoffPlayer.position != PLAYER_POSITION.CENTER)
            {
                float mul = (layoffMeldPanel.tag == "LeftPlayerMeld") ? -1 : 1;

                meldWidth = layoffMeld.sizeDelta().x;
                meldHeight = layoffMeld.sizeDelta().y + 35;
                layoffMeld.sizeDelta(meldWidth, meldHeight);

                panelCard.anchorMin((layoffMeldPanel.tag == "LeftPlayerMeld") ? Helper.TopCenter : Helper.BottomCenter);
                panelCard.anchorMax((layoffMeldPanel.tag == "LeftPlayerMeld") ? Helper.TopCenter : Helper.BottomCenter);
                // The new card copies the rotation of the meld's first card so it lies the same
                // way as the rest.
                panelCard.transform.rotation = layoffCards[0].transform.rotation;

                float x = layoffCards[0].anchoredPosition().x;
                float y = 0;
                // Set case: both ends share the new card's rank, and it goes after the last card.
                // Cards built by MeldAction sit at 37, 72 and 107, so with 3 cards y =
                // (3*35+37)*mul = 142*mul, one step past 107.
                if (cards[0].rank == layoffCard.rank && cards[cards.Count - 1].rank == layoffCard.rank)
                {
                    // Card cnt => 3개, Card => 4개 일때
                    y = (layoffCards.Length * 35 + 37) * mul;

					panelCard.rectTransform().DOSizeDelta(Helper.MeldCardSize, 0.3f);
					panelCard.rectTransform().DOAnchorPos(new Vector2(0, y), 0.3f);
                }
                else if (cards[0].suit == layoffCard.suit && cards[0].rank - 1 == layoffCard.rank)
                {
                    // Card cnt => 3개, Card => 0개 일때
                    // 기존 카드들 밀어주기
                    x = layoffCards[0].anchoredPosition().x;
                    // Reached when the new card has the first card's suit and a rank one lower. It
                    // tweens into the first card's current position and becomes sibling 0.
                    y = layoffCards[0].anchoredPosition().y;
					panelCard.rectTransform().DOSizeDelta(Helper.MeldCardSize, 0.3f);
					panelCard.rectTransform().DOAnchorPos(new Vector2(x, y), 0.3f);

                    // 처음에 넣어주기
                    panelCard.SetSiblingIndex(0);
                    // Each existing card moves one sibling slot later, to offset (i+2)*35*mul. For
                    // 3 cards that is 70, 105 and 140, times mul.
                    for (int i = 0; i < layoffCards.Length; i++)
                    {
                        layoffCards[i].SetSiblingIndex(i + 1);
                        x = layoffCards[i].anchoredPosition().x;
                        y = (i + 2) * 35 * mul;
                        layoffCards[i].anchoredPosition(new Vector2(x, y));
                    }

                }
                else if (cards[cards.Count - 1].suit == layoffCard.suit && cards[cards.Count - 1].rank + 1 == layoffCard.rank)
                {
                    // Card cnt => 3개, Card => K 일때
                    x = layoffCards[0].anchoredPosition().x;
                    // Run extended upward: the new card's rank is one above the last card's, so it
                    // takes the same after-last offset as the set case and the last sibling slot.
                    y = (layoffCards.Length * 35 + 37) * mul;
					panelCard.rectTransform().DOSizeDelta(Helper.MeldCardSize, 0.3f);
					panelCard.rectTransform().DOAnchorPos(new Vector2(x, y), 0.3f);
                    panelCard.SetSiblingIndex(layoffCards.Length);
                }

                player.SetHandCardCount(true);
            }
            else
            {
                // Center seat: the meld widens by 35 and offsets run along x. This branch keeps
                // the horizontal offset in y and passes it first into Vector2(y, x), with x left
                // at 0.
                panelCard.anchorMin(Helper.MiddleLeft);
                panelCard.anchorMax(Helper.MiddleLeft);

                meldWidth = layoffMeld.sizeDelta().x + 35;
                meldHeight = layoffMeld.sizeDelta().y;
                layoffMeld.sizeDelta(meldWidth, meldHeight);

                float x = 0;
                float y = 0;
                if (cards[0].rank == layoffCard.rank && cards[cards.Count - 1].rank == layoffCard.rank)
                {
                    // Card cnt => 3개, Card => 4개 일때
                    y = layoffCards.Length * 35 + 37;
					// With 3 cards in a set, the new card tweens to a horizontal offset of 3*35+37
					// = 142.
					panelCard.rectTransform().DOSizeDelta(Helper.MeldCardSize, 0.3f);
					panelCard.rectTransform().DOAnchorPos(new Vector2(y, x), 0.3f);
                }
                else if (cards[0].suit == layoffCard.suit && cards[0].rank - 1 == layoffCard.rank)
                {
                    // Card cnt => 3개, Card => 0개 일때
                    // 기존 카드들 밀어주기
                    y = layoffCards[0].anchoredPosition().x;
					panelCard.rectTransform().DOSizeDelta(Helper.MeldCardSize, 0.3f);
					panelCard.rectTransform().DOAnchorPos(new Vector2(y, x), 0.3f);

                    // 처음에 넣어주기
                    panelCard.SetSiblingIndex(0);
                    // After the new card takes the first slot, the existing cards shift to
                    // horizontal offsets (i+2)*35, which is 70, 105 and 140 for 3 cards.
                    for (int i = 0; i < layoffCards.Length; i++)
                    {
                        y = (i + 2) * 35;
                        layoffCards[i].SetSiblingIndex(i + 1);
                        layoffCards[i].anchoredPosition(new Vector2(y, x));
                    }

                }
                else if (cards[cards.Count - 1].suit == layoffCard.suit && cards[cards.Count - 1].rank + 1 == layoffCard.rank)
                {
                    // Card cnt => 3개, Card => K 일때
                    y = layoffCards.Length * 35 + 37;
					panelCard.rectTransform().DOSizeDelta(Helper.MeldCardSize, 0.3f);
					panelCard.rectTransform().DOAnchorPos(new Vector2(y, x), 0.3f);
                    panelCard.SetSiblingIndex(layoffCards.Length);
                }
            }

			Master.audioAgent.PlayAudio("VC_Layoff", 1f);
            // The sort waits 0.3 s, the length of the size and position tweens, and then re-sorts
            // the panel identified by the meld owner's tag.
            Master.StartCoroutine(SetMeldPanelSort(layoffPlayer.MeldPanel.tag));
            player.SetHandCardCount(true);
        }

        IEnumerator SetMeldPanelSort(string tag)
        {
            yield return new WaitForSeconds(0.3f);
            GameMaster.MeldPanelSort(tag);
        }
    }
}
