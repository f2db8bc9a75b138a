/*
 * Plays a one-shot slipper swing: reset to the origin, rotate to 50 degrees in 0.1 s, snap to -21
 * degrees with an ease-out, then disable and destroy itself after another second.
 */
using Com.Selreria.Casino.Support;
using DG.Tweening;
using UnityEngine;

public class SlipperEmoji : MonoBehaviour {
	void OnEnable () {
        gameObject.rectTransform().localPosition = Vector3.zero;
        gameObject.rectTransform().localRotation = Quaternion.Euler(0, 0, 0);
        StartCoroutine("Animation");
	}

	void OnDisable () {
		StopCoroutine("Animation");
		Destroy(gameObject);
	}
	
	System.Collections.IEnumerator Animation () {

        gameObject.rectTransform().DORotate(new Vector3(0, 0, 50), 0.1f);
		yield return new WaitForSeconds (0.2f);
        gameObject.rectTransform().DORotate(new Vector3(0, 0, -21), 0.05f).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds (1.0f);
		gameObject.SetActive (false);
		Destroy(gameObject);
	}
}
