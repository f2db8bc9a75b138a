/*
 * Sends JSON requests over a WebSocketSharp client and routes decrypted replies into the master
 * agent's queues. Send stamps each message with a unique request code and stores its callback in
 * SendDictionary. When a reply arrives, WebSocketReciveData decrypts it, finds its code, and
 * removes the callback so it is used at most once. It then wraps the reply in a
 * ServerCallbackMessage and queues it by serverStatus: chat statuses go to ChattingQueue, two
 * statuses go to ApiSockeQueue and the rest go to GameSocketQueue. Connect must run first, since
 * Send does nothing while Client is null.
 */
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using Com.Selreria.Casino.Common;
using Newtonsoft.Json.Linq;

namespace Com.Selreria.Casino.Agent
{
    public class WebSocketAgent : AbstractAgent
    {
        public WebSocketAgent(MasterAgent masterAgent) : base(masterAgent)
        {
            // Created here so both Send and the receive path can lock and use it as soon as the
            // agent exists.
            SendDictionary = new Dictionary<string, Action<string>>();
        }

        private const string RequestCode = "Selreria_";

        private string ServerAddress = string.Empty;

        private string Token = string.Empty;

        public WebSocketSharp.WebSocket Client;

        public event WebSocketOpenEventHandler WebSocketOpenEvent;
        public event WebSocketCloseEventHandler WebSocketCloseEvent;
        public event WebSocketErrorEventHandler WebSocketErrorEvent;

        /// <summary>
        /// Maps a request code to its reply callback; every access is locked because WebSocketSharp
        /// raises OnMessage on its own thread, not the sending one.
        /// </summary>
        public Dictionary<string, Action<string>> SendDictionary;

        public bool IS_ApiSocket = false;

        private Dictionary<string, string> SendDictionaryWait = new Dictionary<string, string>();

        /// <summary>
        /// Static, so one counter is shared by every instance and keeps codes distinct when two
        /// sends fall in the same ten-thousandth of a second.
        /// </summary>
        private static int RequsetCount;

        public delegate void WebSocketOpenEventHandler(object sender, EventArgs e);

        public delegate void WebSocketCloseEventHandler(object sender, WebSocketSharp.CloseEventArgs e);

        public delegate void WebSocketErrorEventHandler(object sender, WebSocketSharp.ErrorEventArgs e);

        public delegate void OpenCallbackHandler();

        /// <summary>
        /// 서버 주소 입력하면 됨.
        /// </summary>
        public void Connect(string serverAddress, string token, bool isApi = true)
        {
            this.ServerAddress = serverAddress;
            this.Token = token;

            // On WebGL the address and token are stored but no client is created, so Client stays
            // null and Send sends nothing there either.
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                return;
            }
            else
            {
                Client = new WebSocketSharp.WebSocket(this.ServerAddress);
                Client._token = token;
                Client.WaitTime = TimeSpan.FromSeconds(2);
                Client.OnOpen += (sender, e) => {
                    this.WebSocketOpenEvent(sender, e);
                };
                Client.OnClose += (sender, e) => {
                    this.WebSocketCloseEvent(sender, e);
                };
                Client.OnError += (sender, e) =>
                {
                    this.WebSocketErrorEvent(sender, e);
                };
                Client.OnMessage += Client_OnMessage;

                // WebSocketSharp's Connect is synchronous, and OnOpen is raised once the handshake
                // completes.
                Client.Connect();
            }
        }

        private void Client_OnMessage(object sender, WebSocketSharp.MessageEventArgs e)
        {
            WebSocketReciveData(e.Data);
        }

