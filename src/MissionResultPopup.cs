/*
 * Slides a result banner with a user image and chip amount down into view and back out, while its
 * background blinks every 0.1 s from Awake on.
 */
using Com.Selreria.Casino.Support;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MissionResultPopup : MonoBehaviour {

    public GameObject BG;
    public Image UserImage;
    public Text MissionChip;

    bool isMove = false;

    private void Awake()
    {
        InvokeRepeating("BG_Animation", 0.0f, 0.1f);
    }

    void BG_Animation()
    {
        if (BG.activeInHierarchy)
        {
            BG.SetActive(false);
        }
        else
        {
            BG.SetActive(true);
        }
    }

    public void ShowMissionResult(string url, long missionChip)
    {
        // Timeline: it starts at y 800, waits 1 s, slides to y 350 over 2 s, holds 3 s, then
        // slides back to 800 over 2 s, about 8 s in all.
        SelreriaChain.anchoredPosition(this.gameObject, 0, 800f);
        UserImage.sprite = null;
        MissionChip.text = string.Empty;
        isMove = false;

        SetData(url, missionChip);

        MasterAgent.Instance.audioAgent.PlayAudio("Mission_result_pop", 1.0f);
        SelreriaChain.rectTransform(this.gameObject).DOAnchorPos(new Vector2(0, 350f), 2f).SetDelay(1f).OnComplete(() =>
        {
            SelreriaChain.rectTransform(this.gameObject).DOAnchorPos(new Vector2(0, 800f), 2f).SetDelay(3f);
        });
    }

    public void PressClose()
    {
        // isMove lets the close slide start once per show; ShowMissionResult clears it.
        if (isMove) return;

        isMove = true;
        SelreriaChain.rectTransform(this.gameObject).DOAnchorPos(new Vector2(0, 800f), 2f);
    }

    void SetData(string url, long missionChip)
    {
        Helper.ImageLoad(UserImage, url);
        MissionChip.text = missionChip.FormatComma();
    }
}
