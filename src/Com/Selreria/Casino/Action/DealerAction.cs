/*
 * Shows the dealer panel whenever a dealer message arrives, whatever the message holds and whether
 * or not it succeeded.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.Common;
using I2.Loc;
using System;

namespace Com.Selreria.Casino.Action
{
    public class DealerAction : BaseAction
    {
        #region Public Methods

        public override void Action(Com.Selreria.Casino.MessageSet.BaseMessage message)
        {
            base.Action(message);
            GameMaster.DealerPanel.SetActive(true);
        }
        #endregion
    }
}
