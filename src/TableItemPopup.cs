/*
 * Lists table items, fetched once on Awake, in a fixed set of slot objects, lets the player pick a
 * slot and sends the picked item code over the game socket. The selection is the item code text
 * read back from the slot, and every path that ends a selection hides all cover images and empties
 * it.
 */
using Com.Selreria.Casino.Agent;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using UnityEngine;
using UnityEngine.UI;

public class TableItemPopup : MonoBehaviour
{
    private MasterAgent Master;
    private GameAgent GameMaster;
    public GameObject[] GiftItemList;
    /// <summary>
    /// Empty means nothing is picked; SendAllButton sends nothing then.
    /// </summary>
    private string SelectedItem = string.Empty;

    private void Awake()
    {
        Master = MasterAgent.Instance;
        GameMaster = GameAgent.Instance;
        Master.HttpSend("item/table/list", true, new REQ_TableItemList(), delegate(RES_TableItemList res) {
            if (res.code == "OK") {
                // All slots are hidden first, so slots past the end of the server list stay
                // hidden.
                foreach (GameObject item in GiftItemList) {
                    item.SetActive(false);
                }

                // Items fill slots by index, so the list must not hold more entries than
                // GiftItemList has slots.
                for (int i = 0; i < res.itemList.Count; i++) {
                    TableItem item2 = res.itemList[i];
                    GiftItemList[i].FindChild("ItemCode_Text").GetComponent<Text>().text = item2.itemCode;
                    GiftItemList[i].FindChild("ItemName_Text").GetComponent<Text>().text = item2.itemName;
                    GiftItemList[i].FindChild("Gift_Image").GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/TableItem/" + item2.itemCode);
                    GiftItemList[i].FindChild("Gift_Image").GetComponent<Image>().SetNativeSize();
                    GiftItemList[i].FindChild("Chip_Area").FindChild("Text").GetComponent<Text>().text = Helper.FormatComma(item2.buyChip);
                    GiftItemList[i].SetActive(true);
                }
            }
        });
    }

    public void Close()
    {
        foreach (GameObject item in GiftItemList) {
            item.FindChild("Cover_Image").SetActive(false);
        }

        SelectedItem = string.Empty;
        // Deactivated, not destroyed; Awake does not run again, so reopening shows the list
        // fetched the first time.
        gameObject.SetActive(false);
    }

    public void Select(GameObject obj)
    {
        string text = obj.FindChild("ItemCode_Text").GetComponent<Text>().text;

        // Picking the already selected code changes nothing.
        if (SelectedItem.Equals(text)) {
            return;
        }

        foreach (GameObject item in GiftItemList) {
            item.FindChild("Cover_Image").SetActive(false);
        }

        obj.FindChild("Cover_Image").SetActive(true);
        SelectedItem = text;
    }

    public void SendAllButton()
    {
        // Sends only while the local player is seated and an item is picked.
        if (!GameMaster.GetPlayer(UserInfo.userId).IS_Sit || string.IsNullOrEmpty(SelectedItem)) {
            return;
        }

        Master.GameSocketSend(new REQ_TableItem {
            tableId = GameInfo.tableId,
            targetUserId = 0L,
            itemCode = SelectedItem
        }, delegate(string res) {
            // The reply string is handed to the game service; the selection below is cleared right
            // away, without waiting for that reply.
            GameMaster.Service.ProcessRun(res);
        });

        foreach (GameObject item in GiftItemList) {
            item.FindChild("Cover_Image").SetActive(false);
        }

        SelectedItem = string.Empty;
    }
}
