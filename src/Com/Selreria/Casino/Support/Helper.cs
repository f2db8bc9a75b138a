using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Com.Selreria.Casino.Support
{
    /// <summary>
    /// Shared helpers: popups, prefab and image loading, number and date text, chip counts, the
    /// socket cipher, and the layout values of the table scenes.
    /// </summary>
    public static class Helper
    {
        #region layout values
        public static readonly Vector3 DefaultScale = new Vector3(1f, 1f, 1f);
        public static readonly Vector2 MiddleLeft = new Vector2(0f, 0.5f);
        public static readonly Vector2 MiddleCenter = new Vector2(0.5f, 0.5f);
        public static readonly Vector2 TopCenter = new Vector2(0.5f, 1f);
        public static readonly Vector2 BottomCenter = new Vector2(0.5f, 0f);

        // Room (Tongits) card sizes
        public static readonly Vector2 CardSize = new Vector2(100f, 140f);
        public static readonly Vector2 HandCardSize = new Vector2(110f, 154f);
        public static readonly Vector2 MinCardSize = new Vector2(70f, 98f);
        public static readonly Vector2 MeldCardSize = new Vector2(60f, 84f);
        public static readonly Vector2 ResultBounsCardSize = new Vector2(50f, 70f);

        public static readonly Color AlphaZero = new Color(1f, 1f, 1f, 0f);
        public static readonly Color ActiveImageColor = new Color(1f, 1f, 1f, 1f);
        public static readonly Color InActiveImageColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static readonly Color ActiveTextColor = new Color(0.25f, 0.15f, 0.05f, 1f);
        public static readonly Color InAciveTextColor = new Color(1f, 1f, 1f, 0.6f);
        public static readonly Color PLAYBAR_ON_COLOR = new Color(1f, 1f, 1f, 1f);
        public static readonly Color PLAYBAR_OFF_COLOR = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static readonly Color RESULT_DEFALT_COLOR = new Color(1f, 1f, 1f, 1f);
        public static readonly Color RESULT_WIN_COLOR = new Color(1f, 0.85f, 0.2f, 1f);

        // Pontoon hands: tables indexed by the card count of a hand (up to MAX_CARDS cards)
        const int MAX_CARDS = 10;
        public static readonly float P_SHUFFLE_TIME = 1.5f;
        public static readonly Vector2 P_CARD_SIZE = new Vector2(90f, 126f);
        public static readonly Vector2 P_SPLIT_SIZE = new Vector2(70f, 98f);
        public static readonly Vector2 CARDPOINT_BG_SIZE = new Vector2(60f, 36f);
        public static readonly Vector2 CARDPOINT_LIGHT_BG_SIZE = new Vector2(72f, 48f);
        public static readonly Vector3 DOUBLE_CHIP_SIZE = new Vector3(0.7f, 0.7f, 1f);
        public static readonly Vector3 SPLIT_CHIP_SCALE = new Vector3(0.8f, 0.8f, 1f);

        public static readonly Vector2[] CARDSET_POS = Row(0f, -12f, 0f, 0f);
        public static readonly Vector2[] CARDSET_ADD_CARD_POS = Row(-22f, 24f, 0f, 0f);
        public static readonly Vector2[] CARDSET_BG_POS = Row(-22f, 12f, 0f, 0f);
        public static readonly Vector2[] CARDSET_BG_SIZE = Row(100f, 24f, 136f, 0f);
        public static readonly Vector2[] CARDSET_POINT_POS = Row(40f, 12f, 80f, 0f);
        public static readonly Vector2[] SPLIT_CARDSET_POS = Row(0f, -9f, 0f, 0f);
        public static readonly Vector2[] SPLIT_CARD_POS = Row(-18f, 18f, 0f, 0f);
        public static readonly Vector2[] SPLIT_BG_POS = Row(-18f, 9f, 0f, 0f);
        public static readonly Vector2[] SPLIT_BG_SIZE = Row(80f, 18f, 108f, 0f);
        public static readonly Vector2[] SPLIT_POINT_POS = Row(30f, 9f, 64f, 0f);
        public static readonly Vector2[] SPLIT_ANIMATION_POS = { new Vector2(-40f, 0f), new Vector2(40f, 0f) };
        public static readonly Vector2[] DEALER_CARDSET_POS = Row(0f, -15f, 0f, 0f);
        public static readonly Vector2[] DEALER_CARDSET_BG_POS = Row(-30f, 15f, 0f, 0f);
        public static readonly Vector2[] DEALER_CARDSET_POINT_POS = Row(60f, 15f, 0f, 0f);
        public static readonly Vector3[] DEALER_CARDSET_ADD_CARD_POS = Row3(-30f, 30f, 0f);
        public static readonly Vector3[] WIN_RESULT_POS = Row3(60f, 12f, 0f);
        public static readonly Vector3[] LOSE_RESULT_POS = Row3(60f, 12f, 0f);
        public static readonly Vector3[] TIE_RESULT_POS = Row3(60f, 12f, 0f);
        public static readonly Vector3[] SPLIT_WIN_RESULT_POS = Row3(45f, 9f, 0f);
        public static readonly Vector3[] SPLIT_LOSE_RESULT_POS = Row3(45f, 9f, 0f);
        public static readonly Vector3[] SPLIT_TIE_RESULT_POS = Row3(45f, 9f, 0f);
        public static readonly Vector2[] SHOE_CARD_TO_POS = Row(-22f, 24f, 0f, 0f);
        public static readonly Vector2[] SHOE_CARD_TO_SPLIT_POS = Row(-18f, 18f, 0f, 0f);

        // Chip stack places on a Pontoon bet area, one table per number of stacks (1 to 5)
        public static readonly Vector3[] CHIPSET_ONE = { new Vector3(0f, 0f, 0f) };
        public static readonly Vector3[] CHIPSET_TWO = { new Vector3(-20f, 0f, 0f), new Vector3(20f, 0f, 0f) };
        public static readonly Vector3[] CHIPSET_THREE = { new Vector3(-20f, -10f, 0f), new Vector3(20f, -10f, 0f), new Vector3(0f, 20f, 0f) };
        public static readonly Vector3[] CHIPSET_FOUR = { new Vector3(-20f, -15f, 0f), new Vector3(20f, -15f, 0f), new Vector3(-20f, 15f, 0f), new Vector3(20f, 15f, 0f) };
        public static readonly Vector3[] CHIPSET_FIVE = { new Vector3(-30f, -15f, 0f), new Vector3(0f, -15f, 0f), new Vector3(30f, -15f, 0f), new Vector3(-15f, 15f, 0f), new Vector3(15f, 15f, 0f) };

        // Mission popup: card places, and the card area centred by card count
        public static readonly Vector2[] MISSION_CARD_POSITION = Row(0f, 70f, 0f, 0f, 5);
        public static readonly Vector2[] MISSION_CARD_AREA_POSITION = Row(0f, -35f, 0f, 0f, 5);

        static Vector2[] Row(float x, float dx, float y, float dy, int n = MAX_CARDS)
        {
            Vector2[] row = new Vector2[n];
            for (int i = 0; i < n; i++) row[i] = new Vector2(x + dx * i, y + dy * i);
            return row;
        }

        static Vector3[] Row3(float x, float dx, float y)
        {
            Vector3[] row = new Vector3[MAX_CARDS];
            for (int i = 0; i < MAX_CARDS; i++) row[i] = new Vector3(x + dx * i, y, 0f);
            return row;
        }
        #endregion

        #region popups and loading
        static GameObject SceneCanvas { get { return GameObject.Find("Canvas"); } }

        /// <summary>
        /// Shows the modal dialog over the scene's Canvas. OK or Cancel closes it and then reports
        /// true or false to CallbackYes.
        /// </summary>
        public static void ShowModalPopup(string message, string title, MODAL_TYPE type, System.Action<bool> CallbackYes = null)
        {
            ShowModalPopup(message, title, type, (GameObject)null, CallbackYes);
        }

        /// <summary>
        /// As above; photo is hidden while the dialog is open and shown again when it closes.
        /// </summary>
        public static void ShowModalPopup(string message, string title, MODAL_TYPE type, GameObject photo, System.Action<bool> CallbackYes = null)
        {
            ModalPopup popup = PrefabLoad("Prefabs/Modal_Panel", SceneCanvas, false).GetComponent<ModalPopup>();
            popup.SetMessage(message, title, type, answer =>
            {
                popup.close();
                if (CallbackYes != null) CallbackYes(answer);
            }, photo);
        }

        /// <summary>
        /// Opens the profile popup of the user whose id is the text.
        /// </summary>
        public static void ShowProfilePopup(Text userIdText)
        {
            GameObject popup = PrefabLoad("Prefabs/Popup/UserProfile_Panel", SceneCanvas, false);
            popup.GetComponent<UserProfilePopup>().Request_Profile(ToNumber<long>(userIdText.text));
        }

        /// <summary>
        /// Opens the user's own profile on its inventory tab (after a card item was bought).
        /// </summary>
        public static void ShowProfilePopup()
        {
            UserProfilePopup popup = PrefabLoad("Prefabs/Popup/UserProfile_Panel", SceneCanvas, false).GetComponent<UserProfilePopup>();
            popup.Request_Profile(UserInfo.userId);
            popup.PressTab("INVENTORY");
        }

        /// <summary>
        /// Slides the notification banner in over the Canvas.
        /// </summary>
        public static void NotificationOpen(RES_Notification notification)
        {
            NotificationPopup popup = PrefabLoad("Prefabs/Popup/Notification_Panel", SceneCanvas, false).GetComponent<NotificationPopup>();
            popup.Notification = notification;
            popup.Init();
        }

        public static T ResourceLoad<T>(string path) where T : UnityEngine.Object
        {
            return Resources.Load<T>(path);
        }

        /// <summary>
        /// Instantiates the prefab at the Resources path under parent, at the parent's origin with
        /// scale one and no rotation.
        /// </summary>
        public static GameObject PrefabLoad(string path, GameObject parent, bool worldPositionStays = true)
        {
            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
            if (parent != null) obj.transform.SetParent(parent.transform, worldPositionStays);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = DefaultScale;
            obj.transform.localRotation = Quaternion.identity;
            return obj;
        }

        /// <summary>
        /// Takes a pooled object of the kind and places it at the parent's origin.
        /// </summary>
        public static GameObject LoadItem(ITEM item, GameObject parent)
        {
            GameObject obj = ObjectPool.Instance.NewItem(item);
            obj.transform.SetParent(parent.transform, false);
            obj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            obj.transform.localScale = DefaultScale;
            return obj;
        }

        public static void RemoveItem(ITEM item, GameObject obj)
        {
            ObjectPool.Instance.RemoveItem(obj, item);
        }

        public static T FindInParents<T>(GameObject obj) where T : Component
        {
            return obj == null ? null : obj.GetComponentInParent<T>();
        }

        public static void SceneLoad(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }
        #endregion

        #region images
        // Pictures wait here and download one at a time; MasterAgent.ImageLoadQueueClear drops
        // the ones not yet started.
        static readonly Queue<KeyValuePair<string, System.Action<Texture2D>>> ImageQueue = new Queue<KeyValuePair<string, System.Action<Texture2D>>>();
        static bool imageLoading;

        public static void ImageLoad(Image image, string url)
        {
            QueueImage(url, texture =>
            {
                if (image) image.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            });
        }

        /// <summary>
        /// The third argument (0 at every caller) does not change the loading.
        /// </summary>
        public static void ImageLoad(RawImage image, string url, int option = 0)
        {
            QueueImage(url, texture =>
            {
                if (image) image.texture = texture;
            });
        }

        public static void ImageLoadQueueClear()
        {
            ImageQueue.Clear();
        }

        static void QueueImage(string url, System.Action<Texture2D> apply)
        {
            if (string.IsNullOrEmpty(url)) return;
            ImageQueue.Enqueue(new KeyValuePair<string, System.Action<Texture2D>>(url, apply));
            if (!imageLoading) MasterAgent.Instance.StartCoroutine(ImageLoadRun());
        }

        static IEnumerator ImageLoadRun()
        {
            imageLoading = true;
            while (ImageQueue.Count > 0)
            {
                KeyValuePair<string, System.Action<Texture2D>> item = ImageQueue.Dequeue();
                WWW www = new WWW(item.Key);
                yield return www;
                if (string.IsNullOrEmpty(www.error)) item.Value(www.texture);
            }
            imageLoading = false;
        }
        #endregion

        #region turn timer
        /// <summary>
        /// Fills the timer image and drains it over time seconds.
        /// </summary>
        public static void SetTurnTimerStart(GameObject timerPanel, float time, PLAYER_POSITION position)
        {
            Image timer = timerPanel.GetComponent<Image>();
            timer.DOKill();
            timer.fillAmount = 1f;
            timer.DOFillAmount(0f, time);
        }

        public static void SetTurnTimerStop(GameObject timerPanel)
        {
            timerPanel.GetComponent<Image>().DOKill();
        }
        #endregion

        #region numbers and text
        /// <summary>
        /// A number (or numeric text) with thousands commas, e.g. 1234567 -> "1,234,567".
        /// </summary>
        public static string FormatComma<T>(this T value, int digits = 0)
        {
            decimal number = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            return number.ToString("N" + digits, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Chips in short form: 1500 -> "1.5K", 2000000 -> "2M".
        /// </summary>
        public static string FormatChipK(long chip)
        {
            if (chip >= 1000000000L) return (chip / 1000000000d).ToString("0.##", CultureInfo.InvariantCulture) + "B";
            if (chip >= 1000000L) return (chip / 1000000d).ToString("0.##", CultureInfo.InvariantCulture) + "M";
            if (chip >= 1000L) return (chip / 1000d).ToString("0.##", CultureInfo.InvariantCulture) + "K";
            return chip.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a number from text that may carry commas and spaces; text that is no number gives 0.
        /// </summary>
        public static T ToNumber<T>(string text)
        {
            decimal number;
            if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out number)) return default(T);
            return (T)Convert.ChangeType(number, typeof(T), CultureInfo.InvariantCulture);
        }

        public static int ToInt(string text)
        {
            return ToNumber<int>(text);
        }

        /// <summary>
        /// Epoch milliseconds as local time in the format.
        /// </summary>
        public static string ChangeDate(long unixTimeMs, string format)
        {
            DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(unixTimeMs).ToLocalTime();
            return date.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Text longer than length is cut to length and gets "...".
        /// </summary>
        public static string CutStringLength(string text, int length)
        {
            if (text == null || text.Length <= length) return text;
            return text.Substring(0, length) + "...";
        }
        #endregion

        #region table rules
        /// <summary>
        /// Pontoon: a chair's chips are keyed by its owner's main chair, so one player's seats
        /// share one chip stack. A chair without an owner keeps its number.
        /// </summary>
        public static int ChangeMainChairNumber(int chairNumber)
        {
            Chair chair = PGameAgent.Instance.GetChair(chairNumber);
            int main = chair == null ? 0 : PGameAgent.Instance.GetUserMainChairNumber(chair.UserId);
            return main == 0 ? chairNumber : main;
        }

        /// <summary>
        /// Room bet: one chip of the table's bet ("chip_" + bet prefab), three when the bet opens a
        /// new pot.
        /// </summary>
        public static void GetBetChipCount(long betChip, bool isNewPot, out string chipKind, out int count)
        {
            chipKind = betChip.ToString(CultureInfo.InvariantCulture);
            count = isNewPot ? 3 : 1;
        }

        /// <summary>
        /// Room result: one chip of the table's bet for each bet in the amount.
        /// </summary>
        public static void GetResultChipCount(long chip, long betChip, out string chipKind, out int count)
        {
            chipKind = betChip.ToString(CultureInfo.InvariantCulture);
            count = betChip > 0 ? (int)(chip / betChip) : 0;
        }
        #endregion

        #region json and cipher
        static readonly byte[] AesKey = Encoding.UTF8.GetBytes("SelreriaCasino16");
        static readonly byte[] AesIV = Encoding.UTF8.GetBytes("CasinoSelreria16");

        public static string ConvertToJson(object message)
        {
            return JsonConvert.SerializeObject(message);
        }

        /// <summary>
        /// AES-128-CBC with PKCS7 of the UTF-8 text, as Base64.
        /// </summary>
        public static string AesEncrypt(string plainText)
        {
            using (Aes aes = Aes.Create())
            {
                byte[] data = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(aes.CreateEncryptor(AesKey, AesIV).TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string AesDecrypt(string cipherText)
        {
            using (Aes aes = Aes.Create())
            {
                byte[] data = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(aes.CreateDecryptor(AesKey, AesIV).TransformFinalBlock(data, 0, data.Length));
            }
        }
        #endregion
    }
}
