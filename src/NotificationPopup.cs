/*
 * Slides a notification banner down into view, holds it, then slides it back up and destroys it.
 * Init styles the text from the assigned Notification, while FreeChipAwardNotification shows a
 * plain white message. Both place the banner at y 30 and tween it to y -30 over 1s;
 * NotificationCloseTimer then waits PanelCloseTime before NotificationClose reverses the slide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.Common;
using System.Security.Cryptography;
using DG.Tweening;
using UnityEngine.UI;
using GooglePlayGames;
using Facebook.Unity;

public class NotificationPopup : MonoBehaviour
{
    // 알림창 닫힘시간(초)
    private const float PanelCloseTime = 5f;


    private GameObject Canvas;

    /// <summary>
    /// 표현할 내용
    /// </summary>
    public RES_Notification Notification;

    void Awake()
    {
        Canvas = GameObject.Find("Canvas").gameObject;
    }

    public void Init()
    {
        float YPos = 30f;
        SelreriaChain.anchoredPosition(gameObject, 0, YPos);
        // Notification must be assigned before Init is called.
        gameObject.GetComponentInChildren<Text>().text = Notification.description;

        // Default color: "WHITE" gives white, "RED" gives red, anything else gives teal
        // (73,255,217); the switch below overrides it for every listed type.
        gameObject.GetComponentInChildren<Text>().color = (Notification.color == "WHITE") ? Color.white : (Notification.color == "RED") ? Color.red : new Color(73f / 255f, 255f / 255f, 217f / 255f, 1f);

        switch (Notification.notificationType)
        {
            case NOTIFICATION_TYPE.EVENT:
            case NOTIFICATION_TYPE.NOTICE:
                gameObject.GetComponentInChildren<Text>().color = Color.white;
                break;
            case NOTIFICATION_TYPE.MESSAGE:
                // Only in the NewLobby scene, this also turns on the lobby's new-message
                // indicator, which is found by object name.
                if (SceneManager.GetActiveScene().name == "NewLobby")
                {
                    GameObject.Find("NewLobbyManager").GetComponent<NewLobbyManager>().NewMessage_Active(true);
                }
                gameObject.GetComponentInChildren<Text>().color = new Color(73f / 255f, 255f / 255f, 217f / 255f, 1f);
                break;
            case NOTIFICATION_TYPE.GIFTCHIP:
            case NOTIFICATION_TYPE.COUPON:
                gameObject.GetComponentInChildren<Text>().color = new Color(73f / 255f, 255f / 255f, 217f / 255f, 1f);
                break;
            case NOTIFICATION_TYPE.SERVERNOTICE:
                gameObject.GetComponentInChildren<Text>().color = Color.red;
                break;
        }



        // 기본 표시시간 5초
        SelreriaChain.rectTransform(gameObject).DOAnchorPos(new Vector2(0f, -YPos), 1f).OnComplete(() =>
        {
            // Clears any tweens left on the banner before the hold timer starts.
            DOTween.Kill(SelreriaChain.rectTransform(gameObject));
            StartCoroutine("NotificationCloseTimer");
        });
    }


    public void FreeChipAwardNotification(string message)
    {
        float YPos = 30f;
        SelreriaChain.anchoredPosition(gameObject, 0, YPos);
        gameObject.GetComponentInChildren<Text>().text = message;

        gameObject.GetComponentInChildren<Text>().color = Color.white;

        // 기본 표시시간 5초
        SelreriaChain.rectTransform(gameObject).DOAnchorPos(new Vector2(0f, -YPos), 1f).OnComplete(() =>
        {
            DOTween.Kill(SelreriaChain.rectTransform(gameObject));
            StartCoroutine("NotificationCloseTimer");
        });
    }

    private IEnumerator NotificationCloseTimer()
    {
        yield return new WaitForSeconds(PanelCloseTime);
        NotificationClose();
    }

    public void NotificationClose()
    {
        // Killing first stops a slide-in that is still running from competing with the slide-out
        // when this is called before the timer ends; the object is destroyed once the banner is
        // back at y 30.
        DOTween.Kill(SelreriaChain.rectTransform(gameObject));
        SelreriaChain.rectTransform(gameObject).DOAnchorPos(new Vector2(0f, 30f), 1f).OnComplete(() =>
        {
            DestroyImmediate(gameObject);
        });
    }
}
