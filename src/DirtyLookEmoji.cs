/*
 * Plays a one-shot emoji: the first body shows for 0.5 s and the second for 0.3 s, then the third
 * appears while a light scales up and back down, and after 1.5 s more the object disables and
 * destroys itself.
 */
using Com.Selreria.Casino.Support;
using DG.Tweening;
using UnityEngine;

public class DirtyLookEmoji : MonoBehaviour {
    public GameObject Body_1;
    public GameObject Body_2;
    public GameObject Body_3;
    public GameObject Light;

    void OnEnable () {
		Body_1.SetActive(true);
        Body_2.rectTransform().localScale = Vector3.one; 
		Body_2.SetActive(false);
		Body_3.SetActive(false);
		Light.rectTransform().localScale = Vector3.zero;

		StartCoroutine("Animation");
	}

	/// <summary>
	/// Destroying on disable means the emoji cannot be shown again once hidden.
	/// </summary>
	void OnDisable () {
		StopCoroutine("Animation");
		Destroy(gameObject);
	}
	
	System.Collections.IEnumerator Animation () {
		yield return new WaitForSeconds (0.5f);
		Body_1.SetActive(false);
		Body_2.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		Body_2.SetActive(false);
		Body_3.SetActive(true);

		Light.rectTransform().DOScale (1.0f, 0.5f);
		yield return new WaitForSeconds (0.5f);
		Light.rectTransform().DOScale (0f, 0.5f);
		yield return new WaitForSeconds (1.5f);
		gameObject.SetActive (false);
		Destroy(gameObject);
	}
}
