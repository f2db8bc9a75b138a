/*
 * Gives a pressed button a pulse by tweening its scale to ToScale and then back to FromScale, each
 * step taking Duration seconds.
 */
using UnityEngine;
using DG.Tweening;

public class ButtonScale : MonoBehaviour {

    public Vector3 FromScale;
    public Vector3 ToScale;
    public float Duration;

    public void PressButtonAct()
    {
        this.gameObject.transform.DOScale(ToScale, Duration);


        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(ToScale, Duration));
        seq.Append(transform.DOScale(FromScale, Duration));
    }
}
