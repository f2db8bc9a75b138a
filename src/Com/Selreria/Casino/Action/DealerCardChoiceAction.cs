/*
 * Reveals the dealer card chosen in a successful response: it picks the left, centre or right
 * button on the dealer panel, sets its sprite to the card image and switches off its first
 * persistent click listener. If the choosing chair is that of the player GetPlayer returns for
 * long.MinValue, every button on the panel is switched off as well; failures are only logged.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Com.Selreria.Casino.Action
{
    public class DealerCardChoiceAction : BaseAction
    {
        #region Public Methods

        public override void Action(Com.Selreria.Casino.MessageSet.BaseMessage message)
        {
            base.Action(message);
            MessageSet.RES_DealerCardChoice resMessage = message as MessageSet.RES_DealerCardChoice;
            // 성공
            if (resMessage.isSuccess)
            {
                Button button = null;
                if (resMessage.cardPosition == "LEFT")
                {
                    button = GameMaster.DealerPanel.FindChild( "LeftCard_Button" ).GetComponent<Button>();
                }
                else if (resMessage.cardPosition == "CENTER")
                {
                    button = GameMaster.DealerPanel.FindChild( "CenterCard_Button" ).GetComponent<Button>();
                }
                else if (resMessage.cardPosition == "RIGHT")
                {
                    button = GameMaster.DealerPanel.FindChild( "RightCard_Button" ).GetComponent<Button>();
                }
                // The sprite comes from the Card/ resource path followed by the card code in the
                // response.
                button.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + resMessage.card);
                // Turning off persistent listener 0 stops further clicks on the revealed card; it
                // affects only listeners set up in the inspector, not ones added from code.
                button.onClick.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.Off);
                // 내 차례의 경우 딴곳 클릭 방지
                if (GameMaster.GetPlayer(long.MinValue).chairNumber == resMessage.chairNumber)
                {
                    // GetComponentsInChildren skips inactive children by default, so hidden
                    // buttons are not switched off here.
                    Button[] buttons = GameMaster.DealerPanel.GetComponentsInChildren<Button>();
                    foreach(Button btn in buttons)
                    {
                        btn.onClick.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.Off);
                    }
                }
            }
            // 실패
            if (resMessage.isSuccess)
                return;
            MasterAgent.Log("ServerStatus ======> " + resMessage.serverStatus);
            MasterAgent.Log("ServerMessage ======> " + resMessage.localeMessage);
        }
        #endregion
    }
}
