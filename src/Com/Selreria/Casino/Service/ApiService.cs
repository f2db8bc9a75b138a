/*
 * Base message handler: Awake caches the scene's "Canvas" object, validation checks a status code,
 * and subclasses override Process to handle raw JSON.
 */
using Com.Selreria.Casino.MessageSet;
using Newtonsoft.Json;
using System.Collections;
using UnityEngine;

namespace Com.Selreria.Casino.Service
{
    public class ApiService : MonoBehaviour
    {
        protected GameObject Canvas;
        Hashtable ht;

        private void Awake()
        {
            Canvas = GameObject.Find("Canvas").gameObject;
        }

        /// <summary>
        /// Searches the hashtable's values, not its keys, with a linear scan, so each accepted
        /// status must be stored as a value.
        /// </summary>
        protected bool validation(Hashtable hashtable, string serverStatus)
        {
            if (hashtable.ContainsValue(serverStatus))
            {
                return true;
            }else
            {
                return false;
            }
        }

        public virtual void Process(string json)
        {
        
        }
    }
}
