/*
 * Applies the server's reply to picking up a coin or mango bonus. A successful coin pickup moves
 * the coin button onto the winner's user panel, plays the win effect, then fades it out. A mango
 * pickup plays the effect and fades in place. In both cases, once the fade ends, the button is
 * parked on the canvas at y 650, its alpha is set back to 1, and it is deactivated. A failure only
 * logs the server status and message.
 */
using Com.Selreria.Casino.Common;

using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


namespace Com.Selreria.Casino.Action
{
    public class PickupAction : BaseAction
    {
        public PickupAction()
        {

        }

        public override void Action(BaseMessage message)
        {
            base.Action(message);
            RES_Pickup res = message as RES_Pickup;

            if (res.isSuccess)
            {
                if (res.notificationType == NOTIFICATION_TYPE.MONEYPICKUP)
                {
                    Player player = GameMaster.GetPlayer(res.userId);
                    
                    // Stopping running tweens on the coin first keeps an earlier tween from
                    // fighting the move to the winner's panel.
                    GameMaster.CoinButton.GetComponent<RectTransform>().DOKill();
                    SelreriaChain.SetParent(GameMaster.CoinButton, player.UserPanel);

                    // (0, 0) is relative to the winner's user panel, after the reparent above.
                    GameMaster.CoinButton.GetComponent<RectTransform>().DOAnchorPos(new Vector2(00, 00), 0.3f).OnComplete(() =>
                    {
                        Master.StartCoroutine(GameMaster.SetEffect("WIN", GameMaster.CoinButton, new Vector2(00.0f, 00.0f), 2f));

                        GameMaster.CoinButton.GetComponent<Image>().DOFade(0, 0.3f).OnComplete(() =>
                        {
                            SelreriaChain.SetParent(GameMaster.CoinButton, GameMaster.canvas);
                            SelreriaChain.anchoredPosition(GameMaster.CoinButton, new Vector2(0.0f, 650.0f));
                            // Restoring alpha to 1 before deactivating means the coin shows fully
                            // opaque the next time it is enabled.
                            GameMaster.CoinButton.GetComponent<Image>().DOFade(1, 0.001f);
                            GameMaster.CoinButton.SetActive(false);
                        });
                    });
                    
                }
                else if (res.notificationType == NOTIFICATION_TYPE.MANGOPICKUP)
                {
                    // Kills earlier tweens on the mango button; unlike the coin, it is not moved
                    // to a user panel before the effect.
                    GameMaster.MangoButton.GetComponent<RectTransform>().DOKill();

                    Master.StartCoroutine(GameMaster.SetEffect("WIN", GameMaster.MangoButton, new Vector2(00.0f, 00.0f), 2f));
                    GameMaster.MangoButton.GetComponent<Image>().DOFade(0, 0.3f).OnComplete(() =>
                    {
                        SelreriaChain.SetParent(GameMaster.MangoButton, GameMaster.canvas);
                        SelreriaChain.anchoredPosition(GameMaster.MangoButton, new Vector2(0.0f, 650.0f));
                        GameMaster.MangoButton.GetComponent<Image>().DOFade(1, 0.001f);
                        GameMaster.MangoButton.SetActive(false);
                    });
                }
            }

            if (res.isSuccess == false)
            {
                // A failed pickup changes no objects, only logs the server's status and message.
                MasterAgent.Log("ServerStatus ======> " + res.serverStatus);
                MasterAgent.Log("ServerMessage ======> " + res.localeMessage);
            }
        }
    }
}
