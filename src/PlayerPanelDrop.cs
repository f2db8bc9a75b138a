/*
 * Handles a card dropped on the player's panel from the deck or the dump pile. After guards on
 * tag, dump permission, turn and an earlier pick, it marks the pick, hides the draw button and
 * destroys the dragged object. It then builds a fresh card in the hand panel that tweens into the
 * next hand slot. Both branches send a pick request and pass the reply to the game service; only
 * the dump branch also adds the card to the local hand at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using I2.Loc;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Action;
using Com.Selreria.Casino.Support;

public class PlayerPanelDrop : MonoBehaviour, IDropHandler
{
	private GameAgent GameMaster;

	void Awake()
	{
		GameMaster = GameAgent.Instance;
	}

	public void OnDrop(PointerEventData eventData)
	{
		GameObject drop = eventData.pointerDrag;

		// Any other dragged object is ignored without a warning.
		if(!drop.CompareTag("DeckCard") && !drop.CompareTag("DumpCard")) return;

		if(drop.tag == null) return;

		Player player = GameMaster.GetPlayer();
		
		//쓰레기 버리고 못하는 경우
		if(player.IS_PickDumpCardEnabled == false && drop.CompareTag("DumpCard")) return;

		//2. 내턴이 아닐 경우
		if(!player.IS_Turn)
		{
			GameMaster.SetWarningText(ScriptLocalization.Get("game.turn"));
			return;
		}

		//3. 카드를 가지고 있을 경우
		if(player.IS_Pick)
		{
			GameMaster.SetWarningText(ScriptLocalization.Get("game.alreadyCard"));
			return;
		} 
		// Set before any server reply, so a second drop in the same turn is refused by the IS_Pick
		// check above.
		player.IS_Pick = true;

		//Pass체크하기
		SelreriaChain.SetActive(SelreriaChain.FindChild(GameMaster.MainPanel, "Draw_Button"), false);

        // 덱에서 카드를 가지고 왔을 경우
        if (drop.CompareTag("DeckCard"))
		{
			GameObject parent = drop.transform.parent.gameObject;

			SelreriaChain.SetParent(drop, GameMaster.HandCardPanel);
			Vector3 position = SelreriaChain.anchoredPosition(drop);
			DestroyImmediate(parent);
			DestroyImmediate(drop);

			//미리 객체 만들기
			var newCard = new GameObject("DeckCard");
			newCard.AddComponent<CanvasGroup>();
			newCard.AddComponent<RectTransform>();
			var bt = newCard.AddComponent<UnityEngine.UI.Button>();
			bt.gameObject.AddComponent<UnityEngine.UI.Image>();
			
			SelreriaChain.anchorMax(newCard, Helper.MiddleLeft);
			SelreriaChain.anchorMin(newCard, Helper.MiddleLeft);
			SelreriaChain.SetParent(newCard, GameMaster.HandCardPanel);
			SelreriaChain.sizeDelta(newCard, new Vector2(120, 180));
			SelreriaChain.localScale(newCard, Helper.DefaultScale);
			SelreriaChain.anchoredPosition(newCard, position.x, position.y);
			newCard.GetComponent<UnityEngine.UI.Image>().sprite = Helper.ResourceLoad<Sprite>("Card/skin_darkblue");
			// Draw order goes right after the current hand cards; with 7 cards the index is 8.
			SelreriaChain.rectTransform(newCard).SetSiblingIndex(player.handCards.cards.Count + 1);

			// Next slot x is 267 plus 80 per card held, so with 7 cards the card slides to x =
			// 827.
			float x = 267 + (player.handCards.cards.Count * 80);

			SelreriaChain.rectTransform(newCard).DOAnchorPos3D(new Vector3(x, -10, 0), 0.3f, false);

			// This branch does not add a card to the local hand; any hand change comes from how
			// ProcessRun handles the reply.
			MasterAgent.Instance.GameSocketSend(new REQ_PickDeck(GameMaster.GetPlayer().chairNumber), (string res) =>
			{
				// 서버에 통신을 다 보낸후 화면을 구성한다. 
				GameMaster.Service.ProcessRun(res);
			});

			// One card is taken off the deck count locally, without waiting for the reply.
			GameMaster.SetLastDeckCardCount(-1);
			MasterAgent.Instance.audioAgent.PlayAudio("EC_DeckPick", 1.0f);
        }
        // 덤프카드에서 가지고 왔을 경우
        else if (drop.CompareTag("DumpCard"))
        {
			// The dragged object's name is both the card key and the sprite name, so it is read
			// before the object is destroyed.
			var name = drop.name;
			Vector3 position = SelreriaChain.anchoredPosition(drop);
			var dump = drop.GetComponent<DumpDrag>();

			dump.ParentDestroy();
            DestroyImmediate(drop);

            GameMaster.SetLastDeckCardActivity(false);
            MasterAgent.Instance.audioAgent.PlayAudio("EC_DumpPick", 1.0f);
            //미리 객체 만들기
            var newCard = new GameObject(name);
            newCard.AddComponent<CanvasGroup>();
            newCard.AddComponent<RectTransform>();
            var bt = newCard.AddComponent<UnityEngine.UI.Button>();
            bt.gameObject.AddComponent<UnityEngine.UI.Image>();

            SelreriaChain.anchorMax(newCard, Helper.MiddleLeft);
            SelreriaChain.anchorMin(newCard, Helper.MiddleLeft);
            SelreriaChain.SetParent(newCard, GameMaster.HandCardPanel);
            SelreriaChain.sizeDelta(newCard, new Vector2(120, 180));
            SelreriaChain.localScale(newCard, Helper.DefaultScale);
            SelreriaChain.anchoredPosition(newCard, position.x, position.y);
            newCard.GetComponent<UnityEngine.UI.Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + name);
            SelreriaChain.rectTransform(newCard).SetSiblingIndex(player.handCards.cards.Count + 1);

            // Computed before the card is added to the hand below, so with 5 cards held it targets
            // x = 667, the sixth slot.
            float x = 267 + (player.handCards.cards.Count * 80);

            SelreriaChain.rectTransform(newCard).DOAnchorPos(new Vector2(x, -10), 0.3f, false);

			// Local Player에게만 특정 카드를 교체해줍니다.
			player.handCards.cards.Add(name, new Card(name));

			player.IS_PickDump = true;
			player.pickDumpCard = name;

			 MasterAgent.Instance.audioAgent.PlayAudio("VC_Thankyou", 1.0f);
			 //End - send the pick message
			 MasterAgent.Instance.GameSocketSend(new REQ_PickDump(name, GameMaster.GetPlayer().chairNumber), (string res) =>
			{
									// 서버에 통신을 다 보낸후 화면을 구성한다. 
									GameMaster.Service.ProcessRun(res);
			});
		}
	}
}
