/*
 * Applies the server's reply to a draw from the deck and updates the card objects to match. On
 * success for the local user, it turns the drawn card face up, adds it to the hand, and makes it
 * clickable. On success for another user, it moves the top deck card into that player's hand area.
 * On failure, it rebuilds a deck slot and puts the local dragged card back into it so it can be
 * dragged again. Deck card positions use the deck panel list read at the start, before any panel
 * is moved or destroyed.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace Com.Selreria.Casino.Action
{
    public class PickDeckAction : BaseAction
    {
        public PickDeckAction()
        {

        }

        public override void Action(BaseMessage message)
        {
            base.Action(message);
            RES_PickDeck res = message as RES_PickDeck;
            var player = GameMaster.GetPlayer(res.userId);


            float objPosY = 0, objPosX = 0;

            GameObject target = null;
            GameObject deckPanel = GameMaster.DeckPanel;
            // This list is read once, before anything changes. The other-player branch takes its
            // last entry as the top card, and the failure branch uses its length to place the
            // rebuilt slot.
            GameObject[] deckCards =  SelreriaChain.findGameObjectsWithTag(deckPanel, "DeckCardPanel");


            if (res.isSuccess)
            {
                if (UserInfo.userId == res.userId)
                {
                    GameObject go = null;
                    if (SelreriaChain.FindChild(GameMaster.HandCardPanel, "DeckCard"))
                    {
                        go = SelreriaChain.FindChild(GameMaster.HandCardPanel, "DeckCard").gameObject;
                    }
                    else
                    {
                        go = new GameObject("DeckCard");
                        go.AddComponent<CanvasGroup>();
                        go.AddComponent<RectTransform>();
                        Button btn = go.AddComponent<Button>();
                        btn.gameObject.AddComponent<Image>();

                        SelreriaChain.anchorMax(go, Helper.MiddleLeft);
                        SelreriaChain.anchorMin(go, Helper.MiddleLeft);
                        SelreriaChain.SetParent(go, GameMaster.HandCardPanel);
                        SelreriaChain.sizeDelta(go, new Vector2(120, 180));
                        SelreriaChain.localScale(go, Helper.DefaultScale);

                        go.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/skin_darkblue");
                    
                        // Places the new card after the existing hand card objects, so it draws
                        // above them.
                        SelreriaChain.rectTransform(go).SetSiblingIndex(player.handCards.cards.Count + 1);

                        // Hand cards step 80 units from a base of 267. With 5 cards in hand, the
                        // card tweens to x = 267 + 5 * 80 = 667.
                        float posX = 267 + (player.handCards.cards.Count * 80);
                        SelreriaChain.rectTransform(go).DOAnchorPos3D(new Vector3(posX, -10, 0), 0.3f);


                        GameMaster.SetLastDeckCardCount(-1);
                    }
                    // Renaming to the card id lets later lookups by name find this object.
                    // Clearing the tag means a later failure search for "DeckCard" no longer
                    // matches it.
                    go.name = res.cardInfo;
                    go.tag = "Untagged";
                    SelreriaChain.FindChild(GameMaster.MainPanel, "Draw_Button").gameObject.SetActive(false);
                    go.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + res.cardInfo);
                    player.IS_Pick = true;
                    
                    // Skips both adds when the card id is already a key, so a repeated message
                    // doesn't insert the same card twice.
                    if (!player.handCards.cards.ContainsKey(res.cardInfo))
                    {
                        player.handCards.cards.Add(res.cardInfo, new Card(res.cardInfo));
                        player.handCards.cardsGameObject.Add(res.cardInfo, go);
                    }

                    go.GetComponent<Button>().onClick.AddListener(() => { player.handCards.CardChoice(go); });

                    // This runs for both the dragged and the built card; it shows the number of
                    // deck panels left, so a second call on the built path shows the same count.
                    GameMaster.SetLastDeckCardCount(-1);
                    player.SetCardTotal(res.jumsu);
                    GameMaster.SetDumpCardPanelClear();
                    

                }
                else
                {
                    player.SetHandCardCount(false);
                    // Takes the last deck panel as the top of the deck.
                    target = deckCards[deckCards.Length - 1].gameObject;

                    GameObject pickDeckCard = target.GetComponentInChildren<Button>().gameObject;
                    pickDeckCard.transform.eulerAngles = Vector3.zero;
                    SelreriaChain.SetParent(pickDeckCard, player.HandCardPanel);
                    SelreriaChain.localScale(pickDeckCard, Helper.DefaultScale);
                    SelreriaChain.sizeDelta(pickDeckCard, Helper.MinCardSize);
                    SelreriaChain.anchorMin(pickDeckCard, Helper.MiddleLeft);
                    SelreriaChain.anchorMax(pickDeckCard, Helper.MiddleLeft);
                    // CardCount is read after the SetHandCardCount call above has run.
                    SelreriaChain.FindChild(pickDeckCard, "Text").GetComponent<Text>().text = player.CardCount.ToString();

                    // The button was reparented to the hand panel first, so destroying its old
                    // deck panel here doesn't destroy the moving card.
                    Object.DestroyImmediate(target);

                    SelreriaChain.rectTransform(pickDeckCard).DOAnchorPos(player.HandCardPosition, 0.3f).OnComplete(() =>
                    {
                        pickDeckCard.transform.eulerAngles = Vector3.zero;
                    });

                    GameMaster.SetLastDeckCardCount(-1);
                    Master.audioAgent.PlayAudio("EC_DeckPick");
                }
            }

        
            if (res.isSuccess == false && player.userId == res.userId)
            {
                
                player.IS_Pick = false;
                player.IS_PickDump = false;
                // Finds the card the local user dragged out, which still carries the "DeckCard"
                // tag. If it is gone, only the flags are reset.
                var deckCard = SelreriaChain.findGameObjectsWithTag(GameMaster.HandCardPanel, "DeckCard");
                if (deckCard.Length < 1)
                    return;

                var goCard = deckCard[0];


                target = Object.Instantiate(Helper.ResourceLoad<GameObject>("Prefabs/Game/DeckCard_Panel"));


                // A 27-card deck packs slots 19 units apart; other decks use 35. With 3 panels
                // left and gap 19, the new slot goes to (3 + 1) * 19 + 31.5 = 107.5.
                float gap = (Common.GameInfo.deckCardCount == 27) ? 19.0f : 35.0f;
                objPosX = ((deckCards.Length+1) * gap) + 31.5f;

                SelreriaChain.anchorMin(target, Helper.MiddleLeft);
                SelreriaChain.anchorMax(target, Helper.MiddleLeft);
                SelreriaChain.SetParent(target, GameMaster.DeckPanel);
                SelreriaChain.rectTransform(target).DOAnchorPos(new Vector2(objPosX, 0), 0.3f);
                SelreriaChain.localScale(target, Helper.DefaultScale);



                // The card goes back under the new slot at x 42.3. It gets DeckDrag and
                // CanvasGroup again so it can be dragged as before.
                SelreriaChain.SetParent(goCard, target);
                SelreriaChain.anchoredPosition(goCard, 42.3f, 0.0f);
                goCard.AddComponent<DeckDrag>();
                goCard.AddComponent<CanvasGroup>();
            }

            
        }
    }
}
