// Stand-in for the Facebook SDK's Facebook.Unity (FB, AccessToken, results): log-in gives a local identity from the device id; share and invite succeed; Graph answers locally.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IAppInviteResult : IResult { }
    public interface IAppLinkResult : IResult { string TargetUrl { get; } }
    public interface IPayResult : IResult { }

    // One result class serves every result interface.
    class Result : ILoginResult, IGraphResult, IShareResult, IAppInviteResult, IAppLinkResult, IPayResult
    {
        /// <summary>
        /// Error is never set, so no result here reports an error, unlike the SDK's results on a
        /// failed call.
        /// </summary>
        public string Error { get; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; }
        public AccessToken AccessToken { get; set; }
        public string TargetUrl { get; set; }

        public Result(Dictionary<string, object> dict) { ResultDictionary = dict; }
        public override string ToString() => JsonConvert.SerializeObject(ResultDictionary);
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
        public string TokenString { get; internal set; }
    }

    public static class FB
    {
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        static string DeviceId => SystemInfo.deviceUniqueIdentifier;

        /// <summary>
        /// Runs the callback at once; the SDK calls it after its asynchronous initialization.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null) => onInitComplete?.Invoke();

        /// <summary>
        /// Empty here; the SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp() { }

        /// <summary>
        /// Always succeeds without a dialog, granting every requested permission; in the SDK the
        /// user can decline or cancel.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var token = new AccessToken { UserId = "fb-" + DeviceId, TokenString = "fbtoken-" + DeviceId };
            AccessToken.CurrentAccessToken = token;
            callback?.Invoke(new Result(new Dictionary<string, object>
            {
                ["user_id"] = token.UserId,
                ["access_token"] = token.TokenString,
                ["granted_permissions"] = string.Join(",", permissions ?? new string[0]),
            }) { AccessToken = token });
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        /// <summary>
        /// No request is sent, and method and formData are ignored; the SDK calls the Graph API
        /// over the network.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, WWWForm formData = null) =>
            callback?.Invoke(new Result(Graph(query)));

        // Local answers to the Graph requests the code makes: the app's products, no unconsumed purchases, consume succeeds.
        static Dictionary<string, object> Graph(string query)
        {
            string path = query.Split('?')[0].Trim('/');
            if (path == "app/products") return new Dictionary<string, object> { ["data"] = Products() };
            if (path == "app/purchases") return new Dictionary<string, object> { ["data"] = new List<object>() };
            if (path.EndsWith("/consume")) return new Dictionary<string, object> { ["success"] = true };
            return new Dictionary<string, object>();
        }

        // The Facebook-side product ids the code names (GetItemId: fi_01..fi_04, fc_01..fc_11, fc_rbox).
        static List<object> Products()
        {
            var list = new List<object>();
            void Add(string id, string title, int cents) => list.Add(new Dictionary<string, object>
            {
                ["product_id"] = id, ["title"] = title, ["product_type"] = "consumable", ["description"] = title,
                ["price"] = "$" + (cents / 100m).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture),
                ["price_amount_cents"] = cents.ToString(), ["price_currency_code"] = "USD",
            });
            for (int i = 1; i <= 4; i++) Add("fi_0" + i, "Item " + i, 99 + 100 * i);
            for (int i = 1; i <= 11; i++) Add("fc_" + i.ToString("00"), "Chips " + i, 100 * i - 1);
            Add("fc_rbox", "Random box", 99);
            return list;
        }

        /// <summary>
        /// No dialog opens and the content arguments are ignored; the post id is made up locally.
        /// </summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            string id = "fb-" + DeviceId + "_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            callback?.Invoke(new Result(new Dictionary<string, object> { ["postId"] = id }));
        }

        public static class Mobile
        {
            // The invite link the game was installed from (e.g. "...?referral=<inviter id>"): none, unless FB_APP_LINK or a test sets one.
            public static string DeferredAppLink = Environment.GetEnvironmentVariable("FB_APP_LINK");

            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null) =>
                callback?.Invoke(new Result(new Dictionary<string, object>()) { TargetUrl = DeferredAppLink });

            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null) =>
                callback?.Invoke(new Result(new Dictionary<string, object> { ["didComplete"] = true }));
        }

        public static class Canvas
        {
            // Payment answers unpaid: the dialog is reported cancelled with no payment id.
            public static void PayWithProductId(string productId, string action = "purchaseiap", int quantity = 1, FacebookDelegate<IPayResult> callback = null) =>
                callback?.Invoke(new Result(new Dictionary<string, object> { ["payment_id"] = "", ["signed_request"] = "", ["error_code"] = 1383010 }) { Cancelled = true });
        }
    }
}
