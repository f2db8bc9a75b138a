/*
 * Pops the win banner in from zero scale over AnimationTime each time it is enabled, then spins
 * the light without end, two full turns per LightTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.Selreria.Casino.Support;
using DG.Tweening;

public class WinAnimation : MonoBehaviour
{
    public GameObject Light;
    public float AnimationTime;
    public float LightTime;

    // Use this for initialization
    void OnEnable()
    {
        StartCoroutine("Animation");
    }

    void OnDisable()
    {
        StopCoroutine("Animation");
    }

    IEnumerator Animation()
    {
        gameObject.rectTransform().localScale = Vector3.zero;
        gameObject.rectTransform().DOScale(1.0f, AnimationTime);
        yield return new WaitForSeconds(AnimationTime);
        // Killing the light's tweens first keeps an earlier endless spin from stacking on the new
        // one.
        Light.rectTransform().DOKill();
        Light.rectTransform().DORotate(new Vector3(0, 0, -720), LightTime, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Restart);
    }
}
