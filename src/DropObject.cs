/*
 * Takes drops of dragged hand cards onto a meld area. It either builds a new meld from the
 * player's chosen cards or lays one chosen card off onto an existing meld. OnDrop reads the acting
 * player and stops unless it is their turn, IS_Pick is set and the dragged object is not a deck or
 * dump card. A new meld becomes a fresh panel of card images in the player's meld panel, and
 * REQ_Meld is sent with the comma-joined card keys. A layoff puts a new card image before or after
 * the target meld's cards and then sends REQ_Layoff. Both replies go to
 * GameMaster.Service.ProcessRun, and each new meld panel carries its own DropObject, so later
 * drops on it take the layoff path.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.Action;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;

public class DropObject : MonoBehaviour, IDropHandler ,IPointerEnterHandler, IPointerExitHandler   {

    /// <summary>
    /// GameMaster is cached once in Awake, while player is looked up again on every drop, so the
    /// flags read are always the current ones.
    /// </summary>
    GameAgent GameMaster; Player player;
    void Awake()
    {
        GameMaster = GameAgent.Instance;
    }

    public void OnDrop(PointerEventData eventData)
    {
        // The player fetched with long.MinValue is the one whose hand, flags and chairNumber every
        // step below reads and changes.
        player = GameMaster.GetPlayer(long.MinValue);
        GameObject dropObj = eventData.pointerDrag;
     
        // The tag of this panel's parent, not of the dragged card. In the layoff branch it picks
        // the layout: PlayerMeld grows horizontally, LeftPlayerMeld and RightPlayerMeld grow
        // vertically. It is also passed to MeldPanelSort.
        string dragTag= this.transform.parent.gameObject.tag;

        if (!player.IS_Turn)
        {
            return;
        }

        // DumpDrag refuses a dump-pile drag once IS_Pick is set, so melding and laying off are
        // only possible in the part of the turn where that drag is closed.
        if (!player.IS_Pick) //간 상태
        {
            return;
        }

        // Cards still on the deck or dump pile cannot be melded or laid off directly.
        if (dropObj.CompareTag("DeckCard") || dropObj.CompareTag("DumpCard")) 
            return;

        // A new meld needs at least three chosen cards and a drop onto the panel tagged PlayerMeld
        // itself, not onto one of the meld panels inside it.
        if (player.handCards.GetChoiceCards.Count >= 3 && (this.tag == "PlayerMeld"))
        {
            MasterAgent.Instance.audioAgent.PlayAudio("EC_DumpMeldLayoff", 1);
            GameObject[] objs = SelreriaChain.findGameObjectsWithTag(GameMaster.PlayerMeldPanel, "MeldPanel");
            // The order number is the count of existing MeldPanel children plus one; with two
            // melds already laid it is 3. It goes into the panel name and into REQ_Meld.
            int playerOrderNumber= objs.Length + 1;

            // The name has the form Meld_chair_order. The layoff path later reads the last
            // character of this name back as the target order number.
            GameObject meldPanel =new GameObject("Meld_"+ GameMaster.GetPlayer(long.MinValue).chairNumber + "_"+playerOrderNumber);

            meldPanel.AddComponent<RectTransform>();
            meldPanel.AddComponent<DropObject>();
            // A fully transparent Image is invisible but still a raycast target, so the panel can
            // receive drops.
            meldPanel.AddComponent<Image>().color = Helper.AlphaZero;
            meldPanel.GetComponent<Image>().type = Image.Type.Tiled;
            meldPanel.GetComponent<Image>().fillCenter = true;
            meldPanel.tag = "MeldPanel";

            SelreriaChain.SetParent(meldPanel, GameMaster.PlayerMeldPanel);
            SelreriaChain.anchorMin(meldPanel,Helper.MiddleLeft);
            SelreriaChain.anchorMax(meldPanel, Helper.MiddleLeft);
            SelreriaChain.localScale(meldPanel, Helper.DefaultScale);

            // 35 units per card plus a 40 unit margin; three cards give a width of 145.
            float firstWidth = player.handCards.GetChoiceCards.Count * 35 + 40;
            float widthSum=0;


            SelreriaChain.sizeDelta(meldPanel, firstWidth, 96);

            // With the default centre pivot and middle-left anchors, the x position is the total
            // width of earlier panels plus half of this one. A first 145-wide panel sits at 72.5;
            // a second one of the same width sits at 145 + 72.5 = 217.5. This assumes the earlier
            // panels sit side by side from the left edge.
            if (objs.Length==0)
            {
                widthSum = firstWidth/2;
            }
            else
            {
                float num=0;
                foreach (GameObject me in objs)
                {  num = num + SelreriaChain.sizeDelta(me).x;}
                widthSum = num +(firstWidth/2);
            }
            SelreriaChain.anchoredPosition(meldPanel, widthSum,0);

            // The first card is centred at 37, and each following card is placed 35 further right.
            float cardPosition = 37;
            string cardKeys = string.Empty;

            foreach (KeyValuePair<string, Hashtable> item in player.handCards.GetChoiceCards)
            {
                // Keys are joined with a trailing comma, which is trimmed before the request is
                // sent.
                cardKeys += item.Key+",";
                GameObject card = new GameObject(item.Key);
                card.AddComponent<RectTransform>();
                card.AddComponent<Button>();
                card.AddComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/"+item.Key);

                SelreriaChain.anchorMax(card, Helper.MiddleLeft);
                SelreriaChain.anchorMin(card, Helper.MiddleLeft);
                SelreriaChain.SetParent(card,meldPanel);

                SelreriaChain.sizeDelta(card, Helper.MeldCardSize);
                SelreriaChain.localScale(card, Helper.DefaultScale);
                SelreriaChain.anchoredPosition(card, cardPosition, 0);

                // The hand's own object for this card, stored under "object", is destroyed; the
                // meld shows the new image object instead.
                Hashtable hashtable = player.handCards.GetChoiceCards[item.Key] as Hashtable;
                GameObject obj = hashtable["object"] as GameObject;
                Destroy(obj);

                cardPosition += 35;
                player.handCards.RemoveCard(item.Key);
            }

            // After melding, IS_Pick stays true and the dump-pile pick is reset, so the player can
            // still lay off or dump this turn.
            player.MeldOn(); 
            player.IS_PickDump = false;
            player.IS_Pick = true;
            player.pickDumpCard = string.Empty;


            // The choices are cleared only after the loop has used them, then the hand is re-laid
            // out and its total recomputed.
            player.handCards.ChoiceCardsClear();
            player.handCards.CardSortPosition();
            player.SetCardTotal();

            GameMaster.SetMeldActivityClear();

            // At least three keys were added, so dropping the last character removes only the
            // trailing comma, for example "a,b,c," becomes "a,b,c".
            cardKeys = cardKeys.Substring(0, cardKeys.Length - 1);
            // The local board is already updated before this request goes out; the reply is handed
            // to ProcessRun.
            MasterAgent.Instance.GameSocketSend(new REQ_Meld(cardKeys, playerOrderNumber, GameMaster.GetPlayer(long.MinValue).chairNumber),
                    (string json) => {
                        GameMaster.Service.ProcessRun(json);
                    });

            MasterAgent.Instance.audioAgent.PlayAudio("VC_Meld", 1);
        }
        else if (this.gameObject.CompareTag("PlayerMeld") && player.handCards.GetChoiceCards.Count ==1 )
        { return; }
        else
        {
            // The dragged object's name is its card key. If the hand has no such card, the drop is
            // ignored.
            Card pickCard = player.handCards.GetCard(dropObj.name);
            if (pickCard == null)
            {
                return;
            }

            SUIT pickSuit = pickCard.suit;
            int pickRank =pickCard.rank;
            string pickName = dropObj.name;
            
            // The meld's cards are read from its child Buttons in hierarchy order, so the first
            // and last entries are taken as the ends of a run. The sibling index updates below
            // keep that order.
            Button[] childButton =this.gameObject.GetComponentsInChildren<Button>();
            List<Card> childCard = new List<Card>();

            foreach (Button child in childButton)
            {
                childCard.Add(new Card(child.name));
            }

            // A layoff needs a target meld of at least three cards and exactly one chosen card.
            if (childButton.Length >= 3 && player.handCards.GetChoiceCards.Count == 1)
            {
                // This stays false unless a set or run case below places the card; if it is still
                // false, the hand is left unchanged and no request is sent.
                bool Is_LayoffSuccess = false;
                MasterAgent.Instance.audioAgent.PlayAudio("EC_DumpMeldLayoff", 1);
                // Set case: the first three cards share a rank and the dropped card has that rank
                // too, for example three 7s taking a fourth 7.
                if (childCard[0].rank == childCard[1].rank && childCard[0].rank == childCard[2].rank && childCard[0].rank == pickRank)
                {
                    // The new card is parented like the meld's third child and copies that child's
                    // anchors and rotation.
                    GameObject chairParent= (childButton[2].transform.parent).gameObject;
                    RectTransform lastChild = SelreriaChain.rectTransform(childButton[2]);

                    GameObject card = new GameObject(pickName);
                    card.AddComponent<RectTransform>();
                    card.AddComponent<Button>();
                    card.AddComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + pickName);

                    // The chosen entry now points at the new meld image instead of the dragged
                    // hand object.
                    Hashtable item = player.handCards.GetChoiceCards[dropObj.name];
                    item["object"] = card;

                    // revision flips direction, so melds on the left side grow toward negative y.
                    float revision = dragTag == "LeftPlayerMeld" ? -1 : 1;

                    SelreriaChain.SetParent(card, chairParent);
                    SelreriaChain.anchorMin(card, lastChild.anchorMin);
                    SelreriaChain.anchorMax(card, lastChild.anchorMax);
                    card.transform.eulerAngles = lastChild.eulerAngles;
                    SelreriaChain.sizeDelta(card, Helper.MeldCardSize);
                    SelreriaChain.localScale(card, Helper.DefaultScale);

                    // Side melds are stacked vertically. The panel gains 35 in height and the card
                    // goes to y = (n*35+37)*revision; three cards on the left give -142.
                    if (dragTag == "LeftPlayerMeld" || dragTag == "RightPlayerMeld")
                    {
                        Is_LayoffSuccess = true;
                        SelreriaChain.sizeDelta(chairParent, SelreriaChain.sizeDelta(chairParent).x, 
                            SelreriaChain.sizeDelta(chairParent).y + 35);

                        SelreriaChain.anchoredPosition(card,0, (childButton.Length * 35 + 37)*revision);
                    }
                    else if((this.transform.parent).gameObject.tag == "PlayerMeld")
                    {
                        Is_LayoffSuccess = true;
                        SelreriaChain.sizeDelta(chairParent, SelreriaChain.sizeDelta(chairParent).x + 35,
                            SelreriaChain.sizeDelta(chairParent).y);
                        SelreriaChain.anchoredPosition(card, (childButton.Length * 35 + 37) * revision, 0);
                    }
                }
                else if (childCard[0].suit == pickSuit && childCard[childCard.Count - 1].suit == pickSuit)
                {
                    if ((childCard[0].rank - 1 == pickRank) || (childCard[childCard.Count - 1].rank + 1 == pickRank))
                    {

                        SUIT childSuit = childCard[0].suit;
                        int firstRank = childCard[0].rank;
                        int lastRank = childCard[childCard.Count - 1].rank;

                        // dropRect is this meld panel; it is enlarged by 35 along the meld's
                        // direction to fit the new card.
                        RectTransform dropRect =SelreriaChain.rectTransform(this.gameObject);
                        GameObject playGroup = new GameObject(pickName);
                        playGroup.AddComponent<RectTransform>();
                        playGroup.AddComponent<Button>();
                        playGroup.AddComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + pickName);
                        SelreriaChain.sizeDelta(playGroup, Helper.MeldCardSize);

                        Hashtable hash = player.handCards.GetChoiceCards[pickName];
                        hash["object"] = playGroup;

                        // Horizontal meld in the player's own area.
                        if (dragTag == "PlayerMeld")
                        {
                            if (childSuit == pickSuit) //마크가 같으면서 이어지는 숫자일 경우
                            {
                                if (((pickRank + 1 == firstRank) || lastRank + 1 == pickRank))
                                {
                                    dropRect.sizeDelta = new Vector2(dropRect.sizeDelta.x + 35, dropRect.sizeDelta.y);
                                    SelreriaChain.SetParent(playGroup, dropRect);
                                    SelreriaChain.localScale(playGroup, Helper.DefaultScale);
                                    SelreriaChain.anchorMin(playGroup, SelreriaChain.rectTransform(childButton[0]).anchorMin);
                                    SelreriaChain.anchorMax(playGroup, SelreriaChain.rectTransform(childButton[0]).anchorMax);

                                    // Prepend: the new card takes the first card's position and
                                    // gets sibling index 1, and every existing card shifts 35 to
                                    // the right with sibling index i+1.
                                    if ((pickRank + 1 == firstRank))
                                    {
                                        Is_LayoffSuccess = true;
                                        float x = SelreriaChain.rectTransform(childButton[0]).anchoredPosition.x;
                                        SelreriaChain.anchoredPosition(playGroup, x, SelreriaChain.anchoredPosition(childButton[0]).y);
                                        SelreriaChain.SetSiblingIndex(playGroup, 1);

                                        for (int i = 0; i < childButton.Length; i++)
                                        {
                                            Button btn = childButton[i];
                                            x = SelreriaChain.anchoredPosition(btn).x + (35f);
                                            SelreriaChain.rectTransform(btn).SetSiblingIndex(i + 1);
                                            SelreriaChain.rectTransform(btn).anchoredPosition = new Vector2(x, SelreriaChain.anchoredPosition(btn).y);
                                        }
                                    }
                                    else if ((lastRank + 1) == pickRank) //카드의 숫자가 끝 숫자보다 높을경우
                                    {
                                        Is_LayoffSuccess = true;
                                        // Append at the next slot in the 37-plus-35 spacing; after
                                        // three cards that is 3*35+37 = 142.
                                        float x = (childButton.Length * 35) + 37;
                                        SelreriaChain.anchoredPosition(playGroup, x, 0);
                                        SelreriaChain.SetSiblingIndex(playGroup, childButton.Length);
                                    }
                                }
                            }
                        }
                        else if (dragTag == "RightPlayerMeld" || dragTag == "LeftPlayerMeld")
                        {
                            // Side melds are anchored at top centre on the left with negative
                            // revision, and at bottom centre on the right. Cards therefore run
                            // downward from the top or upward from the bottom.
                            float revision = dragTag == "LeftPlayerMeld" ? -1 : 1;
                            if (childSuit == pickSuit) //마크가 같으면서 이어지는 숫자일 경우
                            {
                                if (((pickRank + 1 == firstRank) || lastRank + 1 == pickRank))
                                {
                                    dropRect.sizeDelta = new Vector2(dropRect.sizeDelta.x, dropRect.sizeDelta.y + 35);
                                    SelreriaChain.SetParent(playGroup, dropRect);
                                    SelreriaChain.localScale(playGroup, Helper.DefaultScale);
                                    playGroup.transform.eulerAngles = childButton[0].transform.eulerAngles;
                                    SelreriaChain.anchorMin(playGroup, 
                                        dragTag == "LeftPlayerMeld" ? Helper.TopCenter :Helper.BottomCenter);

                                    SelreriaChain.anchorMax(playGroup, 
                                        dragTag == "LeftPlayerMeld" ? Helper.TopCenter : Helper.BottomCenter);

                                    // Prepend vertically: the existing cards are re-placed at
                                    // (i+2)*35*revision, which gives 70, 105 and 140 on the right
                                    // side, and their sibling indices become i+2.
                                    if ((pickRank + 1 == firstRank))
                                    {
                                        Is_LayoffSuccess = true;
                                        float y = SelreriaChain.anchoredPosition(childButton[0]).y;
                                        SelreriaChain.anchoredPosition(playGroup, SelreriaChain.anchoredPosition(childButton[0]).x, y);
                                        SelreriaChain.SetSiblingIndex(playGroup,1);

                                        for (int i = 0; i < childButton.Length; i++)
                                        {
                                            Button btn = childButton[i];
                                            y = (i + 2) * (35) * revision;
                                            SelreriaChain.rectTransform(btn).SetSiblingIndex(i+2);
                                            SelreriaChain.rectTransform(btn).anchoredPosition = new Vector2(0, y);
                                        }
                                    }
                                    else if ((lastRank + 1) == pickRank) //카드의 숫자가 끝 숫자보다 높을경우
                                    {
                                        Is_LayoffSuccess = true;

                                        // Append vertically after the last slot, for example
                                        // (3*35+37)*revision = ±142.
                                        float y = ((childButton.Length * 35) + 37) *revision;
                                        SelreriaChain.anchoredPosition(playGroup, SelreriaChain.anchoredPosition(childButton[0]).x, y);
                                        SelreriaChain.SetSiblingIndex(playGroup, childButton.Length);
                                    }
                                }
                            }
                        }
                    }
                }

                if (!Is_LayoffSuccess)
                {  return; }

                // The layoff is committed locally: the card leaves the hand, the choices are
                // cleared, the hand is re-sorted and the total is updated.
                player.handCards.RemoveCard(pickName);
                player.handCards.ChoiceCardsClear();
                player.handCards.CardSortPosition();
                player.SetCardTotal();
               
                // The dragged hand object is removed immediately rather than at the end of the
                // frame, before the meld panels are re-sorted.
                GameObject.DestroyImmediate(dropObj);
                GameMaster.MeldPanelSort(dragTag);
                GameMaster.SetMeldActivityClear();

                // The meld's owner is found from the parent panel's tag. The order number is the
                // last character of the panel name, so "Meld_2_3" gives 3.
                Player target = GameMaster.GetPlayer(this.transform.parent.gameObject.tag);
                int targetOrderNumber = Helper.ToNumber<int>(this.name.Substring(this.name.Length - 1, 1));

                MasterAgent.Instance.GameSocketSend(
                    new REQ_Layoff(target, pickName, targetOrderNumber, GameMaster.GetPlayer(long.MinValue).chairNumber),
                     (res) => {
                         GameMaster.Service.ProcessRun(res);
                     });

                MasterAgent.Instance.audioAgent.PlayAudio("VC_Layoff", 1);
            }
        }
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        GameObject dropObj = eventData.pointerDrag;
        if (dropObj == null) return;
        if (dropObj.GetComponent<DragObject>() == null) return;
        if (!dropObj.GetComponent<DragObject>().IS_Dragable) return;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

}
