/*
 * Runs the guest sign-in: it posts the request, copies user and event flags from the reply into
 * UserInfo and MasterAgent, then branches on the reply code. A first-time OK exchanges the secured
 * id and token for an access token, stores it in PlayerPrefs and opens the API websocket. SIGNED
 * reuses the token stored earlier, while update, invalid-token, stage-server and unknown codes
 * clear it. Every handled code ends by passing the reply to the caller's callback; an unknown code
 * shows an error and returns without it.
 */
using System.Collections;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Common;
using System;
using Com.Selreria.Casino.Agent;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.Exception;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine;
using Com.Selreria.Casino;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// 로그인의 중심. 
/// </summary>
public class SignUpManager : MonoBehaviour
{
    MasterAgent Master;

    private static SignUpManager instance = null;
    /// <summary>
    /// Resolved lazily: a scene search first, then a new GameObject carrying the component if none
    /// exists, so a component is always returned.
    /// </summary>
    public static SignUpManager Instance
    {
        get
        {  
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(SignUpManager)) as SignUpManager;
            }
            if (instance == null)
            {
                GameObject singletonGO = new GameObject("SignUpManager");
                instance = singletonGO.AddComponent(typeof(SignUpManager)) as SignUpManager;
            }
            return instance;
        }
    }

    void Awake()
    {
        Master = MasterAgent.Instance;
    }

    DateTime loginStartTime;

    public void SignUp(REQ_SocialSign req, Action<RES_SocialSign> act)
    {
        // Read before the request so the SIGNED branch can reconnect with the token saved by an
        // earlier OK sign-in; empty when none was stored.
        var accessToken = PlayerPrefs.GetString("NewAccessToken", string.Empty);
        var responseCode = string.Empty;     

        Master.HttpSend<RES_SocialSign>("guestsignin", false, req, (RES_SocialSign res) =>
        {
            responseCode = res.code;
            // These fields are copied before the code is examined, so they are overwritten even
            // when the reply carries an error code.
            UserInfo.userId = res.userId;
            UserInfo.gameServerUrl = res.gameServerUrl;
            UserInfo.tableId = res.tableId;
            UserInfo.isLoginVipPoint = res.isLoginVipPoint;
            UserInfo.isUpdateUserGrade = res.isUpdateUserGrade;          
            UserInfo.isNewPlayer = res.isNewPlayer;
            UserInfo.isInsider = res.isInsider;
            UserInfo.ClientVersion = res.clientVersion;
            UserInfo.isSound = res.isSound;
            UserInfo.isSoundEffect = res.isSoundEffect;
            UserInfo.isFriendNotification = res.isFriendNotification;
            Master.isFirstYear = res.isFirstYear;
            Master.isChristmas = res.isChristmas;
            Master.isDecember = res.isDecember;
            Master.isNewYear = res.isNewYear;
            UserInfo.isAdmop = res.isAdmop;

            Debug.Log("res.code :::: "+ res.code);

            if (res.code == "OK") // 최초 인증.
            {

                // act(res) at the end is called once this request is issued, not from its
                // callback, so the token below may not be set when act runs.
                Master.HttpFormSend("authenticate", res.securedUserId, res.token, (string token) =>
                {
                    UserInfo.accessToken = token;
                    UserInfo.apiWebsocketUrl = res.websocketUrl;

                    Debug.Log("============================================================================");
                    Debug.Log("============================================================================");

                    
                    // Persisting the token is what lets a later SIGNED reply reconnect without
                    // authenticating again.
                    PlayerPrefs.SetString("NewAccessToken", token);
                    var requestTime = (int)(DateTime.Now - loginStartTime).TotalMilliseconds;

                    var url = res.websocketUrl;

                    MasterAgent.Log("=============================> 서버 인증 완료 >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");                    
                    MasterAgent.Log("=============================> websocketUrl : " + url);
                    
                    ApiWebSocketConnect(url, token);
                   
                });
            }
            else if (res.code == "SIGNED") // 서버에 인증정보가 남은 경우. 
            {
                UserInfo.accessToken = accessToken;
                UserInfo.apiWebsocketUrl = res.websocketUrl;

                ApiWebSocketConnect(res.websocketUrl, accessToken);

            }
            else if (res.code == "SOCIAL_FAILED")
            {
                MasterAgent.Log("=================> 인증 실패 ===============> res.code == SOCIAL_FAILED ");
                PlayerPrefs.SetString("NewAccessToken", string.Empty);
            }
            else if (res.code == "ASSET_UPDATE" || res.code == "CLIENT_VERSION_ERROR")
            {
                PlayerPrefs.SetString("NewAccessToken", string.Empty);

                // Confirming the popup opens the store page, then ApplicationQuit exits half a
                // second later.
                Helper.ShowModalPopup(I2.Loc.ScriptLocalization.Get("modal.updateNow"), I2.Loc.ScriptLocalization.Get("modal.updateRequired"), MODAL_TYPE.OK_ONLY, (bool bol) =>
                 {
                     string url = Global.ApplicationMarketURL;
                     Application.OpenURL(url);                     
                     StartCoroutine(ApplicationQuit());                     
                 });
            }           
            else if (res.code == "INVALID_TOKEN")
            {
                // Unlike the other branches that clear the stored token, this one also resets the
                // cached user info.
                UserInfo.ClearInfo();
                PlayerPrefs.SetString("NewAccessToken", string.Empty);
            }
            else if (res.code == "EXPIRED_TOKEN")
            {
                // Only logged: the stored token is kept and act still receives the reply.
                MasterAgent.Log("=================> 토큰 만료 => 토큰 리플래쉬 ===============>");                
            }
            else if (res.code == "APP_UPDATE")
            {
                
            }
            else if (res.code == "GOTO_STAGE_SERVER")
            {
                // Later requests go to the stage server, and the stored token is dropped.
                Global.TargetServer = Global.TargetServerType.STAGE;
                PlayerPrefs.SetString("NewAccessToken", string.Empty);
            }
            else if (res.code == "MAINTENANCE")
            {
                // The remaining maintenance time is formatted into the localized message, and the
                // app quits only when the popup reports true.
                Helper.ShowModalPopup(string.Format(I2.Loc.ScriptLocalization.Get("modal.maintenance"), res.maintanenceRemainTime), I2.Loc.ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, (bool value) => 
                {
                    if (value) Application.Quit();
                });

            }
            else if (res.code == "SOCIAL_ALREADY")
            {
                
            }
            else if (res.code == "LOGIN_FAILED")
            {
                
            }
            else
            {
                // Unknown codes clear the token, show the code through SelreriaException under the
                // scene object named Canvas, and return so act is not called.
                PlayerPrefs.SetString("NewAccessToken", string.Empty);

                MasterAgent.Log("RES_SocialSign_____________________error ");

                SelreriaException.ShowMessage(res.code, GameObject.Find("Canvas").transform);

                return;
            }

            act(res);
        });
    }


    /// <summary>
    /// Both callers pass the same token they stored in UserInfo.accessToken, and the callback only
    /// logs.
    /// </summary>
    void ApiWebSocketConnect(string webSocketUrl, string accessToken)
    {
        MasterAgent.Log("===============> API 커넥 요청 <==================");

        Master.ApiSocketConnect(webSocketUrl, accessToken, () => {

            MasterAgent.Log("===============> API 커넥 성공 <==================");

        });
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the half-second delay stretches if Time.timeScale is
    /// lowered.
    /// </summary>
    IEnumerator ApplicationQuit()
    {
      
        yield return new WaitForSeconds(0.5f);

        Application.Quit();
    }

}
