/*
 * Loops a fill animation on LoadingImage while the object is active. Each pass fills it over
 * AnimationTime and then snaps it back to empty; disabling the object stops the loop.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WaitingPopup : MonoBehaviour
{
	private void OnEnable()
	{
		this.LoadingImage.fillAmount = 0f;
		base.StartCoroutine("Animation");
	}

	private void OnDisable()
	{
		base.StopCoroutine("Animation");
	}

	private IEnumerator Animation()
	{
		for (;;)
		{
			this.LoadingImage.DOFillAmount(1f, this.AnimationTime);
			yield return new WaitForSeconds(this.AnimationTime);
			this.LoadingImage.fillAmount = 0f;
		}
	}

	public Image LoadingImage;

	public float AnimationTime;
}
