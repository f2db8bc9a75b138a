/*
 * Makes a star image blink twice and then pause, repeating for as long as the object is enabled.
 */
using Com.Selreria.Casino.Support;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Star : MonoBehaviour {
    public Image StarImage;
    public float AnimationTime;
    public float AnimationDuration;

    void OnEnable() {
        StartCoroutine("Animation");
    }

    void OnDisable() {
        StopCoroutine("Animation");
    }

    /// <summary>
    /// Each fade lasts AnimationTime, and one cycle takes three AnimationTime waits plus
    /// AnimationDuration, so AnimationTime 0.2 and AnimationDuration 2 give two quick blinks every
    /// 2.6 seconds.
    /// </summary>
    IEnumerator Animation() {
        // Image Animation
        while (true) {
            StarImage.DOFade(0, AnimationTime);

            yield return new WaitForSeconds(AnimationTime);

            StarImage.DOFade(1, AnimationTime);

            yield return new WaitForSeconds(AnimationTime);

            StarImage.DOFade(0, AnimationTime);

            yield return new WaitForSeconds(AnimationTime);

            StarImage.DOFade(1, AnimationTime);

            yield return new WaitForSeconds(AnimationDuration);
        }
    }
}
