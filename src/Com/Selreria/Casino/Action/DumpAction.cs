/*
 * Applies a server response to a card discard. On success the discarding player's turn and pick
 * flags are reset and their block state is set from isBlock. Burned players get an effect. For
 * remote players, the last hand card is flown to a random spot in the dump panel and given its
 * real face. The turn then passes to the next user. If that next user is local and may pick up the
 * discard, the discard shines and every hand card that can meld with it is raised and registered
 * as a choice card. A failed discard by the local user is handed to GameMaster.SetCardRestore.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;

namespace Com.Selreria.Casino.Action
{
    public class DumpAction : BaseAction
    {
        public DumpAction() : base() { }

        public override void Action(BaseMessage message)
        {
            base.Action(message);
            RES_Dump resMessage = message as RES_Dump;
            // The dumping player is looked up before the success check, and the block panel is
            // hidden for both outcomes.
            Player dumpPlayer = GameMaster.GetPlayer(resMessage.userId);
            GameMaster.BlockPanel.SetActive(false);

            MasterAgent.Log("DumpAction ================================================>");
            if (resMessage.isSuccess)
            {
                Player nextPlayer = null;
                GameObject lastCard = null;

                // Any exception in the success path is caught by the outer handler below. It is
                // only logged, so a partial table update can remain.
                try
                {
                    dumpPlayer.TurnOff();
                    dumpPlayer.IS_Pick = false;
                    dumpPlayer.IS_Turn = false;
                    dumpPlayer.IS_PickDump = false;
                    dumpPlayer.pickDumpCard = string.Empty;
                    if (resMessage.isBlock)
                    {
                        dumpPlayer.BlockOn();
                    }
                    else
                    {
                        dumpPlayer.BlockOff();
                    }
                    // The dump card panel is cleared before the new discard is placed.
                    GameMaster.SetDumpCardPanelClear();

                    for(int i = 0; i < resMessage.burnUserInfoList.Count; i++)
                    {
                        Player burnPlayer = GameMaster.GetPlayer(resMessage.burnUserInfoList[i].userId);
                        Master.StartCoroutine(GameMaster.SetEffect("BURN", burnPlayer.PicturePanel, Vector2.zero, 2f));
                    }

                    // The local user's own card is not moved here; only the draw button and card
                    // total are updated. For other players the card shown is their last hand card,
                    // because its face is unknown until the response arrives.
                    if (UserInfo.userId == resMessage.userId)
                    {
                        GameMaster.DrawButton.gameObject.SetActive(false);
                        dumpPlayer.SetCardTotal(resMessage.jumsu);
                    }
                    else
                    {
                        lastCard = dumpPlayer.GetLastHandCard();
                        // The DeckDrag component is removed immediately so the card can no longer
                        // be dragged as a hand card while it moves to the dump panel.
                        Object.DestroyImmediate(lastCard.GetComponent<DeckDrag>());
                        lastCard.SetParent(GameMaster.DumpPanel);
                        lastCard.localScale(Helper.DefaultScale);
                        lastCard.anchorMin(Helper.MiddleCenter);
                        lastCard.anchorMax(Helper.MiddleCenter);
                        lastCard.tag = "DumpCard";
                        lastCard.FindChild("Text").SetActive(true);
                        lastCard.FindChild("Text").GetComponent<Text>().text = string.Empty;
                        lastCard.sizeDelta(new Vector2(63, 84));
                        dumpPlayer.SetHandCardCount(true);

                        // The card lands at a random point inset 50 units from each panel edge.
                        // For a 500×400 panel, half-extents are (500-100)/2=200 and
                        // (400-100)/2=150, so x is in [-200,200] and y in [-150,150].
                        float dumpCardHeight = (GameMaster.DumpPanel.sizeDelta().y - 100) / 2;
                        float dumpCardWidth = (GameMaster.DumpPanel.sizeDelta().x - 100) / 2;

                        float randomX = Random.Range(dumpCardWidth * -1, dumpCardWidth);
                        float randomY = Random.Range(dumpCardHeight * -1, dumpCardHeight);
                        Master.audioAgent.PlayAudio("EC_DumpMeldLayoff");
                        // The 0.3-second tween runs asynchronously, so the turn hand-off and meld
                        // highlighting below run before this callback. The callback later wraps
                        // the card in a DumpCard_Panel at the same spot, renames it, and sets its
                        // face sprite from cardInfo.
                        lastCard.rectTransform().DOAnchorPos(new Vector2(randomX, randomY), 0.3f).OnComplete(() =>
                        {
                            GameObject dumpCard = Helper.PrefabLoad("Prefabs/Game/DumpCard_Panel", GameMaster.DumpPanel);
                            dumpCard.localScale(Helper.DefaultScale);
                            dumpCard.anchoredPosition(randomX, randomY);
                            lastCard.name = resMessage.cardInfo;
                            lastCard.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + resMessage.cardInfo);
                            lastCard.SetParent(dumpCard);
                            lastCard.localScale(Helper.DefaultScale);
                            lastCard.sizeDelta(Helper.CardSize);
                            lastCard.anchorMin(Helper.MiddleCenter);
                            lastCard.anchorMax(Helper.MiddleCenter);
                            lastCard.anchoredPosition(Vector2.zero);
                            lastCard.tag = "DumpCard";

                            // The CanvasGroup is added only if missing, with raycasts enabled so
                            // the discard can receive drag input.
                            if (lastCard.GetComponent<CanvasGroup>() == null)
                            {
                                lastCard.AddComponent<CanvasGroup>().blocksRaycasts = true;
                            }

                            // The DumpDrag component is attached only after the animation
                            // completes, and only when a next player exists and may pick the
                            // discard.
                            if (resMessage.nextChairNumber > 0)
                            {
                                nextPlayer = GameMaster.GetPlayer(resMessage.nextUserId);
                                nextPlayer.IS_PickDumpCardEnabled = resMessage.isPickDumpCardEnabled;
                                if (resMessage.isPickDumpCardEnabled)
                                {
                                    lastCard.AddComponent<DumpDrag>();
                                }
                            }
                        });
                    }

                    // This return leaves Action entirely, so a success with no next chair skips
                    // the logging and restore step at the end.
                    if (resMessage.nextChairNumber == 0)
                    {
                        return;
                    }

                    // The next player's turn flags are reset before TurnOn. MeldOff is also
                    // applied, and the draw button is shown to the local user only when nextIsDraw
                    // is set.
                    nextPlayer = GameMaster.GetPlayer(resMessage.nextUserId);
                    nextPlayer.IS_Turn = true;
                    nextPlayer.IS_Pick = false;
                    nextPlayer.IS_PickDump = false;
                    nextPlayer.pickDumpCard = string.Empty;
                    nextPlayer.IS_PickDumpCardEnabled = resMessage.isPickDumpCardEnabled;
                    nextPlayer.TurnOn(true, -1);
                    nextPlayer.MeldOff();

                    if (nextPlayer.userId == UserInfo.userId && resMessage.nextIsDraw)
                    {
                        GameMaster.DrawButton.gameObject.SetActive(true);
                    }                  

                    // Highlighting runs only on the next player's own client and only when picking
                    // the discard is enabled. The discard itself gets a ComponentShine with fixed
                    // speed, delay and sprite.
                    if (UserInfo.userId == nextPlayer.userId && resMessage.isPickDumpCardEnabled)
                    {
                        lastCard.AddComponent<ComponentShine>();
                        lastCard.GetComponent<ComponentShine>().Speed = 1.8f;
                        lastCard.GetComponent<ComponentShine>().OscillationDelay = 1f;
                        lastCard.GetComponent<ComponentShine>().ShineSprite = Helper.ResourceLoad<Sprite>("Image/Common/Shine Texture");
                        // meldAbleCards holds comma-separated groups of space-separated card
                        // names, and empty groups are dropped. Removing cardInfo from each group
                        // leaves only hand cards. For groups "A B C,D E" with cardInfo "A", the
                        // cards B, C, D and E are examined.
                        string[] meldAbleCard = resMessage.meldAbleCards.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
							if (meldAbleCard != null && meldAbleCard.Length > 0)
							{
								foreach (string meldCards in meldAbleCard)
								{
									string temp = meldCards.Replace(resMessage.cardInfo, string.Empty);
									string[] meldCard = temp.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);

									foreach (string s in meldCard)
                                    {
                                        GameObject card = null;
                                        try
                                        {
                                            // Names not present in the hand are skipped.
                                            if (!nextPlayer.handCards.cardsGameObject.ContainsKey(s))
                                            {
                                                continue;
                                            }
                                            card = nextPlayer.handCards.cardsGameObject[s];
                                            // Cards already tagged CardChoice are skipped, so a
                                            // card appearing in several groups is registered and
                                            // raised only once.
                                            if(card.tag == "CardChoice")
                                            {
                                                continue;
                                            }
                                            // The card's position, object, suit, rank, rotation,
                                            // name and sibling index at this moment are stored
                                            // under its name in GetChoiceCards.
                                            Hashtable cardData = new Hashtable();
                                            cardData.Add("position", card.transform.position);
                                            cardData.Add("object", card);
                                            cardData.Add("suit", nextPlayer.handCards.cards[card.name].suit);
                                            cardData.Add("rank", nextPlayer.handCards.cards[card.name].rank);
                                            cardData.Add("rotation", card.rectTransform().rotation);
                                            cardData.Add("cardName", card.name);
                                            cardData.Add("siblingIndex", card.transform.GetSiblingIndex());
                                            nextPlayer.handCards.GetChoiceCards.Add(card.name, cardData);
                                            card.tag = "CardChoice";
                                            card.AddComponent<DragObject>();
                                            // Retagging, adding DragObject, and moving the card to
                                            // y 75 mark it as selectable for melding. The x
                                            // position is kept.
                                            card.anchoredPosition(card.anchoredPosition().x, 75f);
                                        }
                                        catch(System.Exception e)
										{
                                            MasterAgent.Log("DumpAction System.Exception : " + e.StackTrace);
                                            MasterAgent.Log("DumpAction meldCards : " + meldCards);
                                        }
                                    }
								}
							}
						}
					}
				catch(System.Exception e)
				{
                    // The outer handler logs only the stack trace. Execution then falls through to
                    // the failure check, which returns because the response succeeded.
                    MasterAgent.Log("DumpAction System.Exception :::  ");
                    MasterAgent.Log("DumpAction =========================== " + e.StackTrace);
                }
            }
            MasterAgent.Log("DumpAction ServerExption ::: 11111111111111111111111111111111111111111111111111111111111 ");
            MasterAgent.Log("DumpAction ServerExption ::: " + resMessage.serverStatus);
            MasterAgent.Log("DumpAction ServerExption :::  UserInfo.userId : " + UserInfo.userId + "   resMessage.userId  : " + resMessage.userId);

            // Only a failed dump by the local user reaches the restore step. Failures by other
            // players are ignored.
            if (resMessage.isSuccess || UserInfo.userId != resMessage.userId)
            {
                return;
            }
            MasterAgent.Log("DumpAction ServerExption ::: 22222222222222222222222222222222222222222222222222222222222 ");
            GameMaster.SetCardRestore(resMessage, ACTION_STATE.DUMP);
        }
    }
}
