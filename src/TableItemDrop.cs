/*
 * Sends a table-item request when an item image is dropped on a seat. The target user id is read
 * from a text label nested inside the seat's profile panel. The request goes out only if that
 * label is non-empty, the dragged object has a TableItemDrag, and both the local and target
 * players are seated.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Action;
using Com.Selreria.Casino.Support;

public class TableItemDrop : MonoBehaviour, IDropHandler
{
	private MasterAgent Master;
	private GameAgent GameMaster;

	void Awake()
	{
		Master = MasterAgent.Instance;
		GameMaster = GameAgent.Instance;
	}

	public void OnDrop(PointerEventData eventData)
	{
		GameObject drop = eventData.pointerDrag;
		GameObject text = SelreriaChain.FindChild(gameObject, "UserProfile_Panel").FindChild("Picture_Panel").FindChild("Picture_Image").FindChild("UserId_Text").gameObject;
		string userId = text.GetComponent<UnityEngine.UI.Text>().text;

		if(string.IsNullOrEmpty(userId)) return;

		if(drop.GetComponent<TableItemDrag>() == null) return;

		Player local_player = GameMaster.GetPlayer();
		Player target_player = GameMaster.GetPlayer(Helper.ToNumber<long>(userId));

		if(!local_player.IS_Sit || !target_player.IS_Sit) return;

		REQ_TableItem request = new REQ_TableItem();
		request.tableId = GameInfo.tableId;
		request.targetUserId = target_player.userId;
		// The item code sent is the dragged image's sprite name, so renaming a sprite changes the
		// code sent.
		request.itemCode = drop.GetComponent<UnityEngine.UI.Image>().sprite.name;

		//현재 아이템을 던지는 것에 대해서는 조율이 통과가 되면 던져줄 것이다.
		Master.GameSocketSend(request, (string res) =>
		{
			GameMaster.Service.ProcessRun(res);
		});
	}
}
