/*
 * Receives a chat response and casts it to its chat message type; nothing more is done with it
 * here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Support;

namespace Com.Selreria.Casino.Action
{
    public class ChattingAction : BaseAction
    {
        #region Public Methods

        public override void Action(Com.Selreria.Casino.MessageSet.BaseMessage message)
        {

            base.Action(message);
            MessageSet.RES_Chat resMessage = message as MessageSet.RES_Chat;
        }
        #endregion
    }
}
