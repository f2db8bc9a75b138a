/*
 * Handles a table item sent by one player to each user in userList. For every target, an item
 * image is spawned on the sender's panel, flown to the target's panel, then shrunk into the
 * target's gift slot, where it becomes the gift image. The sender is charged once per target. A
 * failed purchase shows a not-enough-chips popup to the local sender.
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
    public class TableItemAction : BaseAction
    {

        public override void Action(BaseMessage message)
        {
            base.Action(message);
            RES_TableItem m = message as RES_TableItem;
            Player player = GameMaster.GetPlayer(m.userId);
            if (m.isSuccess)
            {
                foreach (long userId in m.userList)
                {
                    Player targetPlayer = GameMaster.GetPlayer(userId);
                    if (targetPlayer.GiftPanel.activeInHierarchy == false) targetPlayer.GiftPanel.SetActive(true);
                    if (SelreriaChain.FindChild(targetPlayer.GiftPanel, "Gift_Image").gameObject.activeInHierarchy)
                    {
                        SelreriaChain.SetActive(SelreriaChain.FindChild(targetPlayer.GiftPanel, "Gift_Image"), false);
                    }
                    // The item object is named by the item code and placed on the sender's panel,
                    // set as last sibling so it draws above the others.
                    GameObject itemBox = new GameObject(m.itemCode);
                    itemBox.AddComponent<RectTransform>();
                    SelreriaChain.SetParent(itemBox, player.UserPanel, false);
                    itemBox.transform.SetAsLastSibling();

                    itemBox.AddComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/TableItem/" + m.itemCode);

                    // When the target is the sender, the item also pulses without end.
                    if (m.userId == targetPlayer.userId)
                    {
                        Master.audioAgent.PlayAudio("EC_EmoticonMove");
                        SelreriaChain.rectTransform(itemBox).DOScale(1.2f, 0.3f).SetLoops(-1, LoopType.Yoyo);
                    }
                    Master.StartCoroutine(ItemMove(itemBox, targetPlayer, m.itemCode));
                    // RemoveItem is a fallback that destroys the item after 4.5 seconds if the
                    // animation chain has not.
                    Master.StartCoroutine(RemoveItem(itemBox));
                }
                // Example: buyChip 100 sent to 3 users calls SetChip(-300).
                player.SetChip(m.buyChip * m.userList.Count * -1L);
            }
            else
            {
                if (m.serverStatus == "TTIS1" && m.userId == UserInfo.userId)
                {
                    Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("modal.notEnoughChips"), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, null);
                }
            }
        }

        private IEnumerator ItemMove(GameObject item, Player targetPlayer, string itemCode)
        {
            yield return new WaitForSeconds(0.1f);
            Master.audioAgent.PlayAudio("EC_EmoticonMove");
            // After reparenting to the target's panel, the tween moves the item to anchored
            // position zero there over 0.5 seconds.
            SelreriaChain.SetParent(item, targetPlayer.UserPanel);
            SelreriaChain.rectTransform(item).DOAnchorPos(Vector2.zero, 0.5f).OnComplete(() =>
            {
                SelreriaChain.rectTransform(item).DOScale(1.2f, 0.3f).SetLoops(-1, LoopType.Yoyo);
                Master.StartCoroutine(MoveItemPanel(item, targetPlayer, itemCode));
            });
        }

        private IEnumerator MoveItemPanel(GameObject item, Player targetPlayer, string itemCode)
        {
            yield return new WaitForSeconds(3f);
            // The gift panel goes to x -93 only for another user shown on the right; the local
            // user and other positions use 93.
            if (targetPlayer.userId == UserInfo.userId)
            {
                SelreriaChain.anchoredPosition(targetPlayer.GiftPanel, new Vector2(93f, -80f));
            }
            else if (targetPlayer.position == PLAYER_POSITION.RIGHT)
            {
                SelreriaChain.anchoredPosition(targetPlayer.GiftPanel, new Vector2(-93f, -80f));
            }
            else
            {
                SelreriaChain.anchoredPosition(targetPlayer.GiftPanel, new Vector2(93f, -80f));
            }
            SelreriaChain.SetParent(item, targetPlayer.GiftPanel);
            SelreriaChain.rectTransform(item).DOScale(0.6f, 1f);
            SelreriaChain.rectTransform(item).DOAnchorPos(Vector2.zero, 0.5f).OnComplete(() =>
            {
                Debug.Log("아이템 이동 완료");
                SelreriaChain.FindChild(targetPlayer.GiftPanel, "Gift_Image").GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/TableItem/" + itemCode);
                SelreriaChain.SetActive(SelreriaChain.FindChild(targetPlayer.GiftPanel, "Gift_Image"), true);
                SelreriaChain.FindChild(targetPlayer.GiftPanel, "Gift_Image").DOScale(0.95f, 0.5f).SetLoops(6, LoopType.Yoyo);
                // The chain takes 0.1 + 0.5 + 3 + 0.5 = 4.1 seconds, so normally the item is
                // destroyed here before RemoveItem's 4.5-second check.
                UnityEngine.Object.DestroyImmediate(item);

            });
        }

        private IEnumerator RemoveItem(GameObject item)
        {
            yield return new WaitForSeconds(4.5f);
            // Unity's null check is also true for a destroyed object, so an item already removed
            // is skipped.
            if (item != null)
            {
                UnityEngine.Object.DestroyImmediate(item);
            }
        }


    }
}
