/*
 * Loops the heart image through HeartSpriteList while the object is enabled. Each sprite is shown
 * at its native size for AnimationTime seconds, and the loop starts over after the last one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Heart : MonoBehaviour {

    public Image HeartImage;
    public Sprite[] HeartSpriteList;

    public float AnimationTime;
    public float AnimationTotalTime;

    void OnEnable()
    {
        // Started by name so that OnDisable can stop it by the same name.
        StartCoroutine("Animation");
    }

    void OnDisable()
    {
        StopCoroutine("Animation");
    }

    IEnumerator Animation()
    {
        while (true)
        {
            for (int i = 0; i < HeartSpriteList.Length; i++)
            {
                HeartImage.sprite = HeartSpriteList[i];
                HeartImage.SetNativeSize();
                yield return new WaitForSeconds(AnimationTime);
            }
        }
    }
}
