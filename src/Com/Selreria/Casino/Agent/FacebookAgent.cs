/*
 * Wraps the Facebook SDK calls the game makes: initialization followed by app activation,
 * read-permission login, logout, link sharing and app invites. Each method hands its callback
 * straight to the FB call. ToUri turns a null or empty string into a null Uri, so share and invite
 * calls get no link instead of a parse failure.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Com.Selreria.Casino.Common;

namespace Com.Selreria.Casino.Agent
{
    /// <summary>
    /// Facebook SDK(FB) 호출을 묶은 에이전트: 초기화, 로그인/로그아웃, 링크 공유, 친구 초대.
    /// </summary>
    public class FacebookAgent : AbstractAgent
    {
        public FacebookAgent(MasterAgent masterAgent) : base(masterAgent)
        {
        }

        public void FacebookInit()
        {
            // ActivateApp runs from the init callback, so it comes only after initialization
            // completes.
            FB.Init(() => FB.ActivateApp());
        }

        public void Authentication(FacebookDelegate<ILoginResult> callback)
        {
            FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, callback);
        }

        public void Logout()
        {
            FB.LogOut();
        }

        public void FaceBookShareLink(string contentUrl, string title, string description, string imageUrl, FacebookDelegate<IShareResult> callback)
        {
            FB.ShareLink(ToUri(contentUrl), title, description, ToUri(imageUrl), callback);
        }

        public void InviteFacebookFriend(FacebookDelegate<IAppInviteResult> callback)
        {
            // The preview image argument is null.
            FB.Mobile.AppInvite(ToUri(Global.ApplicationMarketURL), null, callback);
        }

        private static Uri ToUri(string url)
        {
            return string.IsNullOrEmpty(url) ? null : new Uri(url);
        }
    }
}
