/*
 * Shows a short yellow notice: each call cancels any running notice and its tweens, resets the
 * text to transparent and the object to the centre, then fades the text in while sliding it up to
 * 60, and hides the object after 0.7 s.
 */
using Com.Selreria.Casino.Support;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NoticeText : MonoBehaviour
{
    public Text text;

    public void ShowNotice( string str )
    {
        StopCoroutine("Animation");
        text.DOKill();
        text.gameObject.rectTransform().DOKill();
        text.color = new Color( 255.0f / 255.0f, 255.0f / 255.0f, 53.0f / 255.0f, 0 / 255.0f );
        text.text = str;
        this.gameObject.rectTransform().localPosition = Vector3.zero;
        this.gameObject.SetActive(true);
        StartCoroutine("Animation");
    }

    System.Collections.IEnumerator Animation()
    {
        text.DOColor(new Color(255.0f / 255.0f, 255.0f / 255.0f, 53.0f / 255.0f, 255 / 255.0f), 0.5f);
        text.gameObject.rectTransform().DOAnchorPosY(60, 0.5f);
        yield return new WaitForSeconds(0.7f);
        this.gameObject.SetActive(false);
    }
}
