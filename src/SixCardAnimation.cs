/*
 * Plays a six-card win effect each time the object is enabled: a sound, blinking lights, five
 * cards fanning out, a number sliding up, and banner bars that widen before a title drops in. Four
 * coroutines start together, each resetting its elements so every enable replays from the same
 * state. Only Animation_SixCard ends the effect, by deactivating the object, and OnDisable then
 * stops the endless light loop along with the others.
 */
using Com.Selreria.Casino.Support;
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class SixCardAnimation : MonoBehaviour {
    public GameObject Card_1;
    public GameObject Card_2;
    public GameObject Card_3;
    public GameObject Card_4;
    public GameObject Card_5;

    public GameObject SixNumber;

    public GameObject BG_L;
    public GameObject BG_R;
    public GameObject SixCardCharlie;
    public GameObject[] LightList;

    public float SixTime;
    public float SixWaitTime;
    public float CardTime;
    public float LightTime;
    public float BGTime;
    public float BGWaitTime;
    public float SixCardTime;
    public float DoneTime;

    void OnEnable() {
        MasterAgent.Instance.audioAgent.PlayAudio("bigWin", 1);

        StartCoroutine("Animaiton_Light");
        StartCoroutine("Animation_Card");
        StartCoroutine("Animation_SixCard");
        StartCoroutine("Animaiton_Six");
    }

    void OnDisable() {
        StopCoroutine("Animaiton_Light");
        StopCoroutine("Animation_Card");
        StopCoroutine("Animation_SixCard");
        StopCoroutine("Animaiton_Six");
    }

    IEnumerator Animaiton_Light() {
        // Image Animation
        LightList[0].SetActive(true);
        LightList[1].SetActive(false);

        while (true) {
            // The light toggles every LightTime, so with LightTime 0.25 the second light goes on
            // and off twice a second.
            LightList[1].SetActive(!LightList[1].activeInHierarchy);

            yield return new WaitForSeconds(LightTime);
        }
    }

    IEnumerator Animation_Card() {
        Card_1.rectTransform().localRotation = Quaternion.Euler(Vector3.zero);
        Card_2.rectTransform().localRotation = Quaternion.Euler(Vector3.zero);
        Card_3.rectTransform().localRotation = Quaternion.Euler(Vector3.zero);
        Card_4.rectTransform().localRotation = Quaternion.Euler(Vector3.zero);
        Card_5.rectTransform().localRotation = Quaternion.Euler(Vector3.zero);

        // The cards fan out unevenly to 30, 20, 10, -30 and -10 degrees, all over the same
        // CardTime.
        Card_1.rectTransform().DORotate(new Vector3(0f, 0f, 30f), CardTime);
        Card_2.rectTransform().DORotate(new Vector3(0f, 0f, 20f), CardTime);
        Card_3.rectTransform().DORotate(new Vector3(0f, 0f, 10f), CardTime);
        Card_4.rectTransform().DORotate(new Vector3(0f, 0f, -30f), CardTime);
        Card_5.rectTransform().DORotate(new Vector3(0f, 0f, -10f), CardTime);

        yield break;
    }

    IEnumerator Animation_SixCard() {
        SixCardCharlie.SetActive(false);

        BG_L.rectTransform().sizeDelta = new Vector2(0, 75f);
        BG_R.rectTransform().sizeDelta = new Vector2(0, 75f);

        BG_L.rectTransform().DOSizeDelta(new Vector2(283, 75f), BGTime);
        BG_R.rectTransform().DOSizeDelta(new Vector2(283, 75f), BGTime);

        yield return new WaitForSeconds(BGWaitTime);

        SixCardCharlie.rectTransform().localScale = new Vector3(3, 3, 3);
        SixCardCharlie.SetActive(true);

        SixCardCharlie.rectTransform().DOScale(Vector3.one, SixCardTime).SetEase(Ease.InCubic);

        // With BGWaitTime 0.5, SixCardTime 0.3 and DoneTime 1, the object hides 1.8 seconds after
        // enable.
        yield return new WaitForSeconds(SixCardTime + DoneTime);

        gameObject.SetActive(false);
    }

    IEnumerator Animaiton_Six() {
        // The number starts 93 units below its resting place and slides to the local origin over
        // SixTime once SixWaitTime has passed.
        SixNumber.rectTransform().localPosition = new Vector3(0, -93, 0);

        yield return new WaitForSeconds(SixWaitTime);

        SixNumber.rectTransform().DOLocalMove(Vector3.zero, SixTime);
    }
}
