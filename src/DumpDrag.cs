/*
 * Lets the player drag the top card of the dump pile toward the hand area. OnBeginDrag shows a
 * localized warning if it is not the player's turn or a card was already picked, and it also
 * refuses when dump picking is disabled or the card's parent image is transparent. On success it
 * hides the parent image, stops the card blocking raycasts and reparents it under HandCardPanel.
 * OnDrag makes the card follow the pointer, and OnEndDrag acts only after a successful begin,
 * moving the card back to its parent with a tween. ParentDestroy removes that remembered parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.Action;
using Com.Selreria.Casino.MessageSet;

public class DumpDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    GameAgent GameMaster;
    GameObject cardParent;
    Vector3 v3;
    /// <summary>
    /// Set only when every check in OnBeginDrag passes, so OnEndDrag ignores drags that were
    /// refused.
    /// </summary>
    bool isDragging;

    void Awake()
    {
        GameMaster = GameAgent.Instance;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        GameObject dragObj = eventData.pointerDrag;
        v3 = SelreriaChain.anchoredPosition(dragObj);
        Player player = GameMaster.GetPlayer(long.MinValue);

        if (!player.IS_Turn)
        {
            GameMaster.SetWarningText(ScriptLocalization.Get("game.turn", false, 0));
            return;
        }

        if (player.IS_Pick)
        {
            GameMaster.SetWarningText(ScriptLocalization.Get("game.alreadyCard", false, 0));
            return;
        }
            
        if (!player.IS_PickDumpCardEnabled) 
            return;

        if ((dragObj.transform.parent.GetComponent<Image>()).color.a == 0) //card가 접혀있을때
            return;

        SelreriaChain.anchorMax(dragObj, Helper.MiddleLeft);
        SelreriaChain.anchorMin(dragObj, Helper.MiddleLeft);

        dragObj.transform.parent.GetComponent<Image>().enabled = false;
        // While the card does not block raycasts, the drop target under the pointer can receive
        // the drop event.
        dragObj.GetComponent<CanvasGroup>().blocksRaycasts = false;

        // The original parent is kept so that OnEndDrag can return the card to it and
        // ParentDestroy can remove it.
        cardParent = dragObj.transform.parent.gameObject;

        SelreriaChain.SetParent(dragObj, GameMaster.HandCardPanel);
        isDragging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        GameObject dragObj=eventData.pointerDrag;
        Player player = GameMaster.GetPlayer(long.MinValue);

        RectTransform dragRect = null;

        if (!player.IS_Turn)
        {
            GameMaster.SetWarningText(ScriptLocalization.Get("game.turn", false, 0));
            return;
        }
        if (player.IS_Pick)
        {
            GameMaster.SetWarningText(ScriptLocalization.Get("game.alreadyCard", false, 0));
            return;
        }

        if (!player.IS_PickDumpCardEnabled) return;
        if ((dragObj.transform.parent.GetComponent<Image>()).color.a == 0) return; //card가 접혀있을때


        // The RectTransform under the pointer is used as the plane for converting screen points;
        // if there is none, the card does not move this frame.
        if (eventData.pointerEnter != null &&(eventData.pointerEnter.transform as RectTransform) != null )
        {
            dragRect = eventData.pointerEnter.transform as RectTransform;
        }
        if (dragRect == null)
        {
            MasterAgent.Log("DragObject DraggingPanel is null");
            return;
        }

        RectTransform dragObjRt = dragObj.GetComponent<RectTransform>();

        gameObject.transform.position = eventData.position;
        SelreriaChain.position(dragObj, eventData.position);
        Vector3 worldPos;

        // The card is put on the pointer's world point in that plane and takes the plane's
        // rotation.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(dragRect, eventData.position, eventData.pressEventCamera, out worldPos))
        {
            dragObj.transform.position = worldPos;
            dragObj.transform.rotation = dragRect.rotation;
        }

    }

    

    public void OnEndDrag(PointerEventData eventData)
    {
        GameObject dragObj = eventData.pointerDrag;
        if (!isDragging)
            return;
        isDragging = false;
      
        // The drag itself never moves the card into the hand; the card always tweens back to (40,
        // 0) in its original parent.
        SelreriaChain.SetParent(dragObj, cardParent);
        SelreriaChain.rectTransform(dragObj).DOAnchorPos(new Vector2(40, 0), 0.3f)
            .OnComplete(()=>
            {
                // The parent image and raycast blocking come back only after the tween has
                // finished.
                cardParent.GetComponent<Image>().enabled = true;
                dragObj.GetComponent<CanvasGroup>().blocksRaycasts = true;
            });
    }


    public void ParentDestroy()
    {
        GameObject.DestroyImmediate(cardParent);
    }
}
