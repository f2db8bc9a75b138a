/*
 * Shows a user's profile in a popup. Awake caches the master agent and the scene canvas, then
 * opens the popup. Request_Profile posts the target id to the profile endpoint; on an OK reply it
 * fills the text fields, avatar, weekly rank badge, grade icon, ticket badges with looping
 * effects, join date and comment. Edit_Comment sends the input text as the logged-in user's
 * comment and, on OK, calls Request_Profile with that user's id so the popup reloads from the
 * server.
 */
using Com.Selreria.Casino.Agent;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;
using Com.Selreria.Casino.Exception;


public class MyProfilePopup : PopupManager
{
    #region Instance
    /// <summary>
    /// Set in Awake and used by both requests, so Awake must run before Request_Profile or
    /// Edit_Comment is called.
    /// </summary>
    MasterAgent Master;
    #endregion


    #region UI Component
    /// <summary>
    /// Looked up by the name "Canvas" in Awake, so the scene needs an active object with that name;
    /// Edit_Comment parents its error message under it.
    /// </summary>
    private GameObject Canvas;
    public Text UserNameText;
    public Image UserImage;
    public Image GradeIconImage;
    /// <summary>
    /// Indexed 0 to 5 in the order bronze, silver, gold, platinum, vip, vvip, so it needs at least
    /// six sprites.
    /// </summary>
    public Sprite[] GradeIconList;
    public Text UniqueIdText;
    public Text UserChipText;
    public Text PlayerSinceText;
    public Text TongitsWonText;
    public Text BiggestPotWonText;
    public InputField CommentInput;
    public Image WeeklyRankImage;
    public Image RaceTicketImage;
    public Image JackpotTicketImage;
    public Image RaceEffectImage;
    public Image EffectImage;
    /// <summary>
    /// Holds the badges for weekly ranks 1, 2 and 3 at indexes 0, 1 and 2.
    /// </summary>
    public Sprite[] RankingImageList;
    #endregion

    #region Unity Functions
    void Awake()
    {
        Master = MasterAgent.Instance;
        Canvas = GameObject.Find("Canvas").gameObject;
        open();
    }
    #endregion

