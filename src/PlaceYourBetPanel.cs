/*
 * Counts down the betting time while the panel is shown. On enable the clock image starts at the
 * remaining share of the total bet time and tweens to empty over the remaining seconds, while a
 * coroutine prints PGameInfo.betTime once a second.
 */
using Com.Selreria.Casino.Common;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlaceYourBetPanel : MonoBehaviour {
    public Text NumberText;
    public Image ClockImage;

    private void OnEnable() {
        ClockImage.fillAmount = PGameInfo.betTime / PGameInfo.totalBetTime;

        Debug.Log("PGameInfo.betTime : " + PGameInfo.betTime);
        Debug.Log("PGameInfo.totalBetTime : " + PGameInfo.totalBetTime);
        Debug.Log("PGameInfo.betTime / PGameInfo.totalBetTime : " + PGameInfo.betTime / PGameInfo.totalBetTime);

        StartCoroutine("Animation");
    }

    private void OnDisable() {
        StopCoroutine("Animation");
    }

    IEnumerator Animation() {
        // Image Animation
        ClockImage.DOKill();
        ClockImage.DOFillAmount(0f, PGameInfo.betTime);

        while (true) {
            // The loop only reads betTime and never changes it; once betTime drops below zero the
            // panel hides itself, which stops this coroutine through OnDisable.
            if (PGameInfo.betTime < 0) {
                gameObject.SetActive(false);
                yield break;
            }

            NumberText.text = PGameInfo.betTime.ToString();

            yield return new WaitForSeconds(1f);
        }
    }
}
