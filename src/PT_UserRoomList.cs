/*
 * Fills one row of the infinite scroll list with up to four rooms. Row _index shows ContentList
 * entries _index * 4 through _index * 4 + 3, which matches the four-per-row count set by
 * P_RoomListPanel.
 */
using UnityEngine;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;
using OneP.InfinityScrollView;

public class PT_UserRoomList : InfinityBaseItem
{
    public P_RoomListPanel RoomList_Panel;
    public P_UserRoom[] UserRoomList;

    public override void Reload(InfinityScrollView _infinity, int _index)
    {
        base.Reload(_infinity, _index);

        if (RoomList_Panel != null)
        {
            for (int i = 0; i < UserRoomList.Length; i++)
            {
                // With 10 rooms, row 2 shows entries 8 and 9 in its first two slots and hides the
                // rest.
                if ((_index * 4 + i) < RoomList_Panel.ContentList.Count)
                {
                    UserRoomList[i].gameObject.SetActive(true);
                    UserRoomList[i].RoomList_Panel = RoomList_Panel;
                    UserRoomList[i].Index = _index * 4 + i;
                    UserRoomList[i].SetRoomInfo();
                }
                else
                {
                    UserRoomList[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
