/*
 * Lets the player drag a deck card across the board UI and tweens it back to where the drag began.
 * OnBeginDrag saves the start anchored position. On the player's turn, before a card is picked, it
 * also stops the card blocking raycasts and hides its parent's Image. OnDrag moves the card under
 * the pointer, and OnEndDrag animates it home and undoes both changes. Is_Drag stays false during
 * the 0.3 second return, so no new drag starts mid-tween.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Com.Selreria.Casino.Action;
using Com.Selreria.Casino.Support;
using UnityEngine.UI;
using DG.Tweening;

public class DeckDrag : MonoBehaviour,IBeginDragHandler,IDragHandler,IEndDragHandler{
	
	private GameAgent GameMaster;
	private Vector3 v3; //드래그가 끝날시 보드 카드의 원래 Position, Vector3으로 할수 있음

	private bool Is_Drag = true;
	void Awake()
	{
		GameMaster = GameAgent.Instance;
	}
	
	
	public void OnBeginDrag(PointerEventData eventData)
	{
		if (!Is_Drag)return;
		Player player = GameMaster.GetPlayer(long.MinValue);
		GameObject me = eventData.pointerDrag;
		// Saved before the turn checks, so OnEndDrag returns the card here even when the drag is
		// refused. The Vector2 becomes a Vector3 with z = 0.
		v3 = me.anchoredPosition ();

		if(!player.IS_Turn){
			GameMaster.SetWarningText(I2.Loc.ScriptLocalization.Get("game.turn"));
			return;
		}

		if(player.IS_Pick){
			GameMaster.SetWarningText(I2.Loc.ScriptLocalization.Get("game.alreadyCard"));
			return;
		}

		me.GetComponent<CanvasGroup>().blocksRaycasts = false;
		me.transform.parent.GetComponent<Image>().enabled = false;

	}
	
	public void OnDrag(PointerEventData eventData)
	{
		if (!Is_Drag)return;
		Player player = GameMaster.GetPlayer(long.MinValue);
		GameObject me = eventData.pointerDrag;
		RectTransform targetPlane = null;
		
		if(!player.IS_Turn){
			GameMaster.SetWarningText(I2.Loc.ScriptLocalization.Get("game.turn"));
			return;
		}
		
		if(player.IS_Pick){
			GameMaster.SetWarningText(I2.Loc.ScriptLocalization.Get("game.alreadyCard"));
			return;
		}

		if (eventData.pointerEnter != null && eventData.pointerEnter.transform as RectTransform != null)
			targetPlane = eventData.pointerEnter.transform as RectTransform;
		
		if (targetPlane == null){
			MasterAgent.Log("DragObject DraggingPanel is null");
			return;
		}
		
		RectTransform rt = me.GetComponent<RectTransform>();
		
		// Placed at the raw screen point first. When the pointer projects onto the hovered
		// rectangle, that world point and the rectangle's rotation replace it.
		me.position (eventData.position);
		Vector3 globalMousePos;
		
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(targetPlane, eventData.position, eventData.pressEventCamera, out globalMousePos))
		{
			me.transform.position = globalMousePos;
			me.transform.rotation = targetPlane.transform.rotation;

		}
	}
	
	public void OnEndDrag(PointerEventData eventData)
	{
		GameObject me = eventData.pointerDrag;

		// Stays false until the tween's OnComplete, which blocks OnBeginDrag and OnDrag during the
		// return.
		Is_Drag = false;

		me.rectTransform ().DOAnchorPos (v3, 0.3f, false).OnComplete(() =>{
			Is_Drag = true;
		});
		me.GetComponent<CanvasGroup>().blocksRaycasts = true;
		me.transform.parent.transform.GetComponent<Image>().enabled = true;
	}
	
}
