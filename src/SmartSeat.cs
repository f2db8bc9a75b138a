/*
 * Shows a horizontally scrolling list of seat buttons keyed by bet chip, built from a server list
 * on Awake, and joins a room when an enabled button is clicked. A join goes through an HTTP
 * request, then a game socket connect, then an asynchronous load of the Room scene, with the
 * loading overlay opened and closed around it. The arrow buttons tween the list by a fixed step,
 * and SetArrow refreshes the arrow sprites from the list position once that tween has had time to
 * finish.
 */
using System.Collections;
using System.Collections.Generic;
using Com.Selreria.Casino.Agent;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SmartSeat : PopupManager
{
    private MasterAgent Master;
    public GameObject ListPanel;
    public Scrollbar scrollbar;
    public Button LeftBtn;
    public Button RightBtn;
    public Sprite[] Arrow_R_Sprite;
    public Sprite[] Arrow_L_Sprite;
    private bool IsChanging;
    /// <summary>
    /// Horizontal step per arrow click, in anchored-position units.
    /// </summary>
    private const float ListPanelMoveValue = 310f;

    private void Awake()
    {
        open();
        Master = MasterAgent.Instance;
        Master.HttpSend("smartseat/list", false, new REQ_SmartSitList(), delegate(RES_SmartSitList res) {
            foreach (SmartSeatList item in res.smartSeatList) {
                // Each entry finds its button by name, so a betChip of 500 needs a child called
                // "500_Button" under ListPanel.
                GameObject buttonObj = ListPanel.FindChild(item.betChip + "_Button").gameObject;
                Button aButton = buttonObj.GetComponent<Button>();
                // Copied to a local so each click listener captures its own room ID.
                string roomId = item.id;

                // Enabled entries get a join listener and the normal sprite; disabled ones get the
                // sprite with an "x" suffix and no listener, so clicking them does nothing.
                if (item.isEnabled) {
                    aButton.onClick.AddListener(() => SmartSeatJoinButtonClick(roomId));
                    aButton.sprite(Helper.ResourceLoad<Sprite>("Popup/smartseat_" + item.betChip));
                } else {
                    aButton.sprite(Helper.ResourceLoad<Sprite>("Popup/smartseat_" + item.betChip + "x"));
                }
            }

            // Same thresholds as Change: index 1 goes on the left arrow past x 1060, on the right
            // arrow below x -170, and index 0 on both otherwise.
            if (ListPanel.anchoredPosition().x > 1060f) {
                LeftBtn.image.sprite = Arrow_L_Sprite[1];
                RightBtn.image.sprite = Arrow_R_Sprite[0];
            } else if (ListPanel.anchoredPosition().x < -170f) {
                LeftBtn.image.sprite = Arrow_L_Sprite[0];
                RightBtn.image.sprite = Arrow_R_Sprite[1];
            } else {
                LeftBtn.image.sprite = Arrow_L_Sprite[0];
                RightBtn.image.sprite = Arrow_R_Sprite[0];
            }
        });
    }

    private void SmartSeatJoinButtonClick(string id)
    {
        Master.OpenLoading();

        Master.HttpSend("smartseat/join", true, new REQ_SmartSeatJoin(id), delegate(RES_SmartSeatJoin resMessage) {
            if (resMessage.code == "OK") {
                GameInfo.Clear();
                UserInfo.gameServerUrl = resMessage.gameServerUrl;
                GameInfo.tableId = resMessage.tableId;
                // The socket token is the user ID as text, except on the publish server where the
                // stored access token is used.
                string accessToken = UserInfo.userId.ToString();

                if (Global.TargetServer == Global.TargetServerType.PUBLISH) {
                    accessToken = UserInfo.accessToken;
                }

                // The game socket is created before it is connected; on connect, audio stops and
                // the scene load starts.
                Master.GameSoecketCreate();

                Master.GameSocketConnect(UserInfo.gameServerUrl, accessToken, delegate() {
                    Master.audioAgent.stopAudio();
                    StartCoroutine(LoadGame());
                });

                // Popup state is reset as soon as the connect is started, not after it succeeds.
                PopupController.IsPopup = false;
                PopupController.PopupList.Clear();
            } else {
                // Only a failed join closes the overlay here; after a success LoadGame closes it.
                Master.CloseLoading();
            }
        });
    }

    private IEnumerator LoadGame()
    {
        Master.OpenLoading();
        // A one-second pause under the overlay before the Room scene starts loading.
        yield return new WaitForSeconds(1f);

        AsyncOperation async = Application.LoadLevelAsync("Room");

        // Yields one frame per pass until the scene load reports done, then closes the overlay.
        while (!async.isDone) {
            yield return true;
        }

        if (async.isDone) {
            Master.CloseLoading();
            yield return async;
        }
    }

    public void ArrowButtonClick(string type)
    {
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);
        // "LEFT" subtracts the step and any other value adds it: from x 100, LEFT gives -210 and
        // RIGHT gives 410.
        float positionX = (type == "LEFT") ? ListPanel.anchoredPosition().x - ListPanelMoveValue : ListPanel.anchoredPosition().x + ListPanelMoveValue;
        // Tweens over 0.3 seconds and resets y to 0.
        ListPanel.rectTransform().DOAnchorPos(new Vector2(positionX, 0f), 0.3f, false);
    }

    public void SetArrow()
    {
        // Calls made while a refresh is pending are ignored, so one pending Change covers a burst
        // of calls.
        if (IsChanging) {
            return;
        }

        IsChanging = true;
        // The 0.3-second delay matches the list tween, so Change reads the position after the
        // move.
        Invoke("Change", 0.3f);
    }

    private void Change()
    {
        if (ListPanel.anchoredPosition().x > 1060f) {
            LeftBtn.image.sprite = Arrow_L_Sprite[1];
            RightBtn.image.sprite = Arrow_R_Sprite[0];
        } else if (ListPanel.anchoredPosition().x < -170f) {
            LeftBtn.image.sprite = Arrow_L_Sprite[0];
            RightBtn.image.sprite = Arrow_R_Sprite[1];
        } else {
            LeftBtn.image.sprite = Arrow_L_Sprite[0];
            RightBtn.image.sprite = Arrow_R_Sprite[0];
        }

        // Cleared last, which lets the next SetArrow schedule another refresh.
        IsChanging = false;
    }
}
