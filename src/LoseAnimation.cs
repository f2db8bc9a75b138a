/*
 * Plays the lose banner each time the object is enabled: leftover tweens are killed, the banner
 * shrinks from 1.3 to 0.56 scale over LoseTime, and after WaitTime a hidden mask is shown and
 * widened from 0 to 354 over MaskTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Com.Selreria.Casino.Support;

public class LoseAnimation : MonoBehaviour
{
    public GameObject Lose;
    public GameObject MaskImage;
    public float LoseTime;
    public float MaskTime;
    public float WaitTime;

    // Use this for initialization
    void OnEnable()
    {
        StartCoroutine("Animation");
    }

    void OnDiseable()
    {
        StopCoroutine("Animation");
    }

    IEnumerator Animation()
    {
        // Killing leftover tweens first keeps a replay from fighting a tween still running.
        Lose.rectTransform().DOKill();
        MaskImage.rectTransform().DOKill();
        Lose.rectTransform().localScale = new Vector3(1.3f, 1.3f, 1.3f);

        MaskImage.rectTransform().sizeDelta = new Vector2(0, 240);
        MaskImage.SetActive(false);


        Lose.SetActive(true);
        Lose.rectTransform().DOScale(new Vector3(0.56f, 0.56f, 0.56f), LoseTime);
        yield return new WaitForSeconds(WaitTime);
        MaskImage.SetActive(true);
        MaskImage.rectTransform().DOSizeDelta(new Vector2(354, 240), MaskTime);
    }
}
