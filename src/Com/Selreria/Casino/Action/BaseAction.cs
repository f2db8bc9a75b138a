/*
 * Base class for handlers of server responses; subclasses override Action to apply one message
 * type to the game state through the cached agents.
 */
using Com.Selreria.Casino.MessageSet;
using System;

namespace Com.Selreria.Casino.Action
{
    public abstract class BaseAction
    {
        #region Protected Fields

        protected MasterAgent Master;
        protected GameAgent GameMaster;
        protected PGameAgent PGameMaster;

        #endregion


        #region Private Fields
        System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
        #endregion

        #region Public Constructors

        /// <summary>
        /// The three singleton instances are read once here, so an action holds whatever each
        /// Instance returned when it was constructed.
        /// </summary>
        public BaseAction()
        {
            this.Master = MasterAgent.Instance;
            this.GameMaster = GameAgent.Instance;
            this.PGameMaster = PGameAgent.Instance;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Empty default; the overrides call it first and then cast the message to their own
        /// response type with as.
        /// </summary>
        public virtual void Action(BaseMessage message)
        {
        }
        #endregion
    }
}
