/*
 * Awake opens the popup and hides the template row. Init_RoomList then clones that template under
 * the same parent for each entry. Each clone gets its labels filled, plus the room name, the game
 * server URL and this popup's object.
 */
using System.Collections.Generic;
using UnityEngine;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;

/// <summary>
/// Tongits table list of the legacy lobby: one RoomListItem row per table, copied from the
/// prefab's hidden ItemTemplate row.
/// </summary>
public class RoomListPopup : PopupManager
{
    public RoomListItem ItemTemplate;

    void Awake()
    {
        open();
        ItemTemplate.gameObject.SetActive(false);
    }

    public void Init_RoomList(List<TableList> list)
    {
        foreach (TableList table in list)
        {
            GameObject row = Instantiate(ItemTemplate.gameObject, ItemTemplate.transform.parent);
            row.name = "item_" + table.tableId;
            RoomListItem item = row.GetComponent<RoomListItem>();
            item.TableId.text = table.tableId;
            item.PlayerCount.text = table.playerCount.ToString();
            item.BetChip.text = Helper.FormatComma(table.betChip);
            item.MinUserChip.text = Helper.FormatComma(table.minUserChip);
            item.ServerNo.text = table.serverNo.ToString();
            item.RoomName = table.name;
            item.GameServerUrl = table.gameServerUrl;
            item.RoomList_Panel = gameObject;
            // Clones of an inactive template start inactive, so each row appears only after all
            // its fields are set. Rows from an earlier call are kept, and new rows follow them.
            row.SetActive(true);
        }
    }
}
