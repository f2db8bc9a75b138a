/*
 * Reacts to a game-notification response by showing an on-screen effect for one of three
 * notification types: a mission-complete icon on a player, a mango pickup button on a player's
 * panel, or a coin pickup button at a random spot on the canvas. The pickup buttons send a pickup
 * request back over the game socket when clicked, and the reply is passed to the game service.
 * Each effect hides itself after a five-second scale tween completes. Unsuccessful responses are
 * only logged.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Com.Selreria.Casino.Support;

using DG.Tweening;

namespace Com.Selreria.Casino.Action
{
    public class GameNotificationAction : BaseAction
    {
        public GameNotificationAction ()
        {

        }

        /// <summary>
        /// The base handler runs before any UI work, and the message is then read as a game
        /// notification.
        /// </summary>
        public override void Action (BaseMessage message)
        {
            base.Action (message);

            RES_GameNotification resMessage = message as RES_GameNotification;

            if (message.isSuccess == true)
            {
                // The half canvas size minus a 100-unit margin gives the range for a random offset
                // from the centre. For example, a 1920x1080 canvas gives x in [-860, 860] and y in
                // [-440, 440]. Only the coin button uses this position.
                float targetWidth = SelreriaChain.sizeDelta (GameMaster.canvas).x / 2f - 100f;
                float targetHeight = SelreriaChain.sizeDelta (GameMaster.canvas).y / 2f - 100f;

                float x = UnityEngine.Random.Range (targetWidth * (-1f), targetWidth);
                float y = UnityEngine.Random.Range (targetHeight * (-1f), targetHeight);

                if (resMessage.notificationType == NOTIFICATION_TYPE.MISSION)
                {
                    Player player = GameMaster.GetPlayer (resMessage.userId);

                    string sImageName = string.Empty;

                    // The request type selects the mission icon; a type not listed here leaves the
                    // name empty.
                    switch (resMessage.requestType)
                    {
                        case "PLAY":
                            sImageName = "quest03_icon";
                            break;
                        case "TONGIT":
                            sImageName = "quest04_icon";
                            break;
                        case "BIGPOTWON":
                            sImageName = "quest05_icon";
                            break;
                        case "LOST":
                            sImageName = "quest06_icon";
                            break;
                        case "WIN":
                            sImageName = "quest07_icon";
                            break;
                        case "FOURCARD":
                            sImageName = "quest08_icon";
                            break;
                        case "BONUSCARD":
                            sImageName = "quest09_icon";
                            break;
                        case "WINCHIP":
                            sImageName = "quest13_icon";
                            break;
                    }

                    player.CompleteIconImage.sprite = Helper.ResourceLoad<Sprite>("Game/" + sImageName);
                    player.CompleteImage.SetActive(true);

                    // A scale tween to 1 lasting five seconds serves as the display timer; its
                    // completion hides the mission image.
                    SelreriaChain.rectTransform(player.CompleteImage).DOScale(1, 5).OnComplete(
                        () =>
                        {
                            player.CompleteImage.SetActive(false);
                        }
                    );
                }

                else if (resMessage.notificationType == NOTIFICATION_TYPE.NOTIFICATION)
                {
                }

                else if (resMessage.notificationType == NOTIFICATION_TYPE.MANGOPICKUP)
                {
                    {
                        // The shared mango button is activated and moved under the target player's
                        // panel, so the slide to anchored position zero ends on that panel.
                        GameMaster.MangoButton.SetActive(true);

                        Player player = GameMaster.GetPlayer(resMessage.userId);
                        SelreriaChain.SetParent(GameMaster.MangoButton, player.UserPanel);

                        MasterAgent.Log("Mango============================================");
                        SelreriaChain.rectTransform(GameMaster.MangoButton).DOAnchorPos(Vector3.zero, 0.5f, false).OnComplete(
                            () =>
                            {

                                // Old listeners are removed first so that, because the button is
                                // reused, one click sends one request for this notification rather
                                // than for earlier ones too.
                                GameMaster.MangoButton.GetComponent<Button>().onClick.RemoveAllListeners();
                                GameMaster.MangoButton.GetComponent<Button>().onClick.AddListener(
                                    () =>
                                    {
                                        // The request carries the table id and this notification's
                                        // request type; whatever comes back goes to the game
                                        // service.
                                        Master.GameSocketSend(new REQ_Pickup(GameInfo.tableId, resMessage.requestType, NOTIFICATION_TYPE.MANGOPICKUP), (res) =>
                                        {
                                            GameMaster.Service.ProcessRun(res);
                                        });
                                    }
                                );

                                // After five seconds the button returns to the canvas at (0, 650)
                                // and is hidden, ready for the next notification.
                                SelreriaChain.rectTransform(GameMaster.MangoButton).DOScale(1, 5).OnComplete(
                                    () =>
                                    {
                                        SelreriaChain.SetParent(GameMaster.MangoButton, GameMaster.canvas);
                                        SelreriaChain.anchoredPosition(GameMaster.MangoButton, 0f, 650f);
                                        GameMaster.MangoButton.SetActive(false);
                                    }
                                );
                            }
                        );
                    }                    
                }


                else if (resMessage.notificationType == NOTIFICATION_TYPE.MONEYPICKUP)
                {                    
                    // The request type is copied to a local before the tweens start, so the click
                    // handler sends this notification's value.
                    string requestType = resMessage.requestType;
                    GameMaster.CoinButton.SetActive(true);
                    // The coin button slides to the random (x, y) over half a second and only then
                    // becomes clickable with a fresh listener.
                    GameMaster.CoinButton.transform.DOLocalMove(new Vector3(x, y, 0), 0.5f, false).OnComplete(
        () =>
        {
            GameMaster.CoinButton.GetComponent<Button>().onClick.RemoveAllListeners();
            GameMaster.CoinButton.GetComponent<Button>().onClick.AddListener(
                () =>
                {
                    Master.GameSocketSend(new REQ_Pickup(GameInfo.tableId, requestType, NOTIFICATION_TYPE.MONEYPICKUP), (res) =>
                    {
                        GameMaster.Service.ProcessRun(res);
                    });
                }
            );

            // The five-second scale tween bounds how long the coin stays available; it then moves
            // back to (0, 650) and is hidden.
            SelreriaChain.rectTransform(GameMaster.CoinButton).DOScale(1, 5).OnComplete(
                () =>
                {
                    SelreriaChain.anchoredPosition(GameMaster.CoinButton, 0f, 650f);
                    GameMaster.CoinButton.SetActive(false);
                }
            );
        }
    );
}
}
            // Failed responses get no UI; the server status and localized message are logged.
            if (resMessage.isSuccess == false)
            {
                MasterAgent.Log("ServerStatus ======> " + resMessage.serverStatus);
                MasterAgent.Log("ServerMessage ======> " + resMessage.localeMessage);
            }
        }
    }
}
