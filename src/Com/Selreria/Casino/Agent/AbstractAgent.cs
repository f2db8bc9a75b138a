/*
 * Base for agents: the MasterAgent is set once in the constructor and exposed to subclasses as a
 * read-only Master.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using UnityEngine;
using DG.Tweening;
using Com.Selreria.Casino.Support;
using I2.Loc;

namespace Com.Selreria.Casino.Agent
{
    public abstract class AbstractAgent
    {
        protected AbstractAgent(MasterAgent masterAgent)
        {
            Master = masterAgent;
        }

        protected MasterAgent Master { get; private set; }
    }
}
