/*
 * Handles a player leaving the table. When the local player leaves, the game, table and server
 * address state is cleared and the game socket is closed. When someone else leaves, the pot list
 * is updated, that seat's texts, flags and panels are blanked and hidden, and both hand and meld
 * panels are cleared. That user is then removed from the player map and from the TablePlayers of
 * the entry looked up with long.MinValue. The seat's sit button is shown again only while that
 * entry's IS_Sit is false.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;
using UnityEngine;

namespace Com.Selreria.Casino.Action
{
    public class OutAction : BaseAction
    {
        public OutAction()
        {
        }

        public override void Action(BaseMessage message)
        {
            base.Action(message);
            RES_Out resMessage = message as RES_Out;

            if (resMessage.userId == UserInfo.userId)
            {
                GameInfo.Clear();
                UserInfo.tableId = string.Empty;
                UserInfo.gameServerUrl = string.Empty;

				// The network panel reference is dropped before the game socket is closed.
				Master.NetworkPanel = null;

                Master.GameSocketClose();
			}
			else
			{
				GameInfo.potList = resMessage.potList;
				Player player = GameMaster.GetPlayer(resMessage.userId);

				// The chair number is reset only when the player is found.
				if (player != null) player.chairNumber = int.MinValue;

				// The seat UI is reset only when the player was found and has a user panel, while
				// map removal below still runs for an unknown user.
				if(player != null && player.UserPanel != null)
				{
					player.UserNameText.text = string.Empty;
					player.UserChipText.text = string.Empty;
					player.UserIdText.text = string.Empty;

					// 연합, VIP 및 아이콘
					player.IS_Vip = false;
					player.IS_Race = false;
					player.UserPicture.sprite = null;


					// 베이스
					player.TurnOff();
					player.HitterOff();
					player.MeldOff();
					player.MissionOff();
					player.SitButton.SetActive(false);
					player.PlayerImage.SetActive(false);
					player.TimerPanel.SetActive(false);
					player.StatusPanel.SetActive(false);
					player.PicturePanel.SetActive(false);
					player.PlayerBoxPanel.SetActive(false);
					player.UserPictureSide.SetActive(false);
					player.WinnerImage.SetActive(false);
					player.WinnerCrownImage.SetActive(false);
					player.GiftPanel.SetActive(false);
					player.GiftPanel.FindChild("Gift_Image").SetActive(false);
					player.VipImage.SetActive(false);
					player.RaceImage.SetActive(false);

					player.HandCardPanel.Clear();
					player.MeldPanel.Clear();

				}

                // The freed seat shows its sit button only while the long.MinValue entry is not
                // seated.
                if (player != null && !GameMaster.GetPlayer(long.MinValue).IS_Sit)
                {
                    player.SitButton.SetActive(true);
                }
                GameMaster.GetPlayers.Remove(resMessage.userId);

                // TablePlayers is checked with ContainsKey before the user is removed.
                if (GameMaster.GetPlayer(long.MinValue).TablePlayers.ContainsKey(resMessage.userId))
                {
                    GameMaster.GetPlayer(long.MinValue).TablePlayers.Remove(resMessage.userId);
                }
            }
			
        }

    }
}
