/*
 * Handles dragging cards out of the player's hand. A drag proceeds only on the player's turn after
 * a pick, moves the whole set of chosen cards together, and ends with RestoreChoiceCard.
 * OnBeginDrag decides from the number of chosen cards, and from whether they form a straight or
 * triple, if the drag may go on, and sorts a valid set by rank and suit. OnDrag and
 * SetDragedPosition then lay the set out under the pointer, and OnEndDrag shows the sort button
 * again. IS_Dragable, set in OnBeginDrag, gates the other two callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using Com.Selreria.Casino.Action;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using System.Collections.Generic;
using UnityEngine.UI;


public class DragObject : MonoBehaviour,IBeginDragHandler,IDragHandler,IEndDragHandler{

	private GameAgent GameMaster;
	private Player player;
	public bool IS_Drop=false;
	public bool IS_Dump=false;
	/// <summary>
	/// Set false by OnBeginDrag for a two-card set, or for a larger set that is neither a straight
	/// nor a triple; while it is false, OnDrag and SetDragedPosition clear the drag.
	/// </summary>
	public bool IS_Dragable=true;

	void Awake()
	{
		GameMaster = GameAgent.Instance;
	}


	public void OnBeginDrag(PointerEventData eventData)
	{

		Canvas Canvas = Helper.FindInParents<Canvas>(gameObject);
		player = GameMaster.GetPlayer(long.MinValue);

		GameObject me = eventData.pointerDrag;

		// Every refusal below except the missing canvas and the Untagged case calls SetDragClear
		// on the card before returning.
		if (Canvas == null){
			return;
		}

		if(!player.IS_Turn){
			GameMaster.SetWarningText(I2.Loc.ScriptLocalization.Get("game.turn"));
			player.handCards.SetDragClear(me);
			return;
		}

		if(!player.IS_Pick){
			GameMaster.SetWarningText(I2.Loc.ScriptLocalization.Get("game.notPick"));
			player.handCards.SetDragClear(me);
			return;
		}
		if(me.tag=="Untagged"){
			Debug.Log("DragObject card.tag ========================================================= "+me.tag);
			return;
		}
		//카드를 뽑아놓고 안버리면 2장이상 드래그 안되게
		if(player.IS_PickDump){
			// With a pending dump, the drag goes on only if the chosen set holds pickDumpCard and
			// has at least three cards.
			if(!player.handCards.GetChoiceCards.ContainsKey(player.pickDumpCard)){
				player.handCards.SetDragClear(me);
				return;
			}else if(player.handCards.GetChoiceCards.Count < 3){
				player.handCards.SetDragClear(me);
				return;
			}
		}
		// Two chosen cards are never dragged, and three or more only as a straight or triple. One
		// card, or none, skips both branches and drags freely.
		if(player.handCards.GetChoiceCards.Count==2){
			player.handCards.SetDragClear(me);
			IS_Dragable = false;
		}else if(player.handCards.GetChoiceCards.Count>2){

			if(!player.handCards.IsStraight && !player.handCards.IsTriple){
				player.handCards.SetDragClear(me);
				IS_Dragable = false;
			}else{
				// 이번 드레그가 스트레이트나 트리플이면 바뀐목록의 카드로 GetChoiceCards 가 바뀜

				List<KeyValuePair<string, Hashtable>> CardList = new List<KeyValuePair<string, Hashtable>>(player.handCards.GetChoiceCards);
				// Selection sort by rank, then by SUIT value for equal ranks. The RemoveAt/Insert
				// pairs swap entries i and min, and when min equals i they put the same entry
				// back. Example: ranks 5, 3, 4 become 3, 5, 4 after the first pass and 3, 4, 5
				// after the second.
				for (int i = 0; i < CardList.Count - 1; i++) {
					int min = i;
					for (int j = i + 1; j < CardList.Count; j++) {
						Card card1 = new Card(CardList[min].Key);
						Card card2 = new Card(CardList[j].Key);
						int val1 = card1.rank;
						SUIT suit1 = card1.suit;
						int val2 = card2.rank;
						SUIT suit2 = card2.suit;
						if (val1 > val2) {
							min = j;
						} else {
							if (val1 == val2 && suit1 > suit2) {
								min = j;
							}
						}
					}
					KeyValuePair<string, Hashtable> item = CardList[min];
					CardList.RemoveAt(min);
					CardList.Insert(min, CardList[i]);
					CardList.RemoveAt(i);
					CardList.Insert(i, item);
				}

				// Rebuilt in sorted order and keyed by each card object's name. Raycasts are
				// turned off on every card, so pointerEnter reports what lies beneath the dragged
				// set.
				player.handCards.ChoiceCardsClear();
				int idx=0;
				foreach(KeyValuePair<string, Hashtable> rg in CardList){
					Hashtable tbl = CardList[idx].Value;
					GameObject go = tbl["object"] as GameObject;
					go.GetComponent<CanvasGroup>().blocksRaycasts = false;
					player.handCards.GetChoiceCards.Add(go.name, tbl);
					idx++;
				}



			}

		}

		if(!IS_Dragable) return;
		IS_Dragable=true;
		me.GetComponent<CanvasGroup>().blocksRaycasts = false;

		// Hidden only for an accepted drag; OnEndDrag shows it again.
		GameMaster.SetSortButtonActive(false);

	}

	/// <summary>
	/// Turn and pick state are checked again on every drag event, so a change mid-drag clears the
	/// drag.
	/// </summary>
	public void OnDrag(PointerEventData data)
	{
		player = GameMaster.GetPlayer(long.MinValue);
		GameObject me = data.pointerDrag;
		if(!IS_Dragable){
			player.handCards.SetDragClear(me);
			return;
		}
		
		if(!player.IS_Turn){
			GameMaster.SetWarningText(I2.Loc.ScriptLocalization.Get("game.turn"));
			player.handCards.SetDragClear(me);
			return;
		}
		
		if(!player.IS_Pick){
			GameMaster.SetWarningText(I2.Loc.ScriptLocalization.Get("game.notPick"));
			player.handCards.SetDragClear(me);
			return;
		}
	
		SetDragedPosition(data);

	}

	/// <summary>
	/// Runs whatever OnBeginDrag decided, so the sort button is re-enabled even after a refused
	/// drag.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData)
	{
		player = GameMaster.GetPlayer(long.MinValue);
		player.handCards.RestoreChoiceCard();
		GameMaster.SetSortButtonActive(true);
	}



	private void SetDragedPosition(PointerEventData data)
	{
		GameObject go = data.pointerDrag;
		string goname = go.name;
		RectTransform draggingPlane = null;
		
		if(!IS_Dragable){
			player.handCards.SetDragClear(go);
			return;
		}

		// pointerEnter is the UI object under the pointer; with the cards not blocking raycasts,
		// that is the surface beneath them, used as the projection plane.
		if (data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
			draggingPlane = data.pointerEnter.transform as RectTransform;
		
		if (draggingPlane == null){
			MasterAgent.Log("DragObject DraggingPanel is null");
			return;
		}
		
		var rt = go.GetComponent<RectTransform>();
		
		Vector3 globalMousePos;
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(draggingPlane, data.position, data.pressEventCamera, out globalMousePos))
		{
			go.transform.position = globalMousePos;
			go.transform.rotation = draggingPlane.rotation;
			//마우스가 움직이는 방향으로 다른 것들 잡아 끌기
			float inter = 80.0f;
			// The first chosen card follows the pointer. Each later card is placed 80 units right
			// of the previous one in anchored coordinates, at the same y, and moved to last
			// sibling so it draws over its left neighbour. Example: if the first card lands at
			// anchored x 100, the next ones go to 180 and 260.
			if(player.handCards.GetChoiceCards.Count > 1){
				int i=1;
				GameObject temp=null;
				foreach(KeyValuePair<string, Hashtable> pair in player.handCards.GetChoiceCards){
					Hashtable tbl = player.handCards.GetChoiceCards[pair.Key];
					GameObject cardObj = (GameObject)tbl["object"];
					if(i==1){
						temp = cardObj;
						cardObj.position(globalMousePos);
					}else{

						cardObj.anchoredPosition( temp.anchoredPosition().x+inter , temp.anchoredPosition().y );
						cardObj.transform.SetAsLastSibling();
						temp = cardObj;
					}
					i++;
				}
			}
		}
	}

}
