/*
 * Handles the server's reply to a meld, where a player puts a new card combination on the board.
 * GameInfo.isMeld is set while the reply is processed and cleared again on each return path. On
 * failure the local player's cards are restored, and when the local player succeeds only the
 * mission cards and score total are updated. For other players the code builds a new transparent
 * meld object under the player's meld panel, placed after the existing melds. It destroys one hand
 * card per melded card and creates a card button for each comma-separated code in cardInfo. Side
 * seats stack the meld vertically, rotated 270 on the left and 90 on the right, and the center
 * seat lays melds out horizontally and re-sorts them after 0.1 s.
 */
using System.Collections;
using System.Collections.Generic;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;
using UnityEngine;
using UnityEngine.UI;

namespace Com.Selreria.Casino.Action
{
    public class MeldAction : BaseAction
    {
        public MeldAction()
        {
        }

        public override void Action(BaseMessage message)
        {
            base.Action(message);

			// 멜드하면 이제 레이오프 못하게 막음!
			GameInfo.isMeld = true;
            // The message is cast to RES_Meld, and userId selects the player who melded.
            RES_Meld resMessage = message as RES_Meld;
            Player player = GameMaster.GetPlayer(resMessage.userId);

			MasterAgent.Log("MeldAction ::::::::::::::::::::::::::::::::::::: " + message.isSuccess);

            if (!message.isSuccess)
            {
                GameInfo.isMeld = false;
                if (resMessage.userId == UserInfo.userId)
                {
                    GameMaster.SetCardRestore(resMessage, ACTION_STATE.MELD);
                }
                return;
            }

            Debug.Log("GameInfo.isMission : " + GameInfo.isMission);
      		Debug.Log("!string.IsNullOrEmpty(resMessage.missionCards : " + !string.IsNullOrEmpty(resMessage.missionCards));
            Debug.Log ("resMessage.userId : " + resMessage.userId);
            Debug.Log ("UserInfo.userId : " + UserInfo.userId);
			// Mission cards are activated only for a local meld with a non-empty missionCards
			// string, which is split on single spaces.
			if(GameInfo.isMission &&
        	!string.IsNullOrEmpty(resMessage.missionCards) && resMessage.userId == UserInfo.userId)
			{
                
				Debug.Log("=================================== 멜드 미션 카드 액티브 시킴 =========================");
				string[] missionCards = resMessage.missionCards.Split(' ');
                GameMaster.Mission.GetComponent<MissionPopup>().ActivateCard(missionCards);
			}

            // 남이 멜드하는 경우에 분기
            if (UserInfo.userId == resMessage.userId)
			{
				// For a local meld the flag is cleared and only the score total from jumsu is
				// applied, so no board objects are built here.
				GameInfo.isMeld = false;
                player.SetCardTotal(resMessage.jumsu);
                return;
            }

            Master.audioAgent.PlayAudio("EC_DumpMeldLayoff", 1f);

            player.MeldOn();

            // 멜드패널에 멜드 갯수 확인 후 멜드 패널 생성
			GameObject[] meldPanels = player.MeldPanel.findGameObjectsWithTag("MeldPanel");
            // The new meld is numbered one past the count of children tagged "MeldPanel", so with
            // two existing melds the name is "Meld_<chair>_3". LayoffAction finds melds by this
            // name.
            int meldCnt = meldPanels.Length + 1;

            // cardInfo is split on commas with empty entries kept, so the number of pieces sets
            // both the meld size and how many hand cards are removed.
            string[] cards = resMessage.cardInfo.Split(new string[] { "," }, System.StringSplitOptions.None);
            float rotation = 0;
            float add = 0;
            // For the left and right seats, add shifts the meld sideways by -50 or +50 and
            // rotation turns each card to face that seat.
            if (player.position == PLAYER_POSITION.LEFT)
            {
                rotation = 270;
                add = -50;
            }
            else if (player.position == PLAYER_POSITION.RIGHT)
            {
                rotation = 90;
                add = 50;
            }


            // Alpha 0 makes the meld's backing Image invisible while keeping the component on the
            // object.
            Color color = new Color(255, 255, 255, 0);

            string meldName = "Meld_" + resMessage.chairNumber + "_" + meldCnt;

            // 보드에 배치될 카드셋
            GameObject meld = new GameObject(meldName);
            meld.AddComponent<RectTransform>();
            meld.AddComponent<DropObject>();
            meld.AddComponent<Image>().color = color;
            meld.tag = "MeldPanel";
            meld.SetParent(player.MeldPanel.gameObject);
            meld.localScale(Helper.DefaultScale);

            if (player.position != PLAYER_POSITION.CENTER)
            {
                // Each card takes 35 units plus 40 of padding, so 3 cards give 145. On side seats
                // this is applied as the meld's height through sizeDelta(96, width).
                float width = cards.Length * 35 + 40;
                float x = 0;

                if (meldPanels.Length == 0)
                {
                    // The first meld is centered one half-length below the top anchor, at -72.5
                    // for 3 cards. Later melds also skip the summed heights of the existing melds,
                    // so one existing 145-unit meld gives -(145+72.5) = -217.5.
                    x = (width / 2f) * -1;
                }
                else
                {
                    float height = 0;
                    foreach (GameObject meldPanel in meldPanels)
                    {
						height += Mathf.Abs(meldPanel.sizeDelta().y);
                    }

                    x = (height + (width / 2f)) * -1;
                }

                meld.anchorMin(Helper.TopCenter);
                meld.anchorMax(Helper.TopCenter);
                meld.sizeDelta(96, width);
                meld.anchoredPosition(add, x);

                Button[] currentCardList = player.HandCardPanel.GetComponentsInChildren<Button>();

                // Cards are placed along the meld at 37, 72, 107 and so on, multiplied by -1 on
                // the left side so they run downward.
                x = 37;
                float mul = (player.position == PLAYER_POSITION.LEFT) ? -1 : 1;
                foreach (string cardPath in cards)
                {
                    // 플레이어 패널에서 맨 마지막 카드를 삭제 시킨다
                    Object.DestroyImmediate(player.GetLastHandCard());

                    GameObject card = new GameObject(cardPath);
                    {
                        card.name = cardPath;
                        card.AddComponent<RectTransform>();
                        card.AddComponent<Button>();
                        card.AddComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + cardPath);
                    }

                    card.SetParent(meld);
                    card.rectTransform().eulerAngles = Vector3.zero;
                    card.anchorMin((player.MeldPanel.tag == "LeftPlayerMeld") ? Helper.TopCenter : Helper.BottomCenter);
                    card.anchorMax((player.MeldPanel.tag == "LeftPlayerMeld") ? Helper.TopCenter : Helper.BottomCenter);
                    card.sizeDelta(Helper.MeldCardSize);
                    card.localScale(Helper.DefaultScale);
                    // The rotation is set after the euler angles were zeroed, so each card ends up
                    // turned by exactly 270 or 90 degrees.
                    card.transform.eulerAngles = new Vector3(0, 0, rotation);
                    card.anchoredPosition(0, x * mul);
                    x += 35;
                }
            }
            else
            {
                // For the center seat the first meld's left edge is at half its width, and later
                // melds start after the summed widths of the existing melds.
                meld.anchorMin(Helper.MiddleLeft);
                meld.anchorMax(Helper.MiddleLeft);

                float width = cards.Length * 35 + 40;
                add = 0;
                meld.sizeDelta(width, 96);
                if (meldPanels.Length == 0)
                {
                    add = (width / 2);
                }
                else
                {
                    float height = 0;
                    foreach (GameObject meldPanel in meldPanels)
                    {
                        height += meldPanel.sizeDelta().x;
                    }

                    add = (height + (width / 2));
                }

                meld.anchoredPosition(add, 0);

                add = 37;
                Button[] currentCardList = player.HandCardPanel.GetComponentsInChildren<Button>();



                // idx walks backward from the last hand button, destroying one per melded card, so
                // the hand must hold at least as many buttons as cardInfo has entries.
                int idx = currentCardList.Length - 1;

                foreach (string cardPath in cards)
                {
                    Object.DestroyImmediate(currentCardList[idx].gameObject);

                    GameObject card = new GameObject(cardPath);
                    {
                        card.name = cardPath;
                        card.AddComponent<RectTransform>();
                        card.AddComponent<Button>();
                        card.AddComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + cardPath);
                    }

                    card.SetParent(meld);
                    // No anchored position is set for these cards here. The panel sort starts 0.1
                    // s later.
                    card.anchorMin(Helper.MiddleLeft);
                    card.anchorMax(Helper.MiddleLeft);
                    card.sizeDelta(Helper.MeldCardSize);
                    card.localScale(Helper.DefaultScale);
                    add += 35;
                    idx--;
                }
                Master.StartCoroutine(SetMeldPanelSort(player.MeldPanel.tag));
            }

            Master.audioAgent.PlayAudio("VC_Meld", 1f);
            player.SetHandCardCount(true);
            GameInfo.isMeld = false;

        }

        /// <summary>
        /// The 0.1 s wait lets the new meld and its cards enter the hierarchy before GameMaster
        /// sorts the panel named by the tag.
        /// </summary>
        private IEnumerator SetMeldPanelSort(string tag)
        {
            yield return new WaitForSeconds(0.1F);
            GameMaster.MeldPanelSort(tag);
        }
    }

}