        public void WebSocketReciveData(string data)
        {
            // Decryption runs before the try block, so an exception thrown here is not caught by
            // the handler below.
            string decodeDataJson = Helper.AesDecrypt(data);

            Debug.Log("================================== WebSocketAgent OnMessage ==================================");
            Debug.Log("시간 : " + System.DateTime.Now);
            Debug.Log(decodeDataJson);
            Debug.Log("==============================================================================================");

            try
            {
                MasterAgent.ServerCallbackMessage callbackMessage = null;
                BaseMessage baseMessage = JsonConvert.DeserializeObject<BaseMessage>(decodeDataJson);
                string requestCode = baseMessage.requestCode;

                Action<string> callback = null;
                bool found = false;
                // A reply with an empty or missing request code skips the lookup and is treated as
                // having no callback.
                if (!string.IsNullOrEmpty(requestCode))
                {
                    lock (this.SendDictionary)
                    {
                        found = this.SendDictionary.TryGetValue(requestCode, out callback);
                        if (found)
                        {
                            // Removing the entry under the same lock means a second reply with the
                            // same code finds nothing and is routed without a callback.
                            this.SendDictionary.Remove(requestCode);
                        }
                    }
                }

                if (found)
                {
                    callbackMessage = new MasterAgent.ServerCallbackMessage(callback, decodeDataJson);
                }
                else
                {
                    // Without a callback, chat statuses are queued here and the method returns;
                    // all other statuses fall through to the routing below.
                    callbackMessage = new MasterAgent.ServerCallbackMessage(null, decodeDataJson);

                    switch (baseMessage.serverStatus)
                    {
                        case "TCHS0":
                        case "TCHS1":
                        case "TCHS8":
                        case "TCHS9":
                        case "PCHS0":
                        case "PCHS1":
                        case "PCHS8":
                        case "PCHS9":
                            {
                                Master.ChattingQueue.Enqueue(callbackMessage);
                                return;
                            }
                    }
                }

                // For example, a reply with status "ANTS1" and a known code is queued to
                // ApiSockeQueue with its callback, while an unlisted status goes to
                // GameSocketQueue.
                switch (baseMessage.serverStatus)
                {
                    case "TCHS0":
                    case "TCHS1":
                    case "TCHS8":
                    case "TCHS9":
                    case "PCHS0":
                    case "PCHS1":
                    case "PCHS8":
                    case "PCHS9":
                        {
                            Master.ChattingQueue.Enqueue(callbackMessage);
                            break;
                        }
                    case "ANTS0":
                    case "ANTS1":
                        {
                            Master.ApiSockeQueue.Enqueue(callbackMessage);
                            break;
                        }
                    default:
                        {
                            Master.GameSocketQueue.Enqueue(callbackMessage);
                            break;
                        }
                }
            }
            catch (System.Exception e)
            {
                // A failure is only logged and the reply is dropped. If it happens before the
                // lookup, the stored callback stays in SendDictionary.
                Debug.LogException(e);
            }
        }

        public void Send(BaseMessage msg, Action<string> act, bool isApi = true)
        {
            string requestCode = string.Empty;
            // The request code is the device identifier, then a local time stamp in the form
            // yyyyMMddHHmmss.ffff, then the current counter value.
            string sTime = System.DateTime.Now.ToString("yyyyMMddHHmmss.ffff");

            requestCode = SystemInfo.deviceUniqueIdentifier + sTime + RequsetCount;

            msg.requestCode = requestCode;
            string sendMessage = Helper.ConvertToJson(msg);

            // On WebGL the code is still written into msg, but nothing is registered or sent, so
            // act is never called.
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                return;
            }

            if (Client != null)
            {
                // The counter advances only when a send happens, after the code was already built
                // from its old value.
                RequsetCount++;
                lock (this.SendDictionary)
                {
                    // The indexer replaces an existing entry with the same code instead of
                    // throwing.
                    this.SendDictionary[requestCode] = act;
                }
                // The callback is stored before sending so that a fast reply on the socket thread
                // still finds it.
                Client.Send(sendMessage);
                if(isApi == false && GameAgent.Instance.GetPlayer(long.MinValue) != null && GameAgent.Instance.GetPlayer(long.MinValue).IS_Sit == true)
                {
                }
            }
        }

        public void WebsocketClose()
        {
            Client.Close();
        }

        public static void FBSocketClose(bool isApi)
        {
        }

        /// <summary>
        /// After one second, if the local player is seated, the code is still in SendDictionaryWait
        /// and the master's game-socket flag is set, this resends the stored text and schedules
        /// itself again through the master agent's coroutine runner.
        /// </summary>
        private IEnumerator ServerWaitCheck(string requestCode)
        {
            yield return new WaitForSeconds(1);

            if (GameAgent.Instance.GetPlayer(long.MinValue).IS_Sit == true && this.SendDictionaryWait.ContainsKey(requestCode) && Master.IS_GameSocket == true)
            {
                Client.Send(SendDictionaryWait[requestCode]);

                Master.StartCoroutine(ServerWaitCheck(requestCode));
            }
        }
    }
}
