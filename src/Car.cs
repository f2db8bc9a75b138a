/*
 * Animates a UI car on a loop: it drives left to right across the screen, bounces slightly on Y,
 * and its headlight pulses. Enabling the object resets the car's position and the light's size,
 * then starts three coroutines that each run forever on their own inspector timings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Com.Selreria.Casino.Support;
using UnityEngine.UI;

public class Car : MonoBehaviour
{
    public float CarMoveTime;
    public float CarMoveYpos;
    public float CarMoveYPosAnimTime;
    public float CarMoveDurationTime;

    public GameObject CarLight;
    public Image CarLightImage;
    public float CarLightWaitTime;
    public float CarLightSize;
    public float CarLightAnimTime;

    private void OnEnable()
    {
        // Start point for every pass; MoveAnimation snaps back to this same position after each
        // drive, so both values must match.
        SelreriaChain.rectTransform(this.gameObject).localPosition = new Vector3(-683.3f, -270);
        SelreriaChain.rectTransform(CarLight).sizeDelta = new Vector2(44, 18);
        // Started by name so that StopCoroutine can stop them with the same strings.
        StartCoroutine("Animation");
        StartCoroutine("MoveAnimation");
        StartCoroutine("CarLightAnimation");
    }

    private void Disable()
    {
        StopCoroutine("Animation");
        StopCoroutine("MoveAnimation");
        StopCoroutine("CarLightAnimation");
    }

    private IEnumerator Animation()
    {
        while (true)
        {
            // Two 0.1s hops up to CarMoveYpos and back, each held for CarMoveYPosAnimTime, then a
            // rest of CarMoveDurationTime; with 0.2 and 1 one cycle lasts 1.6s.
            SelreriaChain.rectTransform(this.gameObject).DOAnchorPosY(CarMoveYpos, 0.1f);
            yield return new WaitForSeconds(CarMoveYPosAnimTime);
            SelreriaChain.rectTransform(this.gameObject).DOAnchorPosY(-269.2f, 0.1f);
            yield return new WaitForSeconds(CarMoveYPosAnimTime);
            SelreriaChain.rectTransform(this.gameObject).DOAnchorPosY(CarMoveYpos, 0.1f);
            yield return new WaitForSeconds(CarMoveYPosAnimTime);
            SelreriaChain.rectTransform(this.gameObject).DOAnchorPosY(-269.2f, 0.1f);
            yield return new WaitForSeconds(CarMoveDurationTime);
        }
    }

    private IEnumerator MoveAnimation()
    {
        while (true)
        {
            // The wait equals the tween time, so each new drive starts right after the snap back
            // to the left.
            SelreriaChain.rectTransform(this.gameObject).DOAnchorPosX(736f, CarMoveTime).OnComplete(() =>
            {
                SelreriaChain.rectTransform(this.gameObject).localPosition = new Vector3(-683.3f, -270);
            });
            yield return new WaitForSeconds(CarMoveTime);
        }
    }

    private IEnumerator CarLightAnimation()
    {
        while (true)
        {
            // One pulse dims to 0.2 alpha and stretches to CarLightSize, then restores full alpha
            // and 44x18 while CarLightWaitTime runs.
            CarLightImage.DOFade(0.2f, CarLightAnimTime);
            SelreriaChain.rectTransform(CarLight).DOSizeDelta(new Vector2(44, CarLightSize), CarLightAnimTime);
            yield return new WaitForSeconds(CarLightAnimTime);
            CarLightImage.DOFade(1f, CarLightAnimTime);
            SelreriaChain.rectTransform(CarLight).DOSizeDelta(new Vector2(44, 18), CarLightAnimTime);
            yield return new WaitForSeconds(CarLightWaitTime);
        }
    }
}
