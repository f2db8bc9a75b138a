/*
 * Loops a bob-and-spin animation on its own RectTransform while enabled: it snaps to a fixed
 * start, tweens up to ToPos, turns once around Y, tweens to FromPos, and then repeats. OnEnable
 * starts the coroutine by name and OnDisable stops it.
 */
using DG.Tweening;
using UnityEngine;
using Com.Selreria.Casino.Support;
using System.Collections;

public class CardSetArrow : MonoBehaviour {
    public float FromPos;
    public float ToPos;
    public float Duration;
    public float RotateDuration;

    private void OnEnable()
    {
        StartCoroutine("Animation");
    }

    private void OnDisable()
    {
        StopCoroutine("Animation");
    }

    IEnumerator Animation()
    {
        while (true)
        {
            // Each cycle starts again from local (0, 100, 0), so FromPos only sets where the
            // return leg ends.
            SelreriaChain.rectTransform(this.gameObject).localPosition = new Vector3(0, 100, 0);
            SelreriaChain.rectTransform(this.gameObject).localRotation = Quaternion.identity;
            SelreriaChain.rectTransform(this.gameObject).DOLocalMoveY(ToPos, Duration, false);

            // Each wait equals its tween's duration, so the steps run one after another.
            yield return new WaitForSeconds(Duration);

            SelreriaChain.rectTransform(this.gameObject).DORotate(new Vector3(0, 360, 0), RotateDuration, RotateMode.FastBeyond360);

            yield return new WaitForSeconds(RotateDuration);

            SelreriaChain.rectTransform(this.gameObject).DOLocalMoveY(FromPos, Duration, false);

            yield return new WaitForSeconds(Duration);
        }
    }
}
