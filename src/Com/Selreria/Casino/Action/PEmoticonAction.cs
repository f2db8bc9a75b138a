/*
 * Shows an emoticon that one player sends to a chair. On success it builds a UI image for the
 * named emoticon with its own sorting canvas. A self-targeted emoticon appears at once on the
 * target chair's photo. One sent to another chair starts on the sender's photo, flies to the
 * target after 0.3 s and plays its voice and effect when it lands. Two emoticon names are swapped
 * for a loaded prefab instead of the image, while the others pulse in place and are destroyed
 * after a delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using DG.Tweening;

namespace Com.Selreria.Casino.Action {
  public class PEmoticonAction : BaseAction {
    public PEmoticonAction() {

    }

    public override void Action(BaseMessage message) {
      base.Action(message);
      RES_Emoticon res = message as RES_Emoticon;

      if (res.isSuccess == false) {

      } else {
        Chair masterChair = PGameMaster.GetUserMainChair(res.userId);
        // targetChairNumber must parse as an int, or int.Parse throws before anything is shown.
        Chair targetChair = PGameMaster.GetChair(int.Parse(res.targetChairNumber));

        GameObject emoticon = new GameObject(res.emoticon);
        emoticon.tag = "Emoticon";
        emoticon.AddComponent<RectTransform>();
        emoticon.transform.SetAsLastSibling();
        emoticon.AddComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Game/" + res.emoticon);
        // Unity's GraphicRaycaster requires a Canvas, so adding it also adds the Canvas that the
        // next lines configure to sort on its own.
        emoticon.AddComponent<GraphicRaycaster>();
        emoticon.GetComponent<Canvas>().overrideSorting = true;
        emoticon.GetComponent<Canvas>().sortingLayerName = "UI";
        emoticon.GetComponent<Canvas>().sortingLayerID = 8;

        // These two keep the sprite's native size at 0.8 scale, while every other emoticon uses
        // the shared default scale.
        if(res.emoticon.Equals("emoji_n12") || res.emoticon.Equals("emoji_n13")) {
          emoticon.GetComponent<Image>().SetNativeSize();
          emoticon.localScale(new Vector3(0.8f, 0.8f, 0.8f));
        } else {
          emoticon.localScale(Helper.DefaultScale);
        }


        // Sending to oneself skips the flight, so the sound plays now and the emoticon is shown on
        // the target photo directly.
        if (res.userId == res.targetUserId) {
          if (res.emoticon == "emoji_n7") {
            Master.audioAgent.PlayAudio("VC_Angry", 1f);
          } else if (res.emoticon == "emoji_n6") {
            Master.audioAgent.PlayAudio("VC_Hul", 1f);
          } else if (res.emoticon == "emoji_n5") {
            Master.audioAgent.PlayAudio("VC_Sad", 1f);
          } else if (res.emoticon == "emoji_n4") {
            Master.audioAgent.PlayAudio("VC_Smile", 1f);
          } else if (res.emoticon == "emoji_n3") {
            Master.audioAgent.PlayAudio("VC_Lovely", 1f);
          } else if (res.emoticon == "emoji_n8") {
            // emoji_n8 sits at (-5, 20) from the centre, the same offset the flight path in
            // EmotionMove uses.
            emoticon.anchoredPosition(-5, 20);
            Master.audioAgent.PlayAudio("EC_EmoticonMove", 1f);
          } else {
            Master.audioAgent.PlayAudio("EC_EmoticonMove", 1f);
          }

          // These two are removed at once and replaced by an animated prefab on the target photo.
          // Any other emoticon pulses between normal and 1.5x scale every 0.3 s until it is
          // destroyed 3 s later.
          if (res.emoticon.Equals("emoji_n12")){
            Master.StartCoroutine(EmotionRemove(emoticon,0f));
            GameObject emoji = Helper.PrefabLoad("Game/DirtyLookEmoji", targetChair.UserPhotoArea.gameObject);
            emoji.rectTransform().localPosition = Vector3.zero;
          } else if (res.emoticon.Equals("emoji_n13")) {
            Master.StartCoroutine(EmotionRemove(emoticon, 0f));
            GameObject emoji = Helper.PrefabLoad("Game/SlipperEmoji", targetChair.UserPhotoArea.gameObject);
            emoji.rectTransform().localPosition = Vector3.zero;
          } else {
            emoticon.transform.SetParent(targetChair.UserPhotoArea.transform);
            emoticon.localPosition(Vector2.zero);
            emoticon.rectTransform().DOScale(1.5f, 0.3f).SetLoops(-1, LoopType.Yoyo);
            Master.StartCoroutine(EmotionRemove(emoticon,3f));
          }
        } else {
          // A sent emoticon first appears on the sender's photo, then waits 0.3 s, flies for 0.5 s
          // and stays shown for 3 s before removal, about 3.8 s in all.
          emoticon.transform.SetParent(masterChair.UserPhotoArea.transform);
          emoticon.localPosition(Vector2.zero);
          Master.StartCoroutine(EmotionMove(emoticon, targetChair, res.emoticon));
        }
      }

      if (res.isSuccess == true) {
        return;
      }

    }

    /// <summary>
    /// Reparents to the target photo and tweens to its centre, or to the emoji_n8 offset, over 0.5
    /// s; emoji_n13 also spins two full turns. EmotionMoveDone starts right away and waits out the
    /// same 0.5 s itself.
    /// </summary>
    IEnumerator EmotionMove(GameObject emoticon, Chair targetChair, string emoji) {
      yield return new WaitForSeconds(0.3f);
      
      Master.audioAgent.PlayAudio("EC_EmoticonMove", 1f);
      emoticon.SetParent(targetChair.UserPhotoArea);
      var moveTo = Vector2.zero;
      if (emoji == "emoji_n8") {
        moveTo = new Vector2(-5, 20);
      }

      if (emoji.Equals("emoji_n13")) {
        emoticon.rectTransform().DORotate(new Vector3(0, 0, -720f), 0.5f, RotateMode.LocalAxisAdd);
        emoticon.rectTransform().DOAnchorPos(moveTo, 0.5f);
      } else {
        emoticon.rectTransform().DOAnchorPos(moveTo, 0.5f);
      }
      Master.StartCoroutine(EmotionMoveDone(emoticon, targetChair, emoji));
    }

    /// <summary>
    /// Runs once the flight has finished: plays the emoticon's voice clip, then makes the same
    /// prefab-or-pulse choice as the self-targeted path, using the default 3 s removal delay.
    /// </summary>
    IEnumerator EmotionMoveDone(GameObject emoticon, Chair targetChair, string emoji) {
      yield return new WaitForSeconds(0.5f);

      if (emoji == "emoji_n7") {
        Master.audioAgent.PlayAudio("VC_Angry", 1f);
      } else if (emoji == "emoji_n6") {
        Master.audioAgent.PlayAudio("VC_Hul", 1f);
      } else if (emoji == "emoji_n5") {
        Master.audioAgent.PlayAudio("VC_Sad", 1f);
      } else if (emoji == "emoji_n4") {
        Master.audioAgent.PlayAudio("VC_Smile", 1f);
      } else if (emoji == "emoji_n3") {
        Master.audioAgent.PlayAudio("VC_Lovely", 1f);
      }
      
      if (emoji.Equals("emoji_n12")) {
        Master.StartCoroutine(EmotionRemove(emoticon,0f));
        GameObject emojiObject = Helper.PrefabLoad("Game/DirtyLookEmoji", targetChair.UserPhotoArea.gameObject);
        emojiObject.rectTransform().localPosition = Vector3.zero;
      } else if (emoji.Equals("emoji_n13")) {
        Master.StartCoroutine(EmotionRemove(emoticon, 0f));
        GameObject emojiObject = Helper.PrefabLoad("Game/SlipperEmoji", targetChair.UserPhotoArea.gameObject);
        emojiObject.rectTransform().localPosition = Vector3.zero;
      } else {
        emoticon.rectTransform().localPosition = Vector3.zero;
        emoticon.rectTransform().DOScale(1.5f, 0.3f).SetLoops(-1, LoopType.Yoyo);
        Master.StartCoroutine(EmotionRemove(emoticon));
      }

    }

    /// <summary>
    /// Destroys the emoticon after durationTime seconds, and a delay of 0 still waits for the next
    /// frame.
    /// </summary>
    IEnumerator EmotionRemove(GameObject emoticon,float durationTime = 3f) {
      yield return new WaitForSeconds(durationTime);
      Object.DestroyImmediate(emoticon);
    }

  }
}
