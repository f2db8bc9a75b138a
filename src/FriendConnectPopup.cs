/*
 * Slides a friend's picture and name in from the right and back out, then destroys itself. It
 * starts at x 880, after 0.5 s moves to 510 over 1.5 s, waits 1 s, and returns to 880 over 2 s.
 */
using Com.Selreria.Casino.Support;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FriendConnectPopup : MonoBehaviour
{
    public Image UserImage;
    public Text UserNameText;

    public void Init_FriendConnectPopup(string img, string name)
    {
        if (!string.IsNullOrEmpty(img))
        {
            Helper.ImageLoad(UserImage, img);
        }

        UserNameText.text = name;
        gameObject.rectTransform().localPosition = new Vector3(880f, -78f, 0);

        Invoke("Move", 0.5f);
    }

    private void Move()
    {
        gameObject.rectTransform().DOLocalMoveX(510f, 1.5f, false).OnComplete(() =>
        {
            gameObject.rectTransform().DOLocalMoveX(880, 2f, false).SetDelay(1f).OnComplete(() => 
            {
                Destroy(this.gameObject);
            });
        });

    }
}
