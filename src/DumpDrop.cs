/*
 * Discards the player's single chosen card onto the dump pile, which ends their turn. Pointer
 * enter and exit set IS_DROP, which is true only while a drag is over this area. OnDrop refuses
 * drops outside that window, drops with no chosen cards, deck cards, drops when it is not the
 * player's turn or IS_Pick is unset, and drops with more than one chosen card. An accepted drop
 * replaces the dump display with a new card image tagged DumpCard and removes the card from the
 * hand. It then clears the choices, sets IS_Turn false and sends REQ_Dump. Any exception inside
 * OnDrop is logged with its stack trace.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using I2.Loc;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.Action;
using Com.Selreria.Casino.MessageSet;

public class DumpDrop : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{

    GameAgent GameMaster;
    Player player;

    /// <summary>
    /// True only between a pointer enter that carries a drag and the next pointer exit.
    /// </summary>
    bool IS_DROP;

    void Awake()
    {
        GameMaster = GameAgent.Instance;
    }

    public void OnDrop(PointerEventData eventData)
    {
      
        try
        {
            player = GameMaster.GetPlayer(long.MinValue);
            GameObject dropObj =eventData.pointerDrag;

            if (!IS_DROP)
            {
                // A drop outside the enter/exit window sets the drag component's IS_Drop to false.
                dropObj.GetComponent<DragObject>().IS_Drop = false; 
                return;
            }
            else if (player.handCards.GetChoiceCards.Count==0)
            {
                player.handCards.SetDragClear(dropObj);
                return;
            }
            else if (dropObj.CompareTag("DeckCard"))
            {
                dropObj.GetComponent<DragObject>().IS_Drop = false;
                return;
            }

            // The drag component is removed before the turn checks, so the refusal paths below
            // pass the card to SetDragClear without it.
            Destroy(dropObj.GetComponent<DragObject>()); //drag 비활성

            if (!player.IS_Turn)
            {
                GameMaster.SetWarningText(ScriptLocalization.Get("game.turn", false, 0));
                player.handCards.SetDragClear(dropObj);
                return;
            }
            // A discard needs IS_Pick set, the same flag the meld and layoff paths require.
            if (!player.IS_Pick)
            {
                GameMaster.SetWarningText(ScriptLocalization.Get("game.notPick", false, 0));
                player.handCards.SetDragClear(dropObj);
                return;
            }

            // Exactly one chosen card may be dumped; the case of zero is handled above.
            if (player.handCards.GetChoiceCards.Count > 1)
            {
                player.handCards.SetDragClear(dropObj);
                return;
            }

            else
            {
                // The earlier dump display is cleared before the new one is built.
                GameMaster.SetDumpCardPanelClear();
                GameObject dumpPanel = Instantiate(Helper.ResourceLoad<GameObject>("Prefabs/Game/DumpCard_Panel"));
                SelreriaChain.SetParent(dumpPanel, GameMaster.DumpPanel);
                SelreriaChain.localScale(dumpPanel, Helper.DefaultScale);
                // Only z is changed to 0; x and y stay as the prefab placed them.
                SelreriaChain.anchoredPosition(dumpPanel,
                    SelreriaChain.anchoredPosition(dumpPanel).x,
                    SelreriaChain.anchoredPosition(dumpPanel).y, 0);
                
                DestroyImmediate(dumpPanel.GetComponent<Image>());

                string cardKey = dropObj.name;
                // The card key is copied from the name before the dragged object is destroyed.
                DestroyImmediate(dropObj);

                GameObject card = new GameObject(cardKey);
                card.AddComponent<RectTransform>();
                card.AddComponent<Button>();
                card.AddComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + cardKey);

                SelreriaChain.SetParent(card, dumpPanel);
                SelreriaChain.localScale(card, Helper.DefaultScale);
                SelreriaChain.sizeDelta(card, Helper.CardSize);
                SelreriaChain.anchorMin(card, Helper.MiddleCenter);
                SelreriaChain.anchorMax(card, Helper.MiddleCenter);
                SelreriaChain.anchoredPosition(card, Vector2.zero);
                card.tag = "DumpCard";

                // The chosen entry is pointed at the new dump card before the card is removed from
                // the hand.
                var item = player.handCards.GetChoiceCards[cardKey] as System.Collections.Hashtable;
                (item)["object"] = card;

                // The turn ends locally before the server request is sent.
                player.IS_Turn = false;//버릴경우 턴 종료
                player.handCards.RemoveCard(cardKey);

                player.handCards.ChoiceCardsClear();

                // Logs each remaining hand entry; nothing in the loop changes state.
                foreach (var ss in player.handCards.cardsGameObject)
                {
                    MasterAgent.Log("DumpDrop item.Key :: " + ss.Key);
                    MasterAgent.Log("DumpDrop item.Value :: " + ss.Value);
                }

                player.handCards.CardSortPosition();
                GameMaster.SetMeldActivityClear();

                player.SetCardTotal();

                MasterAgent.Instance.GameSocketSend(
                    new REQ_Dump(cardKey, GameMaster.GetPlayer(long.MinValue).chairNumber),
                    (res) => {GameMaster.Service.ProcessRun(res); });

                MasterAgent.Instance.audioAgent.PlayAudio("EC_DumpMeldLayoff", 1);
            }
        }
        catch(Exception e)
        {
           // Any failure, such as a missing DragObject on the dragged object, ends the drop with
           // only this log line.
           MasterAgent.Log("DumpDrop =========================== "  + e.StackTrace);
        }
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        GameObject dropObj = eventData.pointerDrag;

        if (dropObj == null)
        {
            IS_DROP = false;
            return;
        }
        IS_DROP = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        IS_DROP = false;
        GameObject dropObj = eventData.pointerDrag;
    }


}