    #region Request OR Response
    public void Request_Profile(long targetId)
    {
        REQ_UserProfile request = new REQ_UserProfile();
        request.targetUserId = targetId;
        MasterAgent.Log(this.GetType(),"유저 프로필");

        Master.HttpSend<RES_UserProfile>("user/profile", true, request, (resMessage) =>
        {
            try
            {
                if (resMessage.code == "OK")
                {
                    UserNameText.text = resMessage.name;
                    UniqueIdText.text = resMessage.uniqueId;
                    UserChipText.text = Helper.FormatChipK(resMessage.userChip);
                    Helper.ImageLoad(UserImage, resMessage.imageUrl);

                    // Only ranks 1 to 3 show a badge, using sprite index rank minus one; any other
                    // value, including 0, hides it.
                    switch(resMessage.weeklyRank)
                    {
                        case 1:
                            WeeklyRankImage.sprite = RankingImageList[0];
                            WeeklyRankImage.gameObject.SetActive(true);
                            break;
                        case 2:
                            WeeklyRankImage.sprite = RankingImageList[1];
                            WeeklyRankImage.gameObject.SetActive(true);
                            break;
                        case 3:
                            WeeklyRankImage.sprite = RankingImageList[2];
                            WeeklyRankImage.gameObject.SetActive(true);
                            break;
                        default:
                            WeeklyRankImage.gameObject.SetActive(false);
                            break;
                    }

                    // The grade string must match exactly, including case; an unknown grade has no
                    // case, so the icon keeps whatever sprite it had.
                    switch (resMessage.grade)
                    {
                        case "bronze":
                            GradeIconImage.sprite = GradeIconList[0];
                            break;
                        case "silver":
                            GradeIconImage.sprite = GradeIconList[1];
                            break;
                        case "gold":
                            GradeIconImage.sprite = GradeIconList[2];
                            break;
                        case "platinum":
                            GradeIconImage.sprite = GradeIconList[3];
                            break;
                        case "vip":
                            GradeIconImage.sprite = GradeIconList[4];
                            break;
                        case "vvip":
                            GradeIconImage.sprite = GradeIconList[5];
                            break;
                    }

                    if (resMessage.isRaceTicket)
                    {
                        RaceTicketImage.gameObject.SetActive(true);
                        // Moves the effect along five local points in 3 seconds and restarts from
                        // the first point; a loop count of -1 means it repeats until the tween is
                        // killed.
                        RaceEffectImage.transform.DOLocalPath(new[] { new Vector3(-40.5f, -37.2f), new Vector3(-52.8f, 4.8f), 
                        new Vector3(32.3f, 28.2f),new Vector3(48, -28.6f), new Vector3(23, -37.2f)}, 3, PathType.Linear, PathMode.Full3D, 10)
                            .SetLoops(-1, LoopType.Restart);

                    }
                    else
                    {
                        RaceTicketImage.gameObject.SetActive(false);
                    }

                    if (resMessage.isJackPotTicket)
                    {
                        JackpotTicketImage.gameObject.SetActive(true);
                        EffectImage.transform.DOLocalPath(new[] { new Vector3(-40.5f, -37.2f), new Vector3(-52.8f, 4.8f), 
                        new Vector3(32.3f, 28.2f),new Vector3(48, -28.6f), new Vector3(23, -37.2f)}, 3, PathType.Linear, PathMode.Full3D, 10)
                            .SetLoops(-1, LoopType.Restart);
                    }
                    else
                    {
                        JackpotTicketImage.gameObject.SetActive(false);
                    }

                    // joinDate is epoch milliseconds; integer division by 1000 drops the
                    // sub-second part (1,500 ms becomes 1 s) before the seconds are added to the
                    // UTC epoch and converted to local time.
                    long timestamp = Helper.ToNumber<long>(resMessage.joinDate);
                    System.DateTime dt = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                    dt = dt.AddSeconds(timestamp/1000).ToLocalTime();

                    PlayerSinceText.text = dt.ToString("yyyy.MM.dd");
                    TongitsWonText.text = resMessage.tongitsCount.ToString() + " Tongits";
                    BiggestPotWonText.text = Helper.FormatComma(resMessage.biggestWinChip);

                    // The current comment goes into the editable field, so the user edits it in
                    // place and saves it with Edit_Comment.
                    CommentInput.text = resMessage.comment;
                }
            }
            catch (Exception e)
            {
                // Any exception while filling the UI, such as a grade sprite index past the array
                // or an unparsable joinDate, is only logged; fields set before the failure keep
                // their new values.
                MasterAgent.Log(this.GetType(), e.StackTrace);
            }
        });
    }

    /// <summary>
    /// Always sends the logged-in user's id, not the id of the profile being shown.
    /// </summary>
    public void Edit_Comment()
    {
        REQ_CommentChange request = new REQ_CommentChange();
        request.userId = UserInfo.userId;
        request.comment = CommentInput.text;
        Master.HttpSend<RES_CommentChange>("user/comment", true, request, (resMessage) =>
        {
            try
            {
                if (resMessage.code == "OK")
                {
                    // Reloads the profile so the popup shows the comment as the server stored it.
                    Request_Profile(UserInfo.userId);
                }
            }
            catch (Exception e)
            {
                // Unlike the profile callback, a failure here is shown to the user under the
                // cached canvas.
                SelreriaException.ShowMessage(e, Canvas.transform, string.Empty);
            }
        });
    }

    /// <summary>
    /// Only focuses the field for typing; nothing is sent until Edit_Comment runs.
    /// </summary>
    public void PressPencilIcon()
    {
        CommentInput.ActivateInputField();
    }
    #endregion
}
