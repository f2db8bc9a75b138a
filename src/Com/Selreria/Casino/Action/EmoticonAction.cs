/*
 * Shows an emoticon sent by one player to a target player, which may be the sender. The emoticon
 * image is built under the sender's user panel. For a self-target it plays its voice and animates
 * in place. For another target, EmotionMove flies it to the target, and EmotionMoveDone plays the
 * voice and finale once the flight ends. emoji_n12 and emoji_n13 are replaced at the end by a
 * prefab on the target's panel. Every other emoticon pulses and is destroyed after three seconds
 * by EmotionRemove.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;

namespace Com.Selreria.Casino.Action
{
    public class EmoticonAction : BaseAction
    {
        public EmoticonAction() : base() { }

        public override void Action(BaseMessage message)
        {
            base.Action(message);
            RES_Emoticon resMessage = message as RES_Emoticon;
            // The sender is looked up before the success check. A failed response creates nothing.
            Player fromPlayer = GameMaster.GetPlayer(resMessage.userId);

            if (!resMessage.isSuccess)
            {
                return;
            }

            Player targetPlayer = GameMaster.GetPlayer(resMessage.targetUserId);
            

            // The GameObject is named after the emoticon id, and its sprite is loaded from "Game/"
            // plus that id. It is added last under the sender's panel so it draws on top.
            GameObject emoticon = new GameObject(resMessage.emoticon);
            emoticon.tag = "Emoticon";
            emoticon.AddComponent<RectTransform>();
            emoticon.SetParent(fromPlayer.UserPanel, false);
            emoticon.transform.SetAsLastSibling();
            emoticon.AddComponent<UnityEngine.UI.Image>().sprite = Helper.ResourceLoad<Sprite>("Game/" + resMessage.emoticon);
            // emoji_n12 and emoji_n13 keep their sprite's native size at default scale. All others
            // are shown at double scale.
            if (resMessage.emoticon.Equals("emoji_n12") || resMessage.emoticon.Equals("emoji_n13"))
            {
                emoticon.GetComponent<UnityEngine.UI.Image>().SetNativeSize();
                emoticon.localScale(Helper.DefaultScale);
            }
            else
            {
                emoticon.localScale(new Vector3(2f, 2f, 2f));
            }

            // When the sender targets themself, the voice plays at once. Emoticons without a voice
            // of their own play the move sound, and emoji_n8 is offset to (-5, 20).
            if (resMessage.userId == resMessage.targetUserId)
            {
                if(resMessage.emoticon == "emoji_n7")
                {
                    Master.audioAgent.PlayAudio("VC_Angry");
                }else if(resMessage.emoticon == "emoji_n6")
                {
                    Master.audioAgent.PlayAudio("VC_Hul");
                }
                else if(resMessage.emoticon == "emoji_n5")
                {
                    Master.audioAgent.PlayAudio("VC_Sad");
                }else if(resMessage.emoticon == "emoji_n4")
                {
                    Master.audioAgent.PlayAudio("VC_Smile");
                }else if (resMessage.emoticon == "emoji_n3")
                {
                    Master.audioAgent.PlayAudio("VC_Lovely");
                }else if(resMessage.emoticon == "emoji_n8")
                {
                    emoticon.anchoredPosition(-5, 20);
                    Master.audioAgent.PlayAudio("EC_EmoticonMove");
                }else
                {
                    Master.audioAgent.PlayAudio("EC_EmoticonMove");
                }

                // Both prefab emoticons destroy the image object immediately and spawn their
                // prefab centred on the target panel.
                if (resMessage.emoticon.Equals("emoji_n12"))
                {
                    Master.StartCoroutine(EmotionRemove(emoticon, 0f));
                    GameObject obj = Helper.PrefabLoad("Game/DirtyLookEmoji",targetPlayer.UserPanel, false);
                    obj.rectTransform().localPosition = Vector3.zero;
                }else if (resMessage.emoticon.Equals("emoji_n13"))
                {
                    Master.StartCoroutine(EmotionRemove(emoticon, 0f));
                    GameObject obj =Helper.PrefabLoad("Game/SlipperEmoji", targetPlayer.UserPanel, false);
                    obj.rectTransform().localPosition = Vector3.zero;
                }
                else
                {
                    // The pulse loops forever between the current scale and 1.8 every 0.3 seconds,
                    // until EmotionRemove destroys the object three seconds later.
                    emoticon.rectTransform().DOScale(1.8f, 0.3f).SetLoops(-1, LoopType.Yoyo);
                    Master.StartCoroutine(EmotionRemove(emoticon, 3f));
                }
            }
            else
            {
                // For another target the whole sequence runs in coroutines. Wait 0.3s, fly 0.5s,
                // then pulse 3s, so a regular emoticon is removed about 3.8 seconds after arrival
                // of the response.
                Master.StartCoroutine(EmotionMove(emoticon, targetPlayer, resMessage.emoticon));
            }
        }
        /// <summary>
        /// Reparents the emoticon to the target's panel and tweens it to that panel's origin, or to
        /// (-5, 20) for emoji_n8. emoji_n13 also spins two full turns during the flight.
        /// </summary>
        IEnumerator EmotionMove(GameObject emoticon,Player targetPlayer, string emoji)
        {
            yield return new WaitForSeconds(0.3f);
            Master.audioAgent.PlayAudio("EC_EmoticonMove");
            emoticon.SetParent(targetPlayer.UserPanel);
            Vector2 tempV2 = Vector2.zero;
            if(emoji == "emoji_n8")
            {
                tempV2 = new Vector2(-5, 20);
            }
            if (emoji.Equals("emoji_n13"))
            {
                emoticon.rectTransform().DORotate(new Vector3(0f, 0f, -720f), 0.5f, RotateMode.LocalAxisAdd);
                emoticon.rectTransform().DOAnchorPos(tempV2, 0.5f);
            }
            else
            {
                emoticon.rectTransform().DOAnchorPos(tempV2, 0.5f);
            }
            // EmotionMoveDone starts as the tweens begin. Its 0.5-second wait matches the tween
            // length, so the voice and finale start on arrival.
            Master.StartCoroutine(EmotionMoveDone(emoticon, targetPlayer, emoji));
        }
        /// <summary>
        /// Mirrors the self-target finale on the target's panel, except that emoticons without a
        /// voice of their own play no sound here.
        /// </summary>
        IEnumerator EmotionMoveDone(GameObject emoticon, Player targetPlayer, string emoji)
        {
            yield return new WaitForSeconds(0.5f);
            if (emoji == "emoji_n7")
            {
                Master.audioAgent.PlayAudio("VC_Angry");
            }
            else if (emoji == "emoji_n6")
            {
                Master.audioAgent.PlayAudio("VC_Hul");
            }
            else if (emoji == "emoji_n5")
            {
                Master.audioAgent.PlayAudio("VC_Sad");
            }
            else if (emoji == "emoji_n4")
            {
                Master.audioAgent.PlayAudio("VC_Smile");
            }
            else if (emoji == "emoji_n3")
            {
                Master.audioAgent.PlayAudio("VC_Lovely");
            }

            if (emoji.Equals("emoji_n12"))
            {
                Master.StartCoroutine(EmotionRemove(emoticon, 0f));
                GameObject obj = Helper.PrefabLoad("Game/DirtyLookEmoji", targetPlayer.UserPanel, false);
                obj.rectTransform().localPosition = Vector3.zero;
            }
            else if (emoji.Equals("emoji_n13"))
            {
                Master.StartCoroutine(EmotionRemove(emoticon, 0f));
                GameObject obj = Helper.PrefabLoad("Game/SlipperEmoji", targetPlayer.UserPanel, false);
                obj.rectTransform().localPosition = Vector3.zero;
            }
            else
            {
                emoticon.rectTransform().DOScale(1.8f, 0.3f).SetLoops(-1, LoopType.Yoyo);
                Master.StartCoroutine(EmotionRemove(emoticon, 3f));
            }
        }
        /// <summary>
        /// Waits durationTime seconds, then destroys the emoticon immediately. A duration of 0
        /// still yields one frame before destruction.
        /// </summary>
        IEnumerator EmotionRemove(GameObject emoticon, float durationTime = 3f)
        {
            yield return new WaitForSeconds(durationTime);
            Object.DestroyImmediate(emoticon);
        }
    }
}
