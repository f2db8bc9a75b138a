/*
 * Plays a looping animation: three images fade in one after another, then fade out in reverse
 * order, and the cycle restarts.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using System.Collections.Generic;

public class NetworkHelper : MonoBehaviour
{
    public Image NetworkImage1;
    public Image NetworkImage2;
    public Image NetworkImage3;
	public Image NetworkImg;

	public List<GameObject> NetworkImages;

	void Start()
    {
        NetWorkImageShow();
    }

    void NetWorkImageShow()
    {
        // Each 0.3 s fade starts in the previous fade's OnComplete, so one full cycle is six
        // steps, or 1.8 s. The two methods keep calling each other, and nothing in this class
        // stops the loop.
        NetworkImage1.DOFade(1, 0.3f).OnComplete(() =>
        {
            NetworkImage2.DOFade(1, 0.3f).OnComplete(() =>
            {
                NetworkImage3.DOFade(1, 0.3f).OnComplete(() =>
                {
                    NetWorkImageHide();
                });
            });
        });
    }

    void NetWorkImageHide()
    {
        NetworkImage3.DOFade(0, 0.3f).OnComplete(() =>
        {
            NetworkImage2.DOFade(0, 0.3f).OnComplete(() =>
            {
                NetworkImage1.DOFade(0, 0.3f).OnComplete(() =>
                {
                    NetWorkImageShow();
                });
            });
        });
    }
}
