/*
 * Plays a win animation on enable. Four coroutines run side by side, and each first puts its
 * pieces back in their start state before tweening after its own wait, so a replay starts clean.
 * Animation_LuckySeven ends the show by disabling the object after BGWaitTime + LuckySevenTime +
 * DoneTime seconds. OnDisable then stops whichever coroutines are still running.
 */
using UnityEngine;
using System.Collections;
using Com.Selreria.Casino.Support;
using DG.Tweening;

public class LuckySevenAnimaiton : MonoBehaviour {

    public GameObject Card_1;
    public GameObject Card_2;
    public GameObject SevenNumber;
    public GameObject BG_L;
    public GameObject BG_R;
    public GameObject LuckySeven;
    public GameObject[] LightList;

    public float SevenTime;
    public float SevenWaitTime;

    public float CardTime;
    public float CardWaitTime;

    public float LightTime;
    public float LightWaitTime;

    public float BGTime;
    public float BGWaitTime;

    public float LuckySevenTime;
    public float DoneTime;
    
	void OnEnable () {
        MasterAgent.Instance.audioAgent.PlayAudio("bigWin");

        // Started by name so that OnDisable can stop them by the same names.
        StartCoroutine("Animaiton_Light");
        StartCoroutine("Animation_Card");
        StartCoroutine("Animation_LuckySeven");
        StartCoroutine("Animaiton_Seven");
	}

    void OnDisable()
    {
        StopCoroutine("Animaiton_Light");
        StopCoroutine("Animation_Card");
        StopCoroutine("Animation_LuckySeven");
        StopCoroutine("Animaiton_Seven");
    }

    IEnumerator Animaiton_Light()
    {
        // Needs at least two lights: after the wait the first stays on and the second blinks,
        // toggling every LightTime seconds.
        LightList[0].SetActive(false);
        LightList[1].SetActive(false);
        yield return new WaitForSeconds(LightWaitTime);
        LightList[0].SetActive(true);
        LightList[1].SetActive(false);

        while (true)
        {
            LightList[1].SetActive(!LightList[1].activeInHierarchy);
            yield return new WaitForSeconds(LightTime);
        }
    }

    IEnumerator Animation_Card()
    {
        SelreriaChain.rectTransform(Card_1).localRotation = Quaternion.Euler(Vector3.zero);
        SelreriaChain.rectTransform(Card_2).localRotation = Quaternion.Euler(Vector3.zero);
        // The first card starts turning to 19 degrees at once; the second starts turning to -21
        // degrees only after CardWaitTime.
        SelreriaChain.rectTransform(Card_1).DORotate(new Vector3(0, 0, 19), CardTime);
        yield return new WaitForSeconds(CardWaitTime);
        SelreriaChain.rectTransform(Card_2).DORotate(new Vector3(0, 0, -21), CardTime);
    }

    IEnumerator Animation_LuckySeven()
    {
        LuckySeven.SetActive(false);
        // Both background bars grow from zero width to 283 over BGTime, keeping a height of 75.
        SelreriaChain.rectTransform(BG_L).sizeDelta = new Vector2(0, 75);
        SelreriaChain.rectTransform(BG_R).sizeDelta = new Vector2(0, 75);
        SelreriaChain.rectTransform(BG_L).DOSizeDelta(new Vector2(283, 75), BGTime);
        SelreriaChain.rectTransform(BG_R).DOSizeDelta(new Vector2(283, 75), BGTime);
        yield return new WaitForSeconds(BGWaitTime);
        // The title appears at three times its size and shrinks to normal with a cubic ease-in.
        SelreriaChain.rectTransform(LuckySeven).localScale = new Vector3(3, 3, 3);
        LuckySeven.SetActive(true);
        SelreriaChain.rectTransform(LuckySeven).DOScale(Vector3.one, LuckySevenTime).SetEase(Ease.InCubic);

        yield return new WaitForSeconds(LuckySevenTime + DoneTime);
        this.gameObject.SetActive(false);
    }

    IEnumerator Animaiton_Seven()
    {
        // The seven starts 93 units below its resting place and slides up to it after
        // SevenWaitTime.
        SelreriaChain.rectTransform(SevenNumber).localPosition = new Vector3(0, -93, 0);
        
        yield return new WaitForSeconds(SevenWaitTime);

        SelreriaChain.rectTransform(SevenNumber).DOLocalMove(Vector3.zero, SevenTime);
    }
}
