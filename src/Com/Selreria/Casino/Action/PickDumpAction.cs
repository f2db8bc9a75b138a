/*
 * Applies the server's reply to taking a card from the dump pile. On success for the local user,
 * the card already moved into the hand by name `pickDumpCard` becomes a selectable hand card, and
 * deck drawing is disabled. On success for another user, the matching dump card flies to that
 * player's hand area and is then replaced by a face-down hand card showing the count. On local
 * failure, unless the game is showing results, the card returns to the dump panel at a random spot
 * and is removed from the hand.
 */
using DG.Tweening;
using Com.Selreria.Casino.Common;

using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

namespace Com.Selreria.Casino.Action
{
    public class PickDumpAction : BaseAction
    {
        public PickDumpAction()
        {

        }

        public override void Action(BaseMessage message)
        {
            base.Action(message);
            RES_PickDump res = message as RES_PickDump;
            var player = GameMaster.GetPlayer(res.userId);


            float objPosY = 0, objPosX = 0;
            
            GameObject target = null;
            

            if (res.isSuccess)
            {
                if (UserInfo.userId == res.userId)
                {
                    player.IS_Pick = true;
                    // Removing drag from the last deck card and hiding the draw button stops the
                    // user from also drawing from the deck this turn.
                    GameMaster.LastDeckCardRemoveDragComponent();
                    SelreriaChain.FindChild(GameMaster.MainPanel, "Draw_Button").gameObject.SetActive(false);

                    target = SelreriaChain.FindChild(GameMaster.HandCardPanel, player.pickDumpCard).gameObject;
                    // Clearing first leaves the card with exactly one click handler, the hand
                    // selection.
                    target.GetComponent<Button>().onClick.RemoveAllListeners();


                    target.GetComponent<Button>().onClick.AddListener(() => { player.handCards.CardChoice(target); });

                    player.SetCardTotal(res.jumsu);
                    GameMaster.SetDumpCardPanelClear();


                }
                else
                {
                    Master.audioAgent.PlayAudio("EC_DumpPick");
                    GameObject cardSkin = null;
                    GameObject[] dumpCard = SelreriaChain.findGameObjectsWithTag(GameMaster.DumpPanel, "DumpCardPanel");

                    // Uses the first dump panel whose button name equals the card id. Panels
                    // without a button are skipped.
                    for (int i = 0; i < dumpCard.Length; i++)
                    {
                        Button btn = dumpCard[i].GetComponentInChildren<Button>();

                        if (btn == null)
                            continue;

                        if (res.cardInfo == btn.name)
                        {
                            cardSkin = dumpCard[i];
                            break;
                        }

                    }

                    player.SetHandCardCount(false);

                    // The dump panel's rotation is reset so the card moves into the hand
                    // unrotated.
                    cardSkin.transform.eulerAngles = Vector3.zero;
                    GameObject skin = cardSkin.GetComponentInChildren<Button>().gameObject;
                    SelreriaChain.SetParent(skin, player.HandCardPanel);
                    SelreriaChain.localScale(skin, Helper.DefaultScale);
                    SelreriaChain.sizeDelta(skin, Helper.MinCardSize);
                    SelreriaChain.anchorMin(skin, Helper.MiddleLeft);
                    SelreriaChain.anchorMax(skin, Helper.MiddleLeft);
                    SelreriaChain.rectTransform(skin).DOAnchorPos(player.HandCardPosition, 0.3f).OnComplete(() =>
                    {
                        // Once the tween ends, both the dump panel and the moved card are
                        // destroyed. A fresh HandCard prefab then stands at the hand position with
                        // the player's card count in its text.
                        Object.DestroyImmediate(cardSkin);
                        Object.DestroyImmediate(skin);
                        
                        GameObject temp = Object.Instantiate(Helper.ResourceLoad<GameObject>("Prefabs/Game/HandCard"));
                        SelreriaChain.SetParent(temp, player.HandCardPanel);
                        SelreriaChain.localScale(temp, Helper.DefaultScale);
                        SelreriaChain.sizeDelta(temp, Helper.MinCardSize);
                        SelreriaChain.anchorMin(temp, Helper.MiddleLeft);
                        SelreriaChain.anchorMax(temp, Helper.MiddleLeft);
                        SelreriaChain.anchoredPosition(temp, player.HandCardPosition);

                        SelreriaChain.FindChild(temp, "Text").GetComponent<Text>().text = player.CardCount.ToString();
                        SelreriaChain.FindChild(temp, "Text").GetComponent<Text>().fontSize = 30;

                        Master.audioAgent.PlayAudio("VC_Thankyou");
                    });



                }
            }

            
            if (res.isSuccess == false && res.userId == UserInfo.userId && !GameInfo.isGameResult)
            {
                player.IS_Pick = false;
                player.IS_PickDump = false;
                // The name is copied before `pickDumpCard` is cleared so the lookup below can
                // still find the card.
                string pickDumpCard = player.pickDumpCard;
                player.pickDumpCard = string.Empty;
                
                if (SelreriaChain.FindChild(GameMaster.HandCardPanel, pickDumpCard) == null)
                    return;

                target = SelreriaChain.FindChild(GameMaster.HandCardPanel, pickDumpCard).gameObject;

                // Only a card with a CanvasGroup is moved back, since its raycast blocking is
                // switched on again below.
                if (target.GetComponent<CanvasGroup>() == null)
                    return;

                SelreriaChain.SetParent(target, GameMaster.DumpPanel);
                SelreriaChain.sizeDelta(target, new Vector2(63, 84));
                SelreriaChain.localScale(target, Helper.DefaultScale);

                // The tag, raycast blocking, cleared click handlers and DumpDrag make the card
                // behave again as a draggable dump card.
                target.tag = "DumpCard";
                target.GetComponent<CanvasGroup>().blocksRaycasts = true;
                target.GetComponent<Button>().onClick.RemoveAllListeners();
                target.AddComponent<DumpDrag>();


                // Picks a random point within half the dump panel size each way. For a 400 by 300
                // panel, x falls in -200..200 and y in -150..150.
                var canvasSizeY = SelreriaChain.sizeDelta(GameMaster.DumpPanel).y / 2;
                var canvasSizeX = SelreriaChain.sizeDelta(GameMaster.DumpPanel).x / 2;
                objPosX = Random.Range(canvasSizeX * (-1), canvasSizeX);
                objPosY = Random.Range(canvasSizeY * (-1), canvasSizeY);

                SelreriaChain.rectTransform(target).DOAnchorPos(new Vector3(objPosX, objPosY, 0.0f), 1.0f);

                // Removes the card from the hand data, drops any selection, and re-lays out the
                // remaining hand cards.
                player.handCards.RemoveCard(pickDumpCard);
                player.handCards.ChoiceCardsClear();
                player.handCards.CardSortPosition();
            }
        }

        
    }
}
