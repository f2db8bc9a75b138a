/*
 * Makes an image flicker for as long as it is enabled: it starts transparent, fades to white over
 * a random 0.2–0.5 s, then fades back over the same time during a 1–2 s pause before repeating.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using Com.Selreria.Casino.Support;

public class JackPotLight : MonoBehaviour {
	
	void OnEnable () {
        GetComponent<Image>().color = Helper.AlphaZero;
        StartCoroutine("Animation");
    }

    void OnDisable()
    {
        StopCoroutine("Animation");
    }

    IEnumerator Animation () {
		float animationTime = 0;

		while(true)
        {
			animationTime = Random.Range (0.2f, 0.5f);

			GetComponent<Image>().DOColor(new Color(1f, 1f, 1, 1f), animationTime);
			yield return new WaitForSeconds (animationTime);
			GetComponent<Image>().DOColor(Helper.AlphaZero, animationTime);

			yield return new WaitForSeconds (Random.Range (1.0f, 2.0f));
		}
	}
}
