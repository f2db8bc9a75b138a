using Com.Selreria.Casino.Support;
using DG.Tweening;
using System.Collections;
using UnityEngine;

/// <summary>
/// Spins the object one full turn every 30 seconds, forever.
/// </summary>
public class Ride : MonoBehaviour {
    private void OnEnable() {
        StartCoroutine("Animation");
    }

    private void OnDisable() {
        StopCoroutine("Animation");
        transform.DOKill();
    }

    IEnumerator Animation() {
        yield return new WaitForSeconds(0f);

        // The loop tween is killed in OnDisable and started again here on the next enable.
        gameObject.rectTransform().DORotate(new Vector3(0f, 0f, -360), 30f, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
    }
}
