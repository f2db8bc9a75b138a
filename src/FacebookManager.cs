/*
 * Drives the lobby's Facebook button. When the user is not yet linked, it signs in through
 * MasterAgent's Facebook wrapper, sends the resulting user id and token to the server's
 * social/connect endpoint, and acts on the reply code. When the user is linked, it opens a friend
 * invite instead. A successful link relabels the icon, credits any bonus chips, re-initialises the
 * lobby through NewLobbyManager, and looks in deferred app link data for a referrer id to claim an
 * invite reward. MasterAgent.IsFacebookSharing is raised for the connect flow and lowered when
 * login fails or the connect reply is handled.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using Facebook.Unity;
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FacebookManager : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake, so every handler here assumes Awake has already run.
    /// </summary>
    private MasterAgent Master;
    
    public GameObject FacebookIcon;
    public GameObject FacebookGetChip;
    public GameObject LobbyManager;

    // Use this for initialization
    void Awake()
    {
        Master = MasterAgent.Instance;
    }

    public void Facebook_Click()
    {
        if (UserInfo.isFacebookConnect == true)//초대하기
        {
            PressFacebookInvite();
        }
        else { FacebookConnect(); }
    }

    private void FacebookConnect()
    {
        // Raised before authentication starts, so the flag covers the whole login and server round
        // trip.
        Master.IsFacebookSharing = true;

        Master.Facebook.Authentication(delegate(ILoginResult result)
            {
                // Success is judged by FB.IsLoggedIn rather than by the result. The error is
                // logged only when present, but the failure popup is shown either way.
                if (!FB.IsLoggedIn)
                {
                    if (result.Error != null)
                    {
                        MasterAgent.Log("Error occured." + result.Error);                        
                    }
                    Helper.ShowModalPopup(ScriptLocalization.Get("facebook.signFailed"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
                    MasterAgent.Instance.IsFacebookSharing = false;
                    return;
                }

                // App activation is reported only after a confirmed login.
                FB.ActivateApp();

                // The server request carries the current access token's user id and token string,
                // so it must be built after login has produced that token.
                REQ_SocialConnect socket = new REQ_SocialConnect();
                socket.socialId = AccessToken.CurrentAccessToken.UserId;
                socket.socialToken = AccessToken.CurrentAccessToken.TokenString;
                socket.socialPlatform = SOCIAL_PLATFORM.FACEBOOK;

                Master.HttpSend<RES_SocialConnect>("social/connect", true, socket,
                    delegate(RES_SocialConnect res)
                    {
                        // On failure the local Facebook session is logged out and the label reset,
                        // so the next click starts the connect flow again rather than inviting.
                        if (res.code == "SOCIAL_FAILED")
                        {
                            Master.Facebook.Logout();
                            FacebookIcon.FindChild("Text").GetComponent<Text>().text = "CONNECT";
                            Helper.ShowModalPopup(ScriptLocalization.Get("facebook.signFailed"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
                        }
                        else if (res.code == "ALREADY_CONNECTED")
                        {
                            Master.Facebook.Logout();
                            FacebookIcon.FindChild("Text").GetComponent<Text>().text = "CONNECT";
                            FacebookIcon.FindChild("Text").GetComponent<Text>().text = "CONNECT";
                            Helper.ShowModalPopup( ScriptLocalization.Get("facebook.alreadConnect"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
                            
                        }
                        else if (res.code == "USERCHANGE")
                        {
                            FacebookIcon.FindChild("Text").GetComponent<Text>().text = "CONNECT";
                            // The Facebook account is another player's: as MissionItem does, the
                            // stored token and socket URL are cleared, the api socket closed and
                            // the Login scene opened, where Facebook sign-in signs in as that
                            // player.
                            PlayerPrefs.SetString("NewAccessToken", string.Empty);
                            UserInfo.apiWebsocketUrl = string.Empty;
                            Master.ApiSocketClose(false);
                            Helper.SceneLoad("Login");
                        }
                        else
                        {
                            // Any reply code not matched above is treated as a successful link.
                            FacebookIcon.FindChild("Text").GetComponent<Text>().text = "INVITE";
                            // Chips are credited only when the reply's bonus is positive.
                            if (res.bonusChip > 0 ) LobbyManager.GetComponent<NewLobbyManager>().PlusUserChip(res.bonusChip);
                            FB.Mobile.FetchDeferredAppLinkData(delegate(IAppLinkResult resultLink)
                            {
                                // Only a target URL containing "referral" is read. The referrer id
                                // is taken as the text after the last '=': a URL ending in
                                // "referral=12345" splits so that its last piece is "12345". The
                                // id must differ from the user's own Facebook id, so a
                                // self-referral is not claimed.
                                if (!String.IsNullOrEmpty(resultLink.TargetUrl) && resultLink.TargetUrl.IndexOf("referral") > -1)
                                {
                                    string[] tagList = resultLink.TargetUrl.Split('=');
                                    if (tagList.Length > 0 && tagList[tagList.Length - 1] != AccessToken.CurrentAccessToken.UserId)
                                    {
                                        MasterAgent.Log("referral : " + tagList[tagList.Length - 1]);
                                        REQ_InviteReward reInvite = new REQ_InviteReward();
                                        // The last piece must be digits within long range, since
                                        // Convert.ToInt64 throws otherwise.
                                        reInvite.inviteUserId = Convert.ToInt64(tagList[tagList.Length - 1]);
                                        reInvite.socialPlatform = SOCIAL_PLATFORM.FACEBOOK;

                                        Master.HttpSend<RES_InviteReward>("social/invite/reward", true, reInvite, 
                                            delegate(RES_InviteReward resInvite)
                                            {
                                                // Only an "OK" reply gives feedback; any other code
                                                // passes silently.
                                                if (resInvite.code == "OK")
                                                {
                                                    Helper.ShowModalPopup(ScriptLocalization.Get("facebook.inviteReceive"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
                                                }
                                            });
                                    }
                                }
                            });
                            // The flag is read before LobbyInit runs, and the info popup appears
                            // only while it is still false.
                            if (!UserInfo.isFacebookConnect) Helper.ShowModalPopup(ScriptLocalization.Get("facebook.inviteInfo"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
                            LobbyManager.GetComponent<NewLobbyManager>().LobbyInit();
                        }
                        // Runs after every reply branch, including USERCHANGE, which has already
                        // started loading the Login scene.
                        MasterAgent.Instance.IsFacebookSharing = false;
                    });
                });
    }

    private void PressFacebookInvite() {

        MasterAgent.Log("PressFacebookInvite");
        Master.Facebook.InviteFacebookFriend(delegate(IAppInviteResult res)
        {
            // A non-empty error or a cancelled dialog both count as failure. Anything else shows
            // the success popup.
            if (string.IsNullOrEmpty(res.Error) == false || res.Cancelled == true)
            {
                Helper.ShowModalPopup(ScriptLocalization.Get("facebook.inviteFailed"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
                return;
            }

            Helper.ShowModalPopup(ScriptLocalization.Get("facebook.success"), ScriptLocalization.Get("label.notice"), MODAL_TYPE.OK_ONLY);
        });
    }

    /// <summary>
    /// Only the wrapper's logout is called. The icon label and UserInfo are left as they are.
    /// </summary>
    public void FacebookLogOut()
    {
        Master.Facebook.Logout();
    }
}
