/*
 * Handles the server's stand reply by clearing the standing player's seat data and hiding their
 * panel pieces, hand and melds. When the local user stands, it also disables table controls,
 * restores chair sit buttons and positions, and may offer the shop if chips run low. When nobody
 * is left seated, the game is reset through GameMaster.GameInit. A failed reply is only logged.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Service;
using Com.Selreria.Casino.Support;

namespace Com.Selreria.Casino.Action
{
    public class StandAction : BaseAction
    {
        public override void Action(BaseMessage message)
        {
            base.Action(message);
            RES_Stand m = message as RES_Stand;

            Player player = GameMaster.GetPlayer(m.userId);

            if (m.isSuccess)
            {
                GameInfo.potList = m.potList;
                // int.MinValue marks the player as having no chair.
                player.chairNumber = int.MinValue;
                player.IS_Turn = false;
                player.UserNameText.text = string.Empty;
                player.UserChipText.text = string.Empty;
                player.UserIdText.text = string.Empty;
                player.IS_Vip = false;
                player.IS_Race = false;
                player.UserPicture.sprite = null;
                player.TurnOff();
                player.HitterOff();
                player.BlockOff();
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
                SelreriaChain.SetActive(SelreriaChain.FindChild(player.GiftPanel, "Gift_Image"), false);
                player.VipImage.SetActive(false);
                player.RaceImage.SetActive(false);

                // Hand and meld panels are emptied so no cards remain shown at the vacated seat.
                SelreriaChain.Clear(player.HandCardPanel);
                SelreriaChain.Clear(player.MeldPanel);

                player.IS_Sit = false;
                player.IS_Vip = false;
                player.IS_Race = false;



                if (m.userId == UserInfo.userId)
                {
                    SelreriaChain.SetActive(GameMaster.DrawButton, false);

                    GameObject rectTransClock = SelreriaChain.FindChild(GameMaster.ClockPanel, "Clock_Image").gameObject;
                    // Kills the running clock tween before the clock is hidden so it does not keep
                    // animating.
                    SelreriaChain.rectTransform(rectTransClock).DOKill(false);
                    GameMaster.ClockPanel.SetActive(false);
                    GameObject[] deckCard = SelreriaChain.findGameObjectsWithTag(GameMaster.DeckPanel, "DeckCard");
                    // Only the last DeckCard found under the deck panel loses its drag and
                    // CanvasGroup components, which is what stops dragging after standing.
                    if (deckCard.Length > 0) // 자리 떠날 시 드래그 불가능
                    {
                        UnityEngine.Object.DestroyImmediate(deckCard[deckCard.Length - 1].GetComponent<DeckDrag>());
                        UnityEngine.Object.DestroyImmediate(deckCard[deckCard.Length - 1].GetComponent<CanvasGroup>());
                    }

                    player.SitButton.SetActive(true);
                    GameMaster.ClockPanel.SetActive(false);
                    // A side's sit button is shown again only when that side's player image is
                    // inactive.
                    if (!SelreriaChain.FindChild(GameMaster.LeftUserPanel, "UserProfile_Panel").FindChild("Player_Image").gameObject.activeSelf)
                    {
                        SelreriaChain.SetActive(SelreriaChain.FindChild(GameMaster.LeftUserPanel, "UserProfile_Panel").FindChild("Sit_Button"), true);
                    }

                    if (!SelreriaChain.FindChild(GameMaster.RightUserPanel, "UserProfile_Panel").FindChild("Player_Image").gameObject.activeSelf)
                    {
                        SelreriaChain.SetActive(SelreriaChain.FindChild(GameMaster.RightUserPanel, "UserProfile_Panel").FindChild("Sit_Button"), true);
                    }

                    // Other seated players get their position back from their chair number; the
                    // cast relies on PLAYER_POSITION values lining up with chair numbers.
                    GameHelper.SetChairRestore(m.chairNumber);
                    foreach (KeyValuePair<long, Player> dic in GameMaster.GetPlayers)
                    {
                        if (dic.Value.IS_Sit == false || dic.Value.userId == m.userId) continue;
                        dic.Value.position = (PLAYER_POSITION)dic.Value.chairNumber;
                    }
                }
                else if (GameMaster.GetPlayer(long.MinValue).IS_Sit == false)
                {
                    // If the local player is not seated, the standing user's chair offers its sit
                    // button again.
                    player.SitButton.SetActive(true);
                }
                player.position = PLAYER_POSITION.NONE;
                // From here player refers to the entry under long.MinValue, whose TablePlayers
                // list drops the standing user.
                player = GameMaster.GetPlayer(long.MinValue);
                Player dPlayer = player.GetTablePlayer(m.userId);
                if (player.TablePlayers.ContainsKey(m.userId))
                {
                    player.TablePlayers.Remove(m.userId);
                }

                // When the reply is for that same player, its betting, draw and score controls are
                // hidden.
                if (player.userId == m.userId)
                {
                    SelreriaChain.SetActive(GameMaster.BetButton, false);
                    GameMaster.DrawActionPanel.SetActive(false);
                    SelreriaChain.SetActive(GameMaster.DrawButton, false);
                    GameMaster.ScoreText.gameObject.SetActive(false);
                    // Below the table's minimum chips, a confirm popup offers the shop; only OK
                    // loads the shop panel under Canvas.
                    if (player.userChip < GameInfo.minUserChip)
                    {
                        Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("game.shop"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_AND_CANCEL, (bool bol) =>
                        {
                            if(bol)
                            {
                                GameObject ShopPopup = Helper.PrefabLoad("Prefabs/Popup/Shop_Panel", GameObject.Find("Canvas"));
                                ShopPopup shopPopup = ShopPopup.GetComponent<ShopPopup>();
                                shopPopup.InitShopInfo(false);
                            }
                        });
                    }
                }
                // Scans for any seated player; if none remain, the table is reset.
                bool debugBool = false;
                foreach (KeyValuePair<long, Player> dic in GameMaster.GetPlayers)
                {
                    if (dic.Value.IS_Sit == true)
                    {
                        debugBool = true;
                        break;
                    }
                }
                if (debugBool == false)
                {
                   GameMaster.GameInit();
                }
            }
            // On failure nothing on the table changes; only the status and message are logged.
            if (m.isSuccess == false)
            {
                MasterAgent.Log("ServerStatus ======> " + m.serverStatus);
                MasterAgent.Log("ServerMessage ======> " + m.localeMessage);
            }

        }


    }
}
