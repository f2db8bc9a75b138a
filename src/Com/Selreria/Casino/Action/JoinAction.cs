/*
 * Rebuilds the table scene from a join reply. On success it stores the table settings in GameInfo
 * and registers the local player. It then creates a Player for every seated user, with hand cards
 * and melds, and finally lays out the deck, the dump pile and the pot chips. GameInfo.cardName is
 * assigned inside the seat loop and read afterwards when deck cards are drawn, so that order
 * matters. Any exception during the rebuild is logged and closes the game socket. On failure, two
 * known statuses show a notice whose OK closes the socket, and other statuses are only logged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;

using MODAL_TYPE = Com.Selreria.Casino.Common.MODAL_TYPE;
using UnityEngine.SceneManagement;

using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DarkTonic.MasterAudio;

namespace Com.Selreria.Casino.Action
{
	public class JoinAction : BaseAction
	{
		public JoinAction () : base()
		{
		}

		public override void Action (BaseMessage message)
		{
			base.Action (message);

			RES_Join res = message as RES_Join;

			// The join sound plays and GameInfo.isJoin is set before the try block, so both stay
			// set even if the rebuild below throws.
			if (res.isSuccess) {
				
				Master.audioAgent.PlayAudio ("EC_Join");
				GameInfo.isJoin = true;
				
				// Everything inside this try works on scene objects; a throw anywhere leaves the
				// table partly built, and the catch closes the socket.
				try {
					
					GameInfo.betChip = res.betChip;
					GameInfo.turnTime = res.turnTime;
					GameInfo.tableId = res.tableId;
					
					GameInfo.minUserChip = res.minUserChip;
					GameInfo.maxUserChip = res.maxUserChip;

					GameInfo.isMission = res.isMission;
					
					// Mission rooms swap both table backgrounds for the mission image and tint the
					// active background. The tutorial flag is written before the prefab loads, so
					// the popup appears at most once while that preference is kept.
					if (GameInfo.isMission) {

						//미션전용방에선 다음과 같은 튜토리얼
						if(UnityEngine.PlayerPrefs.GetString("Tutorial_Mission") != "OK"){
							UnityEngine.PlayerPrefs.SetString ("Tutorial_Mission", "OK");
							Helper.PrefabLoad("Prefabs/Popup/Mission_Tutorial_Panel", GameMaster.canvas, false);
						}

						GameMaster.BackgroundLeft.sprite = GameMaster.MissionRoomTableImage;
						GameMaster.BackgroundRight.sprite = GameMaster.MissionRoomTableImage;
						GameMaster.BackgroundActiveImage.GetComponent<Image>().color = new Color(255,216,0);
					}


					//나의 정보 추가
					Player myPlayer = new Player();
					// The local player gets only its id and chips from this reply and is added to
					// GameMaster before any seated user.
					myPlayer.userId = res.userId;
					myPlayer.userChip = res.userChip;
					myPlayer.chairNumber = int.MinValue;
					GameMaster.AddPlayer(myPlayer);
					GameMaster.ScoreText.gameObject.SetActive (false);



					
					//타인의 정보 추가
					if (res.tableUserInfoList.Count == 0) {
						// With nobody seated the method returns here, so the deck, dump pile and
						// pot below are not drawn for such a reply.
						return;
					}
					
					float x = 0;
					float y = 0;
					
					
					// Each seated user becomes a Player marked as sitting and is stored in the
					// local player's TablePlayers under its userId. A repeated id makes Add throw
					// and ends in the catch. The player is registered with GameMaster before its
					// hitter, turn, hand and meld state is drawn.
					foreach(TableUserInfo tableUserInfo in res.tableUserInfoList) {
						
						Player tablePlayer = new Player();
						tablePlayer.userId = tableUserInfo.userId;
						tablePlayer.name = tableUserInfo.name;
						tablePlayer.chairNumber = tableUserInfo.chairNumber;
						tablePlayer.userChip = tableUserInfo.userChip;
						tablePlayer.imageUrl = tableUserInfo.imageUrl;
						tablePlayer.IS_Sit = true;
						tablePlayer.IS_Vip = tableUserInfo.isPendant;
						tablePlayer.IS_Race = tableUserInfo.isRaceTicket;

						string cardName = string.Empty;

						// Back-card codes other than PLAIN keep their first two
						// underscore-separated parts, so A_B_C becomes A_B; a code with no
						// underscore makes codeParts[1] throw.
						if(tableUserInfo.backCardItemCode == "PLAIN"){
							cardName = "PLAIN";
						}
						else{
							string[] codeParts = tableUserInfo.backCardItemCode.Split('_');
							cardName = codeParts[0] + "_" + codeParts[1];
						}

						tablePlayer.cardName = (cardName);

						// Only the entry matching the logged-in user sets GameInfo.cardName, which
						// later picks the sprite for every deck card.
						if(tablePlayer.userId == UserInfo.userId){
							GameInfo.cardName = cardName;
						}
						
						GameMaster.GetPlayer(long.MinValue).SetTablePlayerPanelInfo(tablePlayer);
						myPlayer.TablePlayers.Add (tablePlayer.userId, tablePlayer);
						tablePlayer.PlayerInit();
						tablePlayer.UserIdText.text = tableUserInfo.userId.ToString();
						Helper.ImageLoad(tablePlayer.UserPicture, tablePlayer.imageUrl);
						GameMaster.AddPlayer(tablePlayer);

						//친 사람 표시	
						if (tableUserInfo.isHitter) {
							tablePlayer.HitterOn();	
						}
						//턴 표시
						if (tableUserInfo.isTurn) {
							tablePlayer.TurnOn(true, -1);
						}
						
						//소유 카드 셋팅
						SetHandCard (tableUserInfo, tablePlayer);
						
						//내려둔 카드 셋팅
						SetMeldCard (tableUserInfo, tablePlayer);

					}

					//덱 카드 펼치기.
					x = 35;
					y = 0;
					
					// Deck cards are placed left to right, with card i at x = 35 + (i - 1) * 18.5,
					// so the third card sits at 72. Each card sits in its own panel whose image is
					// hidden.
					for(int i = 1; i <= res.deckCardCount; i++){
						
						GameObject deck_card = UnityEngine.Object.Instantiate(Helper.ResourceLoad<GameObject>("Prefabs/Game/DeckCard"));
						deck_card.GetComponent<Image> ().sprite = Helper.ResourceLoad<Sprite>("Card/" + GameInfo.cardName);
						GameObject panel = UnityEngine.Object.Instantiate(Helper.ResourceLoad<GameObject>("Prefabs/Game/DeckCard_Panel"));
						panel.SetParent(GameMaster.DeckPanel);
						panel.anchoredPosition(x, y);
						panel.localScale(Helper.DefaultScale);
						panel.GetComponent<Image> ().enabled = false;
						deck_card.SetParent (panel);
						deck_card.localScale (Helper.DefaultScale);
						deck_card.anchoredPosition (42.3f, 0);
						
						x += 18.5f;
					}

					GameMaster.SetLastDeckCardCount(-1);
					
					//버려진 카드 표시
					string[] dump_cards = res.dumpCards.Split (new string[] {" "}, StringSplitOptions.RemoveEmptyEntries);

					// Dump cards land at random offsets within the dump panel less a 100-unit
					// margin; a 400 by 300 panel gives x in -150..150 and y in -100..100.
					float y2 = (GameMaster.DumpPanel.sizeDelta().y - 100) / 2;
					float x2 = (GameMaster.DumpPanel.sizeDelta().x - 100) / 2;

					foreach (string item in dump_cards) {

						x = UnityEngine.Random.Range(x2 * -1, x2);
						y = UnityEngine.Random.Range(y2 * -1, y2);

						GameObject panel = Helper.PrefabLoad ("Prefabs/Game/DumpCard_Panel", GameMaster.DumpPanel);
						panel.GetComponent<Image> ().enabled = false;
						panel.localScale (Helper.DefaultScale);
						panel.anchoredPosition (x, y);

						GameObject card = new GameObject (item);
						card.AddComponent<RectTransform> ();
						card.name = item;
						card.AddComponent<Image> ().sprite = Helper.ResourceLoad<Sprite>("Card/" + item);
						card.SetParent (panel.transform);
						card.localScale (Helper.DefaultScale);
						card.sizeDelta (Helper.CardSize);
						card.anchorMin (Helper.MiddleCenter);
						card.anchorMax (Helper.MiddleCenter);
						card.anchoredPosition (Vector2.zero);
						card.tag = "DumpCard";
						// Only a panel whose card equals lastDumpCard shows its image; if the same
						// code appears twice, both panels show it.
						if (item == res.lastDumpCard) {
							panel.GetComponent<Image> ().enabled = true;
						}

					}

					// Pot chips are drawn with the join's bet chip, and the pot list is then kept
					// in GameInfo.
					SetPot (res.potList, res.betChip);
					GameInfo.potList = res.potList;

				}
				catch (System.Exception e) {
					// Only the stack trace is logged, not the exception message.
					MasterAgent.Log("JoinAction Exception : " + e.StackTrace);
					Master.GameSocketClose();
				}
			}
			
			if (res.isSuccess) {
				return;
			}
			else {
				MasterAgent.Log ("ServerStatus ======> " + res.serverStatus);
				MasterAgent.Log ("ServerMessage ======> " + res.localeMessage);
				
				// TJOS2 and TJOS5 each show a localized notice whose OK callback closes the game
				// socket; any other failure status is only logged above.
				if (res.serverStatus == "TJOS2") {
					Helper.ShowModalPopup(ScriptLocalization.Get("game.joinMinChip"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, (bol) => {
						Master.GameSocketClose();
						return;
					});
				}
				else if (res.serverStatus == "TJOS5") {
					Helper.ShowModalPopup(ScriptLocalization.Get("game.tooHighChip"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, (bol) => {
						Master.GameSocketClose();
						return;
					});
				}
			}

			
		}
		
		/// <summary>
		/// Hand cards show the player's back-card sprite, numbered 1 to handCardCount, with seven
		/// to a row. Cards 1 to 7 sit at x 25 to 103 in steps of 13 with y 15. From card 8 the row
		/// restarts at 31.5 with y -10, so card 9 is at 44.5. A count of zero or less draws
		/// nothing.
		/// </summary>
		void SetHandCard(TableUserInfo item, Player tablePlayer) {
			if(item.handCardCount <= 0){
				return;
			}

			float x = 25f;
			float y = 15f;
			
			for (int i = 1; i <= item.handCardCount; i++) {
				GameObject card = UnityEngine.Object.Instantiate(Helper.ResourceLoad<GameObject>("Prefabs/Game/HandCard"));
				card.GetComponent<Image> ().sprite = Helper.ResourceLoad<Sprite>("Card/" + tablePlayer.cardName);
				card.GetComponentInChildren<Text>().text = i.ToString();
				card.SetParent (tablePlayer.HandCardPanel);
				card.sizeDelta (Helper.MinCardSize);
				card.localScale (Helper.DefaultScale);
				card.anchorMin(Helper.MiddleLeft);
				card.anchorMax(Helper.MiddleLeft);

				if (i > 7) {
					x = 31.5f + (i - 8) * 13;
					y = -10f;
				}
				
				card.anchoredPosition (x, y);
				x += 13;
			}
		}
		
		/// <summary>
		/// Each comma-separated meld becomes a transparent panel tagged MeldPanel that holds its
		/// space-separated cards. Panels stack along the player's side, placed after the total size
		/// of the panels already found, and a sort is queued once all melds are built.
		/// </summary>
		void SetMeldCard(TableUserInfo item, Player tablePlayer) {

			if(string.IsNullOrEmpty(item.meldCards)){
				return;
			}

			float x = 0;
			float y = 0;
			
			string[] meld_card_list = item.meldCards.Split (new string[] {","}, StringSplitOptions.RemoveEmptyEntries);
			
			for (int i = 0; i < meld_card_list.Length; i++) {
				// The tag search runs inside the loop, so panels created for earlier melds count
				// when placing and naming the next one; the name uses that count plus one.
				GameObject[] meldPanelArray = tablePlayer.MeldPanel.findGameObjectsWithTag("MeldPanel"); 
				
				string[] card_list = meld_card_list [i].Split (new string[] {" "}, StringSplitOptions.RemoveEmptyEntries);
				
				int len = meldPanelArray.Length + 1;
				float rotate = 0;
				Color color = new Color(255, 255, 255, 0);
				GameObject meld_panel = new GameObject("Meld_" + tablePlayer.chairNumber + "_" + len);
				meld_panel.AddComponent<RectTransform>();
				meld_panel.AddComponent<DropObject>();
				meld_panel.AddComponent<Image>().color = color;
				meld_panel.tag = "MeldPanel";
				meld_panel.SetParent(tablePlayer.MeldPanel);
				meld_panel.localScale(Helper.DefaultScale);
				
				//다른 유저 멜드카드 표시
				if (tablePlayer.position != PLAYER_POSITION.CENTER) {
					// Side players stack melds vertically: a meld of n cards is n * 35 + 40 tall,
					// so three cards give 145, and the first panel is centred at y -72.5 from the
					// top anchor.
					float my_height = card_list.Length * 35 + 40;
					x = 0;
					y = 0;
					if (tablePlayer.position == PLAYER_POSITION.LEFT) {
						rotate = 270;
						x = -50;
					}
					else if (tablePlayer.position == PLAYER_POSITION.RIGHT) {
						rotate = 90;
						x = 50;
					}
					
					if (meldPanelArray.Length == 0) {
						y = my_height / 2 * -1;
					}
					else {
						// Later panels go below the summed heights of the earlier ones; with one
						// 145-tall panel above, a two-card panel (110 tall) is centred at y -200.
						float prevHeight = 0;
						foreach (GameObject item1 in meldPanelArray) {
							prevHeight += Mathf.Abs(item1.sizeDelta().y);
						}
						
						y = (prevHeight + (my_height / 2)) * -1;
					}
					
					meld_panel.sizeDelta(96, my_height);
					meld_panel.anchorMin(Helper.TopCenter);
					meld_panel.anchorMax(Helper.TopCenter);
					meld_panel.anchoredPosition(x, y);
					
					// Cards start 37 units from the anchor and step by 35. Left players anchor at
					// the top and run downward with a 270-degree rotation; right players anchor at
					// the bottom and run upward with a 90-degree rotation.
					y = 37;
					foreach (string card in card_list) {
						GameObject item2 = new GameObject(card);
						item2.AddComponent<RectTransform>();
						item2.AddComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + card);
						item2.AddComponent<Button>();
						item2.name = card;
						item2.SetParent(meld_panel);
						item2.sizeDelta(Helper.MeldCardSize);
						item2.localScale(Helper.DefaultScale);
						item2.rectTransform().Rotate(0, 0, rotate);
						
						if (tablePlayer.position == PLAYER_POSITION.LEFT) {
							item2.anchorMin(Helper.TopCenter);
							item2.anchorMax(Helper.TopCenter);
							item2.anchoredPosition(0, y * -1);
						}
						else if (tablePlayer.position == PLAYER_POSITION.RIGHT) {
							item2.anchorMin(Helper.BottomCenter);
							item2.anchorMax(Helper.BottomCenter);
							item2.anchoredPosition(0, y * 1);
						}
						
						y += 35;
					}
				}
				else {
					meld_panel.anchorMin(Helper.MiddleLeft);
					meld_panel.anchorMax(Helper.MiddleLeft);

					// The centre player's melds run left to right: width is n * 35 + 40, and the
					// first panel is centred at half its width. Later panels go after the summed
					// widths, and cards inside start at x 37 and step by 35.
					float my_width = card_list.Length * 35 + 40;
					x = 0;
					

					meld_panel.sizeDelta(my_width, 96);
					
					if (meldPanelArray.Length == 0) {
						x = (my_width / 2);
					}
					else {
						float prevWidth = 0;
						foreach (GameObject item1 in meldPanelArray) {
							prevWidth += item1.sizeDelta().x;
						}
						
						x = (prevWidth + (my_width / 2));
					}
					
					meld_panel.anchoredPosition(x, 0);
					
					x = 37;
					
					foreach (string card in card_list) {
						GameObject item2 = new GameObject(card);
						item2.AddComponent<RectTransform>();
						item2.AddComponent<Button>();
						item2.AddComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + card);
						item2.SetParent(meld_panel);
						item2.anchorMin(Helper.MiddleLeft);
						item2.anchorMax(Helper.MiddleLeft);
						item2.sizeDelta(Helper.MeldCardSize);
						item2.localScale(Helper.DefaultScale);
						item2.anchoredPosition(x, 0);
						
						x += 35;
					}
				}
			}
			
			//멜드패널 재정렬
			Master.StartCoroutine(SetMeldPanelSort(tablePlayer.MeldPanel.tag));
		}

		/// <summary>
		/// Waits 0.3 seconds of scaled game time, then asks GameMaster to sort using the meld
		/// container's tag; it runs through Master.StartCoroutine.
		/// </summary>
		IEnumerator SetMeldPanelSort(string tag) {
			yield return new WaitForSeconds(0.3f);
			GameMaster.MeldPanelSort(tag);
		}

		/// <summary>
		/// Each active pot is drawn as chip prefabs named by the bet value, one fewer than chip /
		/// betChip. A 500 pot at bet 100 gives total 5 and four chips, and a pot below twice the
		/// bet gives none. A betChip of 0 throws DivideByZeroException, which the caller's catch
		/// handles.
		/// </summary>
		void SetPot(List<Pot> potList, long betChip) {
			
			float x = 0;
			float y = 0;
			
			foreach (Pot item in potList) {
				if (!item.active) continue;
				
				long total = item.chip / betChip;
				
				for (int j = 1; j < total; j++) {
					GameObject chip = UnityEngine.Object.Instantiate(Helper.ResourceLoad<GameObject>("Prefabs/Game/chip_" + betChip));
					chip.SetParent(GameMaster.PotPanel);
					chip.localScale(Helper.DefaultScale);
					
					chip.localScale(Helper.DefaultScale);
					
					// Each chip's random position stays within half the pot panel's width less 25,
					// and half its height less 10, of the anchor on either side.
					float maxX = GameMaster.PotPanel.sizeDelta().x / 2 - 25;
					float maxY = GameMaster.PotPanel.sizeDelta().y / 2 - 10;
					
					x = UnityEngine.Random.Range(maxX * -1, maxX);
					y = UnityEngine.Random.Range(maxY * -1, maxY);
					
					chip.anchoredPosition(x, y);
				}
			}
		}
	}
}
