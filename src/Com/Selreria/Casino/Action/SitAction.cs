/*
 * Handles the server's sit reply. On success it removes floating emoticons and fills in the seated
 * player's data and table panel, for another user or for the local one. On failure it logs the
 * status and shows a popup for some codes. When the local user first sits in a chair other than 3,
 * UserImageMove rotates the three profile panels. GameInfo.isSit is set at the start and cleared
 * only when that rotation finishes or on the paths that skip it.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Service;
using Com.Selreria.Casino.Support;

namespace Com.Selreria.Casino.Action
{
    public class SitAction : BaseAction
    {

        /// <summary>
        /// Stops UserImageMove from starting itself again more than once for this action instance.
        /// </summary>
        private bool IS_chairNumber = false;
        /// <summary>
        /// Set after the first successful local sit, so later local sits on this instance skip the
        /// panel rotation.
        /// </summary>
        private bool IS_Roatation = false;
        /// <summary>
        /// Counts completed rotation passes; chair 1 needs two before the sit flow is finished.
        /// </summary>
        private int moveCount = 0;

        public override void Action(BaseMessage message)
        {
            base.Action(message);
            RES_Sit m = message as RES_Sit;
            GameInfo.isSit = true;
            if (m.isSuccess)
            {
                Player player = null;
                Master.audioAgent.PlayAudio("EC_Sit");
                // Tweens are killed before each emoticon is destroyed so DOTween does not keep
                // driving a destroyed transform.
                GameObject[] gamePlayers = GameObject.FindGameObjectsWithTag("Emoticon");
                for (var i = 0; i < gamePlayers.Length; i++)
                {
                    GameObject obj = gamePlayers[i];
                    obj.transform.DOKill();
                    UnityEngine.Object.Destroy(obj);
                }
                if (m.userId != UserInfo.userId)
                {
                    //타 유저
                    Player other = null;
                    // Reuses the known Player for this user, or creates and registers one so later
                    // lookups by id find it.
                    if (GameMaster.GetPlayers.ContainsKey(m.userId))
                    {
                        other = GameMaster.GetPlayer(m.userId);
                    }
                    else
                    {
                        other = new Player();
                        other.userId = m.userId;
                        other.name = m.name;
                        GameMaster.AddPlayer(other);
                    }

                    other.chairNumber = m.chairNumber;
                    other.userChip = m.userChip;
                    other.imageUrl = m.imageUrl;
                    other.IS_Sit = true;
                    other.IS_Vip = m.isPendant;
                    other.IS_Race = m.isRaceTicket;
                    // The Player stored under the long.MinValue key owns the TablePlayers
                    // dictionary updated below.
                    player = GameMaster.GetPlayer(long.MinValue);
                    //리스트에 사용자 설정
                    player.SetTablePlayerPanelInfo(other);
                    if (player.TablePlayers == null) { player.TablePlayers = new Dictionary<long, Player>(); }
                    // Removing first makes Add replace an existing entry instead of throwing on a
                    // duplicate key.
                    if (player.TablePlayers.ContainsKey(other.userId))
                    {
                        player.TablePlayers.Remove(other.userId);
                    }
                    player.TablePlayers.Add(other.userId, other);

                    other.PlayerInit();
                    other.UserIdText.text = other.userId.ToString();
                    Helper.ImageLoad(other.UserPicture, other.imageUrl);

                    // No rotation follows another user's sit, so the flag is cleared right away.
                    GameInfo.isSit = false;

                }
                else
                {
                    player = GameMaster.GetPlayer(UserInfo.userId);
                    player.imageUrl = m.imageUrl;
                    player.name = m.name;
                    player.userId = m.userId;
                    player.userChip = m.userChip;
                    player.chairNumber = m.chairNumber;
                    player.IS_Sit = true;
                    // The chair's tagged sit object sits two levels below the user panel, so its
                    // grandparent becomes the player's panel.
                    player.UserPanel = GameObject.FindGameObjectWithTag("SIT_" + m.chairNumber).transform.parent.parent.gameObject;
                    player.TablePlayers.Add(UserInfo.userId, player);
                    player.userChip = m.userChip;
                    player.name = m.name;
                    player.UserIdText.text = UserInfo.userId.ToString();
                    player.IS_Vip = m.isPendant;
                    player.IS_Race = m.isRaceTicket;
                    Player other = null;
                    // Refills panel info for everyone else at the table now that the local player
                    // has a chair; the local entry is skipped.
                    foreach (KeyValuePair<long, Player> dic in player.TablePlayers)
                    {
                        other = GameMaster.GetPlayer(dic.Value.userId);
                        if (other.userId == player.userId) continue;
                        player.SetTablePlayerPanelInfo(other);
                    }

                    player.PlayerInit();
                    player.UserIdText.text = player.userId.ToString();
                    Helper.ImageLoad(player.UserPicture, player.imageUrl);

                    // Chair 3 gets no rotation. The first sit from any other chair starts it, and
                    // the block panel and isSit are then released only when it completes.
                    if (m.chairNumber != 3 && !IS_Roatation)
                    {
                        Master.StartCoroutine(UserImageMove(player));
                    }
                    else
                    {
                        GameMaster.BlockPanel.SetActive(false);
                        GameInfo.isSit = false;
                    }


                    IS_Roatation = true;
                    player.position = PLAYER_POSITION.CENTER;
                    SelreriaChain.SetActive(GameMaster.LeftUserSitButton, false);
                    SelreriaChain.SetActive(GameMaster.RightUserSitButton, false);
                    SelreriaChain.SetActive(GameMaster.CenterUserSitButton, false);

                    // Outside the publish server, the user's profile comment is fetched and posted
                    // to the table chat, and the send result is ignored.
                    if (Global.TargetServer != Global.TargetServerType.PUBLISH)
                    {
                        REQ_UserProfile profile = new REQ_UserProfile();

                        profile.targetUserId = UserInfo.userId;

                        Master.HttpSend<RES_UserProfile>("user/profile", false, profile, (RES_UserProfile res) =>
                        {
                            if (res.code == "OK")
                            {
                                Master.GameSocketSend(new REQ_Chat(res.comment), (string result) => { });
                            }
                        });
                    }
                }
            }
            
            // A failed reply always releases the block panel and isSit, but popups are shown only
            // when the reply concerns the local user.
            if (m.isSuccess == false)
            {
                MasterAgent.Log("ServerStatus ======> " + m.serverStatus);
                MasterAgent.Log("ServerMessage ======> " + m.localeMessage);
                GameMaster.BlockPanel.SetActive(false);
                GameInfo.isSit = false;
                if (m.userId == UserInfo.userId)
                {
                    if (m.serverStatus == "TSIS1")
                    {
                    }
                    else if(m.serverStatus == "TSIS2")
                    {
                        Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("game.notPlayer"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, null);
                    }
                    else if (m.serverStatus == "TSIS5")
                    {
                        // After this popup is closed, game info is cleared and the game socket is
                        // closed.
                        Helper.ShowModalPopup("예상치 못한 오류가 발생하였습니다.", I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, (bool bol) =>
                        {
                            GameInfo.Clear();
                            Master.GameSocketClose();
                        });
                    }
                }
            }
        }



        /// <summary>
        /// 자리회전 패널 이동
        /// </summary>
        /// <param name="player"></param>
        private IEnumerator UserImageMove(Player player)
        {
            yield return new WaitForSeconds(0.1f);

            // Positions are captured before any tween starts, so each panel moves to where its
            // neighbour stood: left to right, right to center, center to left.
            GameObject leftUserProfile = SelreriaChain.FindChild(GameMaster.LeftUserPanel, "UserProfile_Panel").gameObject;
            GameObject rightUserProfile = SelreriaChain.FindChild(GameMaster.RightUserPanel, "UserProfile_Panel").gameObject;
            GameObject centerUserProfile = SelreriaChain.FindChild(GameMaster.CenterUserPanel, "UserProfile_Panel").gameObject;

            var leftPosition = SelreriaChain.position(leftUserProfile);
            var rightPosition = SelreriaChain.position(rightUserProfile);
            var centerPosition = SelreriaChain.position(centerUserProfile);

            SelreriaChain.rectTransform(leftUserProfile).DOMove(rightPosition, 0.1f).OnComplete(() =>
            {
                SelreriaChain.SetParent(leftUserProfile, GameMaster.RightUserPanel);
                SelreriaChain.SetSiblingIndex(leftUserProfile, 0);
                // After reparenting, the VIP panel's local x is mirrored per slot: +77 on the
                // right, -77 at center and left.
                leftUserProfile.transform.FindChild("VIP_Panel").localPosition = new Vector2(77f, -96.3f);
            });
            SelreriaChain.rectTransform(rightUserProfile).DOMove(centerPosition, 0.1f).OnComplete(() =>
            {
                SelreriaChain.SetParent(rightUserProfile, GameMaster.CenterUserPanel);
                SelreriaChain.SetSiblingIndex(rightUserProfile, 0);
                rightUserProfile.transform.FindChild("VIP_Panel").localPosition = new Vector2(-77f, -96.3f);
            });

            SelreriaChain.rectTransform(centerUserProfile).DOMove(leftPosition, 0.1f).OnComplete(() =>
            {
                SelreriaChain.SetParent(centerUserProfile, GameMaster.LeftUserPanel);
                SelreriaChain.SetSiblingIndex(centerUserProfile, 0);
                centerUserProfile.transform.FindChild("VIP_Panel").localPosition = new Vector2(-77f, -96.3f);
                // Only the center-to-left tween counts, so moveCount rises once per pass.
                moveCount++;
                // Example: chair 2 finishes after the first pass with moveCount 1; chair 1 waits
                // until moveCount reaches 2, after the second pass.
                if (player.chairNumber != 1 || (player.chairNumber == 1 && moveCount == 2))
                {
                    GameHelper.SetPlayerCardMove(player.chairNumber);
                    GameMaster.BlockPanel.SetActive(false);
                    GameInfo.isSit = false;
                }
            });

            // For chair 1 a second pass is started once, right away; it waits its own 0.1 seconds
            // and then reads the panels where they stand at that moment.
            if (player.chairNumber == 1 && IS_chairNumber == false)
            {
                Master.StartCoroutine(UserImageMove(player));
                IS_chairNumber = true;
            }
        }
    }
}
