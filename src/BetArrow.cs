/*
 * Bobs an arrow UI element up to a Y of EndPos and back to StartPos in an endless coroutine,
 * started each time the object is enabled or StartAnimation is called; StopAnimation halts the
 * loop and hides the arrow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Com.Selreria.Casino.Support;

public class BetArrow : MonoBehaviour
{
    public GameObject Arrow;
    public Vector3 StartPos;
    public float EndPos;
    public float Speed;

    // Use this for initialization
    void OnEnable()
    {
        StartCoroutine("Animation");
    }

    void DisEnable()
    {
        StopCoroutine("Animation");
    }

    public void StartAnimation()
    {
        StartCoroutine("Animation");
    }

    public void StopAnimation()
    {
        StopCoroutine("Animation");
        Arrow.SetActive(false);
    }

    IEnumerator Animation()
    {
        Arrow.SetActive(true);
        Arrow.rectTransform().localPosition = StartPos;
        while (true)
        {
            // Each half of the cycle tweens for Speed seconds and waits just as long, so a full
            // up-and-down takes 2 × Speed; e.g. Speed 0.5 gives a one-second cycle.
            Arrow.rectTransform().DOAnchorPosY(EndPos, Speed);
            yield return new WaitForSeconds(Speed);
            Arrow.rectTransform().DOAnchorPos(StartPos, Speed);
            yield return new WaitForSeconds(Speed);
        }
    }
}
