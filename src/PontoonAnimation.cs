/*
 * Plays a celebration effect each time the object is enabled: a sound, a growing laurel, two cards
 * tilting apart, and banner bars that widen before a title drops in. Three coroutines start
 * together and run independently, each resetting its elements first so every enable replays from
 * the same state. Only Animation_Pontoon ends the effect, by deactivating the object.
 */
using Com.Selreria.Casino.Support;
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class PontoonAnimation : MonoBehaviour {
    public GameObject Laurel;

    public GameObject Card_L;
    public GameObject Card_R;

    public GameObject BG_L;
    public GameObject BG_R;

    public GameObject PontoonTitle;

    public float LaurelTime;
    public float CardTime;
    public float BGTime;
    public float BGWaitTime;
    public float PontoonTime;
    public float DoneTime;

    private void OnEnable() {
        MasterAgent.Instance.audioAgent.PlayAudio("bigWin", 1);

        StartCoroutine("Animaiton_Laurel");
        StartCoroutine("Animation_Card");
        StartCoroutine("Animation_Pontoon");
    }

    private void OnDisable() {
        StopCoroutine("Animaiton_Laurel");
        StopCoroutine("Animation_Card");
        StopCoroutine("Animation_Pontoon");
    }

    IEnumerator Animaiton_Laurel() {
        // Image Animation
        Laurel.rectTransform().sizeDelta = new Vector2(422, 0);
        Laurel.rectTransform().DOSizeDelta(new Vector2(422, 280.5f), LaurelTime);

        yield break;
    }

    IEnumerator Animation_Card() {
        Card_L.rectTransform().localRotation = Quaternion.Euler(Vector3.zero);
        Card_R.rectTransform().localRotation = Quaternion.Euler(Vector3.zero);

        // The cards fan out symmetrically from upright to 13 degrees either way over CardTime.
        Card_L.rectTransform().DORotate(new Vector3(0f, 0f, 13f), CardTime);
        Card_R.rectTransform().DORotate(new Vector3(0f, 0f, -13f), CardTime);

        yield break;
    }

    IEnumerator Animation_Pontoon() {
        PontoonTitle.SetActive(false);

        BG_L.rectTransform().sizeDelta = new Vector2(0, 75f);
        BG_R.rectTransform().sizeDelta = new Vector2(0, 75f);

        BG_L.rectTransform().DOSizeDelta(new Vector2(283, 75f), BGTime);
        BG_R.rectTransform().DOSizeDelta(new Vector2(283, 75f), BGTime);

        // The title stays hidden until the bars have had BGWaitTime to widen.
        yield return new WaitForSeconds(BGWaitTime);

        PontoonTitle.rectTransform().localScale = new Vector3(3, 3, 3);
        PontoonTitle.SetActive(true);

        PontoonTitle.rectTransform().DOScale(Vector3.one, PontoonTime).SetEase(Ease.InCubic);

        yield return new WaitForSeconds(PontoonTime + DoneTime);

        // Deactivating here triggers OnDisable; with BGWaitTime 0.5, PontoonTime 0.3 and DoneTime
        // 1, this happens 1.8 seconds after enable.
        gameObject.SetActive(false);
    }
}
