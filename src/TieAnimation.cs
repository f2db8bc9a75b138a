/*
 * Slides the tie image up from 91 units below the origin to a Y of 0 over AnimationTime each time
 * the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.Selreria.Casino.Support;
using DG.Tweening;

public class TieAnimation : MonoBehaviour
{
    public GameObject Tie;
    public float AnimationTime;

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
        Tie.rectTransform().localPosition = new Vector3(0, -91, 0);
        Tie.rectTransform().DOAnchorPosY(0, AnimationTime);
        // The final wait only ends the coroutine; nothing follows it.
        yield return new WaitForSeconds(AnimationTime);
    }
}
