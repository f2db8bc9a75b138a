/*
 * Keeps one persistent instance across scenes and moves server traffic onto the main thread.
 * Socket event handlers only enqueue work, and Update drains the game, API and chat queues and
 * then the socket event queue each frame. Each message goes either to its request's reply callback
 * or to a push callback registered by the current scene. HTTP requests run as coroutines that
 * deserialize the reply into the requested message type. Each socket's handlers ignore events once
 * a newer socket has replaced it. Pushes on a new game socket are held until the scene's push
 * callback changes, which lets JoinGameRoom open the socket and then load the game scene without
 * losing them.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;
using Com.Selreria.Casino.Agent;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;

/// <summary>
/// 앱 전체에서 하나만 살아있는 에이전트. HTTP, 두 웹소켓(게임/API), 오디오, 설정, 로그, 페이스북, 광고를 묶는다.
/// 웹소켓 이벤트는 소켓 스레드에서 들어오므로 큐에 넣고 Update(메인 스레드)에서 처리한다.
/// </summary>
public class MasterAgent : MonoBehaviour
{
    /// <summary>
    /// Pairs received JSON text with the callback it goes to. A null callback marks a server push
    /// rather than a reply, and Dispatch then sends it to the push callback it was given.
    /// </summary>
    public class ServerCallbackMessage
    {
        public Action<string> callback;
        public string json;

        public ServerCallbackMessage(Action<string> callback, string json = null)
        {
            this.callback = callback;
            this.json = json;
        }
    }

    private const string NoticeUrl = "https://cafe.casino-server.example/";

    public static MasterAgent Instance;

    public AudioAgent audioAgent;
    public SettingAgent Setting;
    public FacebookAgent Facebook;
    private LoggingAgent logging;
    private WebSocketAgent gameSocket;
    private WebSocketAgent apiSocket;
    private Action gameSocketOpen;
    /// <summary>
    /// Holds the ServerPushCallback that was registered when the current game socket was created.
    /// While that callback is still registered, Update holds this socket's push messages in
    /// GameSocketQueue.
    /// </summary>
    private ServerCallbackMessage pushOfOpener;

    public ConcurrentQueue<ServerCallbackMessage> GameSocketQueue = new ConcurrentQueue<ServerCallbackMessage>();
    public ConcurrentQueue<ServerCallbackMessage> ApiSockeQueue = new ConcurrentQueue<ServerCallbackMessage>();
    public ConcurrentQueue<ServerCallbackMessage> ChattingQueue = new ConcurrentQueue<ServerCallbackMessage>();
    /// <summary>
    /// The open, close and error handlers of both sockets queue their work here, so it runs in
    /// Update and not on the socket's thread.
    /// </summary>
    private ConcurrentQueue<Action> socketEvents = new ConcurrentQueue<Action>();

    public ServerCallbackMessage ServerPushCallback;
    public ServerCallbackMessage ChattingMessageCallBack;
    public Action<string> GameSocketTimeOutClose;
    public bool IS_GameSocket;
    public bool IS_ApiSocket;

    public GameObject LoadingPanel;
    public GameObject NetworkPanel;
    public GameObject SearchingPanel;
    public GameObject ConfirmPanel;
    public GameObject LobbyObjet;
    public GameObject LoginObjet;

    public InterstitialAd GoogleAdMob;
    public BannerView GoogleBannerView;

    public bool isRoom, isRoomOut, isNewLogin, Is_Leave, IsFacebookSharing, IsPopupClosing, Is_AdMob;
    public bool isChristmas, isDecember, isNewYear, isFirstYear;

    void Awake()
    {
        // A second copy destroys itself and returns before building any agents, so Instance and
        // its agents remain those of the first copy.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        // DontDestroyOnLoad keeps this object, its queues and its running coroutines alive across
        // scene loads, including the one LoadGame starts.
        DontDestroyOnLoad(gameObject);

        audioAgent = new AudioAgent(this);
        Setting = new SettingAgent(this);
        logging = new LoggingAgent(this);
        Facebook = new FacebookAgent(this);
        UserInfo.DeviceId = SystemInfo.deviceUniqueIdentifier;
        SetGoogleInterstitialAd();
    }

    void Update()
    {
        // Example of the hold: after GameSoecketCreate with callback A registered, pushOfOpener is
        // A. Replies with a non-null callback at the head still dispatch, but the first push stops
        // the loop and stays queued along with everything behind it. Once ServerPushCallback
        // changes to B, pushOfOpener clears and the whole queue drains to B in order.
        ServerCallbackMessage m;
        // 새 게임소켓의 푸시는 그 소켓을 연 씬의 콜백이 바뀔 때(다음 씬이 등록할 때)까지 큐에서 기다린다.
        if (ServerPushCallback != pushOfOpener) pushOfOpener = null;
        while ((pushOfOpener == null || GameSocketQueue.TryPeek(out m) && m.callback != null) && GameSocketQueue.TryDequeue(out m)) Dispatch(m, ServerPushCallback);
        while (ApiSockeQueue.TryDequeue(out m)) Dispatch(m, ServerPushCallback);
        while (ChattingQueue.TryDequeue(out m)) Dispatch(m, ChattingMessageCallBack);
        // Queued socket open, close and error work runs only after this frame's messages have been
        // dispatched.
        Action act;
        while (socketEvents.TryDequeue(out act)) act();
    }

    // 요청에 대한 응답은 보낸 쪽 콜백으로, 서버 푸시는 씬이 등록한 콜백으로 보낸다.
    private void Dispatch(ServerCallbackMessage m, ServerCallbackMessage push)
    {
        // A message with neither a reply callback nor a registered push callback is dropped.
        if (m.callback != null) m.callback(m.json);
        else if (push != null && push.callback != null) push.callback(m.json);
    }

    /// <summary>
    /// Without an instance, each overload falls back to Debug.Log and drops its extra flag or type
    /// argument.
    /// </summary>
    public static void Log(string message) { if (Instance != null) Instance.logging.Log(message); else Debug.Log(message); }
    public static void Log(string message, bool isWrite) { if (Instance != null) Instance.logging.Log(message, isWrite); else Debug.Log(message); }
    public static void Log(Type type, string message) { if (Instance != null) Instance.logging.Log(type, message); else Debug.Log(message); }
    public static void Log(LogType type, string message) { if (Instance != null) Instance.logging.Log(type, message); else Debug.Log(message); }

    public void OpenLoading()
    {
        if (LoadingPanel != null) LoadingPanel.SetActive(true);
    }

    public void CloseLoading()
    {
        if (LoadingPanel != null) LoadingPanel.SetActive(false);
    }

    //==================== HTTP ====================

    public void HttpSend<T>(string url, bool isLoading, BaseMessage request, Action<T> callback) where T : BaseMessage
    {
        // HttpSend returns at once. The callback runs later in this coroutine, on the main thread,
        // after the response arrives.
        StartCoroutine(HttpSendRoutine(url, isLoading, request, callback));
    }

    private IEnumerator HttpSendRoutine<T>(string url, bool isLoading, BaseMessage request, Action<T> callback) where T : BaseMessage
    {
        if (isLoading) OpenLoading();

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        // A missing access token is sent as an empty header value instead of null.
        headers.Add("accessToken", UserInfo.accessToken ?? string.Empty);
        WWW www = new WWW(Global.BASE_URL + url, Encoding.UTF8.GetBytes(Helper.ConvertToJson(request)), headers);
        yield return www;

        // The loading panel closes before the callback runs, so a callback that starts another
        // request with loading shows the panel again.
        if (isLoading) CloseLoading();

        // 통신 오류도 콜백까지 가야 호출한 쪽이 code 로 처리한다.
        string json = string.IsNullOrEmpty(www.error) ? www.text : "{\"code\":\"NETWORK_ERROR\"}";
        // Deserialization targets T, so with the substitute error text the callback gets a T whose
        // code is NETWORK_ERROR and whose other fields keep their defaults.
        callback(JsonConvert.DeserializeObject<T>(json));
    }

    public void HttpFormSend(string url, string securedUserId, string token, Action<string> callback)
    {
        StartCoroutine(HttpFormSendRoutine(url, securedUserId, token, callback));
    }

    /// <summary>
    /// Posts the two values as a form and passes the raw response text to the callback without
    /// parsing it.
    /// </summary>
    private IEnumerator HttpFormSendRoutine(string url, string securedUserId, string token, Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("securedUserId", securedUserId);
        form.AddField("token", token);
        WWW www = new WWW(Global.BASE_URL + url, form);
        yield return www;
        callback(www.text);
    }

    public void DeviceIdCheck()
    {
        REQ_Device req = new REQ_Device();
        req.deviceId = UserInfo.DeviceId;
        req.deviceName = SystemInfo.deviceName;
        req.clientPlatform = Global.GetCurrentClientPlatForm;

        // Sent without the loading panel; the reply is only logged.
        HttpSend<RES_Device>("device", false, req, res =>
        {
            Log("DeviceIdCheck : " + res.code + " " + res.status);
        });
    }

    //==================== Game socket ====================

    public void GameSoecketCreate()
    {
        // Messages left from the previous socket go to the current push callback at once. This
        // keeps the hold set on the next line to messages that arrive after this point.
        ServerCallbackMessage old;
        while (GameSocketQueue.TryDequeue(out old)) Dispatch(old, ServerPushCallback);   // 이전 소켓의 메시지는 지금 씬으로
        // If no push callback is registered, this stores null and Update holds nothing.
        pushOfOpener = ServerPushCallback;
        WebSocketAgent socket = new WebSocketAgent(this);
        // Each handler captures this socket and compares it with gameSocket, so events from a
        // socket that has since been replaced are ignored.
        socket.WebSocketOpenEvent += (sender, e) => socketEvents.Enqueue(() =>
        {
            if (socket != gameSocket) return;
            IS_GameSocket = true;
            if (gameSocketOpen != null) gameSocketOpen();
        });
        // 비정상 종료(1006)는 끊김(9999)으로 알린다. 다른 소켓으로 바뀐 뒤의 이벤트는 무시.
        socket.WebSocketCloseEvent += (sender, e) => socketEvents.Enqueue(() =>
        {
            // Because this checks IS_GameSocket, a socket that closes before it opened shows no
            // network panel. A second close also calls GameSocketTimeOutClose no more than once.
            if (socket != gameSocket || !IS_GameSocket) return;
            IS_GameSocket = false;
            Log("GameSocket closed : " + e.Code);
            if (NetworkPanel != null) NetworkPanel.SetActive(true);
            if (GameSocketTimeOutClose != null) GameSocketTimeOutClose(e.Code == 1006 ? "9999" : e.Code.ToString());
        });
        socket.WebSocketErrorEvent += (sender, e) => socketEvents.Enqueue(() => Log("GameSocket error : " + e.Message));
        gameSocket = socket;
    }

    /// <summary>
    /// Reuses the tracked socket if there is one. onOpen replaces any earlier connect's callback,
    /// so only the latest one runs when the socket opens.
    /// </summary>
    public void GameSocketConnect(string url, string token, Action onOpen)
    {
        if (gameSocket == null) GameSoecketCreate();
        gameSocketOpen = onOpen;
        gameSocket.Connect(url, token, false);
    }

    public void GameSocketSend(BaseMessage request, Action<string> callback)
    {
        // With no game socket, both the request and its callback are skipped.
        if (gameSocket != null) gameSocket.Send(request, callback);
    }

    public void GameSocketClose()
    {
        if (gameSocket != null && gameSocket.Client != null) gameSocket.WebsocketClose();
    }

    public void GameSocketSendDictionaryClear()
    {
        // The dictionary is cleared while a lock on it is held, so other code that locks the same
        // dictionary cannot touch it mid-clear.
        if (gameSocket != null) lock (gameSocket.SendDictionary) gameSocket.SendDictionary.Clear();
    }

    public void JoinGameRoom(string gameServerUrl, string tableId, GAME_TYPE type)
    {
        GameInfo.Clear();
        UserInfo.gameServerUrl = gameServerUrl;
        GameInfo.tableId = tableId;
        PGameInfo.tableId = tableId;

        // Outside the PUBLISH target the user id is sent as the socket token; on PUBLISH the
        // account's access token is sent instead.
        string accessToken = UserInfo.userId.ToString();
        if (Global.TargetServer == Global.TargetServerType.PUBLISH)
        {
            accessToken = UserInfo.accessToken;
        }

        // A fresh socket is created on every join, so events from any earlier game socket stop
        // counting as soon as this call returns.
        GameSoecketCreate();
        GameSocketConnect(UserInfo.gameServerUrl, accessToken, () =>
        {
            Log("게임소켓 연결 성공");
            audioAgent.stopAudio();
            // Only TONGITS and PONTOON load a scene; any other type opens the socket without
            // changing scene.
            if (type == GAME_TYPE.TONGITS)
            {
                StartCoroutine(LoadGame("Room"));
            }
            else if (type == GAME_TYPE.PONTOON)
            {
                StartCoroutine(LoadGame("Pontoon"));
            }
        });

        // Popup state is cleared right away, before the socket has opened.
        PopupController.IsPopup = false;
        PopupController.PopupList.Clear();
    }

    /// <summary>
    /// This runs on the persistent object, so the coroutine keeps going after the old scene unloads
    /// and can close the loading panel it opened.
    /// </summary>
    private IEnumerator LoadGame(string sceneName)
    {
        OpenLoading();
        yield return new WaitForSeconds(1f);

        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
        while (!async.isDone)
        {
            yield return null;
        }
        CloseLoading();
    }

    //==================== API socket ====================

    public void ApiSocketConnect(string url, string token, Action onOpen)
    {
        // Closing first leaves at most one API socket tracked. The old socket's queued events then
        // no longer match apiSocket and are ignored.
        ApiSocketClose();

        WebSocketAgent socket = new WebSocketAgent(this);
        socket.WebSocketOpenEvent += (sender, e) => socketEvents.Enqueue(() =>
        {
            if (socket != apiSocket) return;
            // IS_ApiSocket turns true as soon as the socket opens, before the sign-in reply;
            // onOpen waits for that reply.
            IS_ApiSocket = true;
            // 소켓 인증(TATC0) 응답이 오면 연결 완료로 본다.
            socket.Send(new REQ_WebsocketSignin(), json => { if (onOpen != null) onOpen(); });
        });
        // Only the tracked socket clears the flag, so a late close from a replaced socket cannot
        // mark the new one as down.
        socket.WebSocketCloseEvent += (sender, e) => socketEvents.Enqueue(() => { if (socket == apiSocket) IS_ApiSocket = false; });
        socket.WebSocketErrorEvent += (sender, e) => socketEvents.Enqueue(() => Log("ApiSocket error : " + e.Message));
        apiSocket = socket;
        socket.Connect(url, token, true);
    }

    public void ApiSocketClose(bool isApi = true)
    {
        WebSocketAgent.FBSocketClose(isApi);
        if (apiSocket != null && apiSocket.Client != null) apiSocket.WebsocketClose();
        // Clearing apiSocket here turns the closed socket's own later close event into a no-op.
        apiSocket = null;
        IS_ApiSocket = false;
    }

    //==================== Ads, notice, images ====================

    public void SetGoogleInterstitialAd()
    {
        // Any platform other than iPhone, the editor included, uses the Android unit id.
        string adId = Application.platform == RuntimePlatform.IPhonePlayer
            ? GoogleMobileAdSettings.Instance.IOS_InterstitialUnitId
            : GoogleMobileAdSettings.Instance.Android_InterstitialUnitId;
        GoogleAdMob = new InterstitialAd(adId);
        // The ad starts loading as soon as it is created, which happens from Awake.
        GoogleAdMob.LoadAd(new AdRequest.Builder().Build());
    }

    public void NaverPlugOpen(bool isNotice)
    {
        // With isNotice false, the base address is opened as it stands.
        Application.OpenURL(NoticeUrl + (isNotice ? "notice" : string.Empty));
    }

    public void ImageLoadQueueClear()
    {
        Helper.ImageLoadQueueClear();
    }
}
