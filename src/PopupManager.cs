/*
 * Opens and closes a popup with a scale effect and tracks every open popup in the shared
 * PopupController.PopupList. open adds the object and sets IsPopup. close shrinks the panel, and
 * CloseComplete then removes the object, clears IsPopup once the list is empty, and destroys it.
 */
using Com.Selreria.Casino.Common;
using DG.Tweening;
using UnityEngine;

public class PopupManager : MonoBehaviour {
    public GameObject MaterialImage;
    public GameObject MainPanel;

    /// <summary>
    /// This flag is set only after the opening scale finishes, so a close before then is ignored
    /// and a second close is dropped.
    /// </summary>
    private bool isClick;

    float duration = 0.5f;

    public bool PopupEffect = true;

    public void Awake() {
    }

    public void close() {
        if (!isClick) {
            return;
        }

        isClick = false;

        if (MainPanel != null && PopupEffect) {
            // The 0.3 second shrink mirrors the opening grow; removal and destruction wait until
            // it completes.
            MainPanel.transform.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(() => { CloseComplete(); });
        } else {
            CloseComplete();
        }

        // Hiding the banner, playing the button sound and calling CloseLoading all happen at once,
        // not after the shrink.
        if (MasterAgent.Instance.GoogleBannerView != null) {
            MasterAgent.Instance.GoogleBannerView.Hide();
        }

        MasterAgent.Instance.audioAgent.PlayAudio("button", 1);

        MasterAgent.Instance.CloseLoading();
    }

    private void CloseComplete() {
        if (MaterialImage) {
            MaterialImage.SetActive(true);
        }

        PopupController.PopupList.Remove(this.gameObject);

        if(PopupController.PopupList.Count == 0) {
            PopupController.IsPopup = false;
        }

        MasterAgent.Log("CloseComplete  ====================================> " + name + "======> Count : " + PopupController.PopupList.Count);

        // NewLobby 일 경우 노티 갱신
        if(GameObject.Find("NewLobbyManager") != null) {
            MasterAgent.Instance.IsPopupClosing = false;
        }

        DestroyImmediate(gameObject);
    }

    public void open() {
        // The shared list is created lazily on the first open.
        if(PopupController.PopupList == null)
            PopupController.PopupList = new System.Collections.Generic.List<GameObject>();

        PopupController.PopupList.Add(this.gameObject);
        PopupController.IsPopup = true;

        MasterAgent.Log("open ====================================> " + gameObject.name + "=======> Count : " + PopupController.PopupList.Count);

        if (MainPanel != null && PopupEffect) {
            MainPanel.transform.localScale = Vector3.zero;
            MainPanel.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).OnComplete(() => { isClick = true; });
        } else {
            isClick = true;
        }
    }

    public void IsActiveJackpotPopup(GameObject obj) {
        foreach (GameObject g in PopupController.PopupList) {
            // Closes any other open jackpot popup, matched by its instantiated clone name; a popup
            // that is still animating open ignores the call.
            if (obj != g && g.name == "Jackpot_Panel(Clone)") {
                g.GetComponent<PopupManager>().close();
            }
        }
    }

    public void BeforeClose() {
        MasterAgent.Instance.ImageLoadQueueClear();
    }
}
