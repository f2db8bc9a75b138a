/*
 * Runs the idle animation of a small slot-machine icon and opens the mini slot popup when the icon
 * is pressed. Awake starts a loop. StartSpin slides the resting symbols down, then Spin drops the
 * result symbols in one after another 0.3 seconds apart. Ten seconds later Reset puts both sets
 * back and calls StartSpin again, so the cycle repeats for the object's lifetime. A separate
 * repeating call blinks one logo image, and the background effect is shown only in the Room scene.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Com.Selreria.Casino.Support;

public class MiniSlotIcon : MonoBehaviour
{
    private MasterAgent Master;

    private GameObject Canvas;

    public GameObject[] SlotItemList;

    public GameObject[] SlotSpinningItemList;

    public GameObject[] SlotResultItemList;

    public GameObject[] LogoImageList;

    public GameObject BgEffect;

    const float POS_UP = 200f;

    const float POS_CENTER = 0f;

    const float POS_DOWN = -200f;

    float ANIMATION_TIME = 0.5f;

    void Awake()
    {
        Master = MasterAgent.Instance;

        Canvas = GameObject.Find("Canvas").gameObject;

        StartSpin();

        InvokeRepeating("LogoEffect", 0f, 0.3f);

        if (Application.loadedLevelName == "Lobby")
        {
            BgEffect.SetActive(false);
        }
        else if (Application.loadedLevelName == "Room")
        {
            BgEffect.SetActive(true);
        }
    }

    private void StartSpin()
    {
        foreach (GameObject SlotItem in SlotItemList)
        {
            SlotItem.transform.DOMoveY(POS_DOWN, ANIMATION_TIME);
        }

        Invoke("Spin", ANIMATION_TIME);
    }

    private void Spin()
    {
        StartCoroutine(Stop());

        Invoke("Reset", 10f);
    }

    IEnumerator Stop()
    {
        for (int n = 0; n < SlotResultItemList.Length; n++)
        {
            SlotResultItemList[n].transform.DOLocalMove(Vector3.zero, 0.7f).SetEase(Ease.OutBack, 1.2f);

            yield return new WaitForSeconds(0.3f);
        }
    }

    private void Reset()
    {
        for (int n = 0; n < SlotItemList.Length; ++n)
        {
            SlotItemList[n].transform.localPosition = new Vector3(0, 0, 0);

            // SlotResultItemList needs at least as many entries as SlotItemList. Each result
            // symbol is parked POS_UP above the centre so Stop can drop it back in.
            SlotResultItemList[n].transform.localPosition = new Vector3(0, POS_UP, 0);
        }

        StartSpin();
    }

    private void LogoEffect()
    {
        // Only index 1 is toggled, every 0.3 seconds, so that image blinks on and off.
        if (LogoImageList[1].activeInHierarchy)
        {
            LogoImageList[1].SetActive(false);
        }
        else
        {
            LogoImageList[1].SetActive(true);
        }
    }

    public void PressButton()
    {
        Master.audioAgent.PlayAudio("button", 1f); //버튼 소리.

        Helper.PrefabLoad("Prefabs/Popup/MiniSlot", Canvas, false);
    }
}
