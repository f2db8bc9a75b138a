/*
 * Rebuilds the whole table view from a successful rejoin reply. A RES_Join message is read into
 * GameInfo settings and a fresh local player with its hand; the deck, dump pile, each listed
 * user's seat, turn, hand backs and melds, any mission state and the pot chips are then redrawn
 * from the message. Action drives the flow and calls SetHandCard and SetMeldCard once per opponent
 * or user, and SetPot once for the pot; SetMeldCard schedules SetMeldPanelSort as a coroutine on
 * Master. The local player must exist and hold its hand cards before the table loop, because that
 * loop compares every user against it and lifts its hand card objects for meld choices. Any
 * exception during the rebuild is logged and the game socket is closed.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using System;
using System.Collections;
using System.Collections.Generic;
using Tweener = DG.Tweening.Tweener;
using UnityEngine;
using UnityEngine.UI;

namespace Com.Selreria.Casino.Action
{
    /// <summary>
    /// Handles the rejoin reply by redrawing table visuals straight from one message; it keeps no
    /// fields of its own, so every value it needs comes from the message, GameInfo or GameMaster.
    /// </summary>
    public class GameReconnectAction : BaseAction
    {
        public GameReconnectAction() { }

        /// <summary>
        /// Expects message to be a RES_Join and returns right after the base call when isSuccess is
        /// false, so a failed rejoin leaves the current screen untouched.
        /// </summary>
        public override void Action(BaseMessage message)
        {
            base.Action(message);
            RES_Join item = message as RES_Join;
            if (!item.isSuccess) return;           
            // The rebuild is wrapped as a whole: any exception, including a failed cast, a missing
            // player or a malformed card string, ends in the catch below, which logs the stack
            // trace and closes the game socket instead of leaving a half-drawn table.
            try
            {
                Master.NetworkPanel.SetActive(false);               
                // Table settings are copied first so that later steps (deck sprite, pot chip
                // prefab, turn handling) read values from this reply.
                GameInfo.isJoin = true;
                GameInfo.betChip = item.betChip;
                GameInfo.turnTime = item.turnTime;
                GameInfo.tableId = item.tableId;
                GameInfo.minUserChip = item.minUserChip;
                GameInfo.maxUserChip = item.maxUserChip;
                SelreriaChain.SetActive(GameMaster.DrawButton, item.isDraw);
                // The local player is rebuilt from scratch at CENTER, and GetPlayers is cleared
                // before it is added, so no player object from before the reconnect remains
                // registered.
                Player player = new Player();
                player.userId = item.userId;
                player.userChip = item.userChip;
                player.chairNumber = item.chairNumber;
                player.position = PLAYER_POSITION.CENTER;
                player.SetCardTotal(item.jumsu);
                player.IS_Sit = true;
                GameMaster.GetPlayers.Clear();
                GameMaster.AddPlayer(player);
                GameMaster.ScoreText.gameObject.SetActive(true);
                GameMaster.SortPanel.SetActive(true);
                SelreriaChain.SetActive(GameMaster.SuitSortButton, true);
                // Old hand buttons, card dictionaries and choice cards are cleared and every
                // pick/turn flag is reset, so the turn step later sets these flags from this reply
                // alone.
                SelreriaChain.Destory(player.HandCardPanel.GetComponentsInChildren<Button>());
                player.handCards.cards.Clear();
                player.handCards.cardsGameObject.Clear();
                player.handCards.GetChoiceCards.Clear();
                player.IS_Pick = false;
                player.IS_PickDump = false;
                player.IS_PickDumpCardEnabled = false;
                player.IS_Turn = false;           
                // First pass over users: only the local player's entry is used, to set the back
                // card name on the player and in GameInfo before the deck is drawn with it.
                foreach (TableUserInfo user in item.tableUserInfoList)
                {
                    if (user.userId == player.userId)
                    {
                        string cardName = string.Empty;
                        // "PLAIN" is kept as is; any other code keeps its first two underscore
                        // parts, e.g. "X_Y_Z" gives "X_Y". A code with fewer than two parts makes
                        // temp[1] throw, which the outer catch handles.
                        if (user.backCardItemCode == "PLAIN")
                        {
                            cardName = "PLAIN";
                        }
                        else
                        {
                            string[] temp = user.backCardItemCode.Split('_');
                            cardName = temp[0] + "_" + temp[1];
                        }
                        player.cardName = cardName;
                        GameInfo.cardName = cardName;
                    }
                }
                // The hand is a space separated card list; RemoveEmptyEntries drops extra spaces,
                // and an empty string adds no cards. The card total is set again afterwards so it
                // reflects the cards just added.
                string[] handCard = item.handCards.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string a in handCard)
                {
                    player.handCards.AddCard(a, false);
                }
                player.SetCardTotal(item.jumsu);
                // With no table users the method stops here, before the deck, dump pile, pot and
                // mission are drawn, and the isReconnection reset at the end is skipped too.
                if (item.tableUserInfoList.Count == 0) return;
                float x = 0f; float y = 0f;
                GameInfo.potList = item.potList;               
                x = 35f;
                y = 0f;
                SelreriaChain.Clear(GameMaster.DeckPanel);
                // Deck spacing depends on size: more than 15 cards are packed 18.5 apart, fewer
                // are spread 34.5 apart. With 20 cards the last panel sits at 35 + 19 × 18.5 =
                // 386.5; with 10 cards at 35 + 9 × 34.5 = 345.5.
                float slope = item.deckCardCount > 15 ? 18.5f : 34.5f;
                for (int i = 1; i <= item.deckCardCount; i++)
                {
                    // Each deck card is a DeckCard image with the current back sprite, placed 42.3
                    // to the right inside its own DeckCard_Panel whose Image is hidden.
                    GameObject handCardItem = GameObject.Instantiate(Helper.ResourceLoad<GameObject>("Prefabs/Game/DeckCard"));
                    handCardItem.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + GameInfo.cardName);
                    GameObject deckCardPanel = GameObject.Instantiate(Helper.ResourceLoad<GameObject>("Prefabs/Game/DeckCard_Panel"));
                    SelreriaChain.SetParent(deckCardPanel, GameMaster.DeckPanel);
                    SelreriaChain.anchoredPosition(deckCardPanel, x, y);
                    SelreriaChain.localScale(deckCardPanel, Helper.DefaultScale);
                    deckCardPanel.GetComponent<Image>().enabled = false;
                    SelreriaChain.SetParent(handCardItem, deckCardPanel);
                    SelreriaChain.localScale(handCardItem, Helper.DefaultScale);
                    SelreriaChain.anchoredPosition(handCardItem, 42.3f, 0f);
                    x += slope;
                }
                GameMaster.SetLastDeckCardCount(item.deckCardCount);
                // Dump cards are scattered at random inside the dump panel with a 50 unit inset
                // per side: Dumpx is half of width minus 100, so a 400 wide panel gives x in
                // [-150, 150].
                string[] dumpCard = item.dumpCards.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                float Dumpy = (SelreriaChain.sizeDelta(GameMaster.DumpPanel).y - 100f) / 2f;
                float Dumpx = (SelreriaChain.sizeDelta(GameMaster.DumpPanel).x - 100f) / 2f;
                SelreriaChain.findGameObjectsWithTag(GameMaster.DumpPanel, "DumpCardPanel");
                SelreriaChain.Clear(GameMaster.DumpPanel);
                // Remembers the dump card whose name equals lastDumpCard; if that name occurs more
                // than once, the later one wins. It stays null when no card matches.
                GameObject lastDumpCardObject = null;
                foreach (string d in dumpCard)
                {
                    x = UnityEngine.Random.Range(Dumpx * -1f, Dumpx);
                    y = UnityEngine.Random.Range(Dumpy * -1f, Dumpy);
                    GameObject dumpPanel = Helper.PrefabLoad("Prefabs/Game/DumpCard_Panel", GameMaster.DumpPanel, false);
                    dumpPanel.GetComponent<Image>().enabled = false;
                    SelreriaChain.localScale(dumpPanel, Helper.DefaultScale);
                    SelreriaChain.anchoredPosition(dumpPanel, x, y);
                    // Dump cards are built in code, named after their card string so the matching
                    // Card/ sprite loads, set to CardSize, centred in their panel and tagged
                    // DumpCard.
                    GameObject DumpCardItem = new GameObject(d);
                    DumpCardItem.AddComponent<RectTransform>();
                    DumpCardItem.name = d;
                    DumpCardItem.AddComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + d);
                    SelreriaChain.SetParent(DumpCardItem, dumpPanel);
                    SelreriaChain.localScale(DumpCardItem, Helper.DefaultScale);
                    SelreriaChain.sizeDelta(DumpCardItem, Helper.CardSize);
                    SelreriaChain.anchorMin(DumpCardItem, Helper.MiddleCenter);
                    SelreriaChain.anchorMax(DumpCardItem, Helper.MiddleCenter);
                    SelreriaChain.anchoredPosition(DumpCardItem, Vector2.zero);
                    DumpCardItem.tag = "DumpCard";
                    if (d == item.lastDumpCard)
                    {
                        lastDumpCardObject = DumpCardItem;
                        // The last dump card's panel Image is shown only while neither a deck pick
                        // nor a dump pick has happened in the current turn.
                        if (!item.isPick && !item.isDumpPick)
                        {
                            dumpPanel.GetComponent<Image>().enabled = true;                           
                        }
                    }
                }
                // Second pass over users: the local entry updates the existing player, while every
                // other entry becomes a new seated Player passed to SetTablePlayerPanelInfo.
                // GameInfo.cardName changes here only for "PLAIN"; for other codes it keeps the
                // value set in the first pass, which was derived the same way.
                foreach (TableUserInfo ui in item.tableUserInfoList)
                {
                    Player tablePlayer = null;
                    if (ui.userId == player.userId)
                    {
                        tablePlayer = player;
                        tablePlayer.name = ui.name;
                        tablePlayer.chairNumber = ui.chairNumber;
                        tablePlayer.userChip = ui.userChip;
                        tablePlayer.imageUrl = ui.imageUrl;
                        tablePlayer.IS_Vip = ui.isPendant;
                        tablePlayer.IS_Race = ui.isRaceTicket;
                        if (ui.backCardItemCode.Equals("PLAIN"))
                        {
                            tablePlayer.cardName = "PLAIN";
                            GameInfo.cardName = "PLAIN";
                        }
                        else
                        {
                            string[] temp = ui.backCardItemCode.Split('_');
                            tablePlayer.cardName = temp[0] + "_" + temp[1];
                        }
                    }
                    else
                    {
                        tablePlayer = new Player();
                        tablePlayer.userId = ui.userId;
                        tablePlayer.name = ui.name;
                        tablePlayer.chairNumber = ui.chairNumber;
                        tablePlayer.userChip = ui.userChip;
                        tablePlayer.imageUrl = ui.imageUrl;
                        tablePlayer.IS_Vip = ui.isPendant;
                        tablePlayer.IS_Race = ui.isRaceTicket;
                        if (ui.backCardItemCode.Equals("PLAIN"))
                        {
                            tablePlayer.cardName = "PLAIN";
                        }
                        else
                        {
                            string[] temp = ui.backCardItemCode.Split('_');
                            tablePlayer.cardName = temp[0] + "_" + temp[1];
                        }
                        tablePlayer.IS_Sit = true;
                        player.SetTablePlayerPanelInfo(tablePlayer);
                    }
                    MasterAgent.Log("GameReconnectionAction =  " + item.chairNumber + " : " + ui.chairNumber);
                    GameMaster.AddPlayer(tablePlayer);
                    tablePlayer.UserChipText.text = Helper.FormatComma(ui.userChip, 0);
                    tablePlayer.userChip = ui.userChip;
                    // TablePlayers is keyed by userId, so PlayerInit, the id text and the picture
                    // load run only the first time a user is added; a repeated user is updated but
                    // not re-initialised.
                    if (!player.TablePlayers.ContainsKey(tablePlayer.userId))
                    {
                        player.TablePlayers.Add(tablePlayer.userId, tablePlayer);
                        tablePlayer.PlayerInit();                        
                        tablePlayer.UserIdText.text = ui.userId.ToString();
                        Helper.ImageLoad(tablePlayer.UserPicture, tablePlayer.imageUrl);
                    }                    
                    if (ui.isHitter)
                    {
                        tablePlayer.HitterOn();
                    }
                    else
                    {
                        tablePlayer.HitterOff();
                    }
                    // Whoever holds the turn gets TurnOn with the remaining time from the reply.
                    // For the local player, IS_Pick is set when it is the hitter in round 1 or
                    // when a deck or dump pick already happened this turn.
                    if (ui.isTurn)
                    {
                        GameMaster.GetPlayer(tablePlayer.userId).TurnOn(true, ui.remainTurnTime);
                        if (tablePlayer.userId == player.userId)
                        {                            
                            if (item.hitterUserId == player.userId && item.roundCount == 1) player.IS_Pick = true;
                            if (item.isPick || item.isDumpPick) player.IS_Pick = true;
                            player.IS_Turn = true;
                            player.IS_PickDump = item.isDumpPick;
                            player.pickDumpCard = item.pickDumpcard;
                            player.IS_PickDumpCardEnabled = item.isPickDumpCardEnabled;
                            // When taking the dump card is allowed but not yet done, the last dump
                            // card becomes draggable and shining, and the hand cards that can meld
                            // with it are lifted.
                            if (player.IS_PickDumpCardEnabled && !player.IS_PickDump)
                            {
                                lastDumpCardObject.AddComponent<CanvasGroup>().blocksRaycasts = true;
                                lastDumpCardObject.AddComponent<DumpDrag>();
                                lastDumpCardObject.AddComponent<ComponentShine>();
                                lastDumpCardObject.GetComponent<ComponentShine>().Speed = 1.8f;
                                lastDumpCardObject.GetComponent<ComponentShine>().OscillationDelay = 1.0f;
                                lastDumpCardObject.GetComponent<ComponentShine>().ShineSprite = Helper.ResourceLoad<Sprite>("Image/Common/Shine Texture");

                                // meldAbleCards holds comma separated groups of space separated
                                // cards, e.g. "a b c,d e f" gives two groups. A card already
                                // tagged CardChoice is skipped, so a card shared by two groups is
                                // lifted and recorded once.
                                string[] meldCardsTemp = item.meldAbleCards.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                                if (meldCardsTemp != null && meldCardsTemp.Length > 0)
                                {
                                    foreach (string meldCard in meldCardsTemp)
                                    {
                                        string[] cardName = meldCard.Split(new string[] { " " }, StringSplitOptions.None);
                                        foreach (string card in cardName)
                                        {
                                            GameObject cardObject = null;                                                                                     
                                            // The try is per card, so one failing card logs its
                                            // stack trace and group and the loop moves on to the
                                            // next card.
                                            try
                                            {
                                                if (player.handCards.cardsGameObject.ContainsKey(card))
                                                {
                                                    cardObject = player.handCards.cardsGameObject[card];
                                                    if (cardObject.tag == "CardChoice") continue;
                                                    // The card's position, rotation, sibling index, suit
                                                    // and rank are captured before it is moved up to y =
                                                    // 75, keyed by card name in GetChoiceCards.
                                                    Hashtable cardHash = new Hashtable();
                                                    cardHash.Add("position", cardObject.transform.position);
                                                    cardHash.Add("object", cardObject);
                                                    cardHash.Add("suit", player.handCards.cards[cardObject.name].suit);
                                                    cardHash.Add("rank", player.handCards.cards[cardObject.name].rank);
                                                    cardHash.Add("rotation", SelreriaChain.rectTransform(cardObject).rotation);
                                                    cardHash.Add("cardName", cardObject.name);
                                                    cardHash.Add("siblingIndex", cardObject.transform.GetSiblingIndex());
                                                    player.handCards.GetChoiceCards.Add(cardObject.name, cardHash);
                                                    cardObject.tag = "CardChoice";
                                                    cardObject.AddComponent<DragObject>();
                                                    SelreriaChain.anchoredPosition(cardObject, SelreriaChain.anchoredPosition(cardObject).x, 75f);
                                                }
                                            }
                                            catch(System.Exception excepetion)
                                            {
                                                MasterAgent.Log("GameReconnectAction System.Exception : " + excepetion.StackTrace);
                                                MasterAgent.Log("GameReconnectAction meldCards : " + meldCard);
                                            }
                                        }
                                    }
                                }
                            }

                            // In the "DRAW" state the draw panel is shown and GameInfo.isDraw is
                            // set, but only for the local player while it holds the turn.
                            if (item.tongitState == "DRAW")
                            {
                                GameMaster.DrawActionPanel.SetActive(true);
                                GameInfo.isDraw = true;
                            }
                        }
                    }
                    else
                    {
                        tablePlayer.TurnOff();
                    }
                    if (ui.isLayoff)
                    {
                        tablePlayer.BlockOn();
                    }
                    else
                    {
                        tablePlayer.BlockOff();
                    }
                    // Opponents' hand panels are cleared and refilled with face-down backs; the
                    // local hand was built earlier. Meld panels are cleared and rebuilt for every
                    // user, the local player included.
                    if (tablePlayer.userId != player.userId)
                    {
                        SelreriaChain.Clear(tablePlayer.HandCardPanel);
                        SetHandCard(ui, tablePlayer);
                    }
                    SelreriaChain.Destory(SelreriaChain.findGameObjectsWithTag(tablePlayer.MeldPanel, "MeldPanel"));
                    SetMeldCard(ui, tablePlayer);
                }
                // Mission rooms switch both background halves to the mission table image, mark
                // every registered player, and show the popup with its currently active cards.
                if (item.isMission)
                {
                    GameInfo.isMission = true;
                    GameInfo.missionCards = item.missionCards.Split(' ');
                    GameInfo.missionMultiFly = item.missionMultiFly;                    
                    GameMaster.BackgroundLeft.sprite = GameMaster.MissionRoomTableImage;
                    GameMaster.BackgroundRight.sprite = GameMaster.MissionRoomTableImage;
                    GameMaster.BackgroundActiveImage.GetComponent<Image>().color = new Color(255, 216, 0);                    
                    foreach (KeyValuePair<long, Player> item2 in GameMaster.GetPlayers)
                    {
                        item2.Value.SetMissionImage();
                    }
                    GameMaster.Mission.GetComponent<MissionPopup>().ShowMission();
                    if (string.IsNullOrEmpty(item.missionCurrentCards))
                    {
                        GameMaster.Mission.GetComponent<MissionPopup>().InActiveAllCards();
                    }
                    else
                    {
                        GameMaster.Mission.GetComponent<MissionPopup>().ActivateCard(item.missionCurrentCards.Split(' '));
                    }
                    // 0 leaves the popup as shown, 1 marks the mission complete and 2 marks it
                    // failed; any other value changes nothing.
                    switch (item.missionIsSuccess)
                    {
                        case 0:
                            break;
                        case 1:
                            GameMaster.Mission.GetComponent<MissionPopup>().CompleteMission(0L);
                            break;
                        case 2:
                            GameMaster.Mission.GetComponent<MissionPopup>().FailedMission(0L);
                            break;
                    }                   
                    // The popup is shrunk to 0.35 and moved into MissionPanel at its origin after
                    // its state is set.
                    SelreriaChain.localScale(GameMaster.Mission, new Vector3(0.35f, 0.35f, 0.35f)); 
                    SelreriaChain.SetParent(GameMaster.Mission, GameMaster.MissionPanel);
                    SelreriaChain.anchoredPosition(GameMaster.Mission, Vector3.zero);
                }
                // Old chips are removed by tag before SetPot draws the pot again.
                SelreriaChain.Destory(SelreriaChain.findGameObjectsWithTag(GameMaster.PotPanel, "Chip"));
                SetPot(item.potList, item.betChip);                
                GameInfo.potList = item.potList;
                // A chair number below 1 makes the method build a RES_DrawResult itself, with the
                // next chair taken from the turn user, and pass it to DrawResult with
                // isReconnection already cleared. GetPlayer must find turnUserId among the players
                // added above.
                if(item.chairNumber < 1)
                {
                    RES_DrawResult res_s_drawResult = new RES_DrawResult();
                    res_s_drawResult.serverStatus = "TFIS1";
                    res_s_drawResult.nextChairNumber = GameMaster.GetPlayer(item.turnUserId).chairNumber;
                    GameInfo.isReconnection = false;
                    GameMaster.DrawResult(res_s_drawResult);
                }
                GameInfo.isReconnection = false;
            }
            catch (System.Exception e)
            {
                MasterAgent.Log("JoinAction Exception : " + e.StackTrace);
                Master.GameSocketClose();
            }
        }

        /// <summary>
        /// Draws an opponent's face-down cards numbered 1..n in two rows. Cards 1 to 7 sit at y =
        /// 15 from x = 25 in steps of 13 (25 to 103); from card 8 on, y = -10 and x = 31.5 + (j -
        /// 8) × 13, so card 8 is at 31.5 and card 9 at 44.5. A count of zero or less draws nothing.
        /// </summary>
        private void SetHandCard(TableUserInfo item, Player tablePlayer)
        {
            if (item.handCardCount <= 0) return;
            float x = 25f;
            float y = 15f;
            for (int j = 1; j <= item.handCardCount; j++)
            {
                GameObject handCardItem = GameObject.Instantiate(Helper.ResourceLoad<GameObject>("Prefabs/Game/HandCard"));
                handCardItem.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + tablePlayer.cardName);
                handCardItem.GetComponentInChildren<Text>().text = j.ToString();
                SelreriaChain.SetParent(handCardItem, tablePlayer.HandCardPanel);
                SelreriaChain.sizeDelta(handCardItem, Helper.MinCardSize);
                SelreriaChain.localScale(handCardItem, Helper.DefaultScale);
                SelreriaChain.anchorMin(handCardItem, Helper.MiddleLeft);
                SelreriaChain.anchorMax(handCardItem, Helper.MiddleLeft);
                if (j > 7)
                {
                    x = 31.5f + ((j - 8) * 13f);
                    y = -10f;
                }
                SelreriaChain.anchoredPosition(handCardItem, x, y);
                x += 13f;
            }
        }

        private void SetMeldCard(TableUserInfo item, Player tablePlayer)
        {
            if (string.IsNullOrEmpty(item.meldCards)) return;
            float x = 0f;
            float y = 0f;
            // Each comma separated group becomes one meld panel. Panels are queried again on each
            // pass so earlier groups count: meldOrder is their number plus one and goes into the
            // panel name.
            string[] meldCards = item.meldCards.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < meldCards.Length; i++)
            {
                GameObject[] panels = SelreriaChain.findGameObjectsWithTag(tablePlayer.MeldPanel, "MeldPanel");
                string[] meldCardTemp = meldCards[i].Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                int meldOrder = panels.Length + 1;
                float rotationZ = 0f;
                Color hiddenColor = new Color(255, 255, 255, 0);
                GameObject item2 = new GameObject("Meld_" + tablePlayer.chairNumber + "_" + meldOrder);
                item2.AddComponent<RectTransform>();
                item2.AddComponent<DropObject>();               
                // The panel Image is given alpha 0, so the panel has an Image but shows no colour
                // of its own.
                item2.AddComponent<Image>().color = hiddenColor;
                item2.tag = "MeldPanel";
                SelreriaChain.SetParent(item2, tablePlayer.MeldPanel);
                SelreriaChain.localScale(item2, Helper.DefaultScale);
                // Side seats stack panels downward from top centre, each cards × 35 + 40 tall: a
                // 3-card meld is 145 tall and its first panel sits at y = -72.5; a second 145
                // panel sits at -(145 + 72.5) = -217.5. Left cards turn 270 and run down from the
                // top, right cards turn 90 and run up from the bottom, both starting at 37 in
                // steps of 35.
                if (tablePlayer.position != PLAYER_POSITION.CENTER)
                {
                    float panelHeight = (meldCardTemp.Length * 35f) + 40f;
                    x = 0f;
                    y = 0f;
                    if (tablePlayer.position == PLAYER_POSITION.LEFT)
                    {
                        rotationZ = 270f;
                        x = -50f;
                    }
                    else if (tablePlayer.position == PLAYER_POSITION.RIGHT)
                    {
                        rotationZ = 90f;
                        x = 50f;
                    }
                    if (panels.Length == 0)
                    {
                        y = ((panelHeight / 2) * -1);
                    }
                    else
                    {
                        float tempHeight = 0f;
                        foreach (GameObject temp in panels)
                        {
                            tempHeight += Mathf.Abs(SelreriaChain.sizeDelta(temp).y);
                        }
                        y = (tempHeight + (panelHeight / 2)) * -1;
                    }
                    SelreriaChain.sizeDelta(item2, 96f, panelHeight);
                    SelreriaChain.anchorMin(item2, Helper.TopCenter);
                    SelreriaChain.anchorMax(item2, Helper.TopCenter);
                    SelreriaChain.anchoredPosition(item2, x, y);
                    y = 37f;                  
                    foreach (string f in meldCardTemp)
                    {
                        GameObject meldCardItem = new GameObject(f);
                        meldCardItem.AddComponent<RectTransform>();
                        meldCardItem.AddComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + f);
                        meldCardItem.AddComponent<Button>();
                        meldCardItem.name = f;
                        SelreriaChain.SetParent(meldCardItem, item2);
                        SelreriaChain.sizeDelta(meldCardItem, Helper.MeldCardSize);
                        SelreriaChain.localScale(meldCardItem, Helper.DefaultScale);
                        SelreriaChain.rectTransform(meldCardItem).Rotate(new Vector3(0f, 0f, rotationZ));
                        if (tablePlayer.position == PLAYER_POSITION.LEFT)
                        {
                            SelreriaChain.anchorMin(meldCardItem, Helper.TopCenter);
                            SelreriaChain.anchorMax(meldCardItem, Helper.TopCenter);
                            SelreriaChain.anchoredPosition(meldCardItem, 0f, y * -1);
                        }
                        else if (tablePlayer.position == PLAYER_POSITION.RIGHT)
                        {
                            SelreriaChain.anchorMin(meldCardItem, Helper.BottomCenter);
                            SelreriaChain.anchorMax(meldCardItem, Helper.BottomCenter);
                            SelreriaChain.anchoredPosition(meldCardItem, 0f, y * 1);
                        }
                        y += 35f;
                    }
                }
                else
                {
                    SelreriaChain.anchorMin(item2, Helper.MiddleLeft);
                    SelreriaChain.anchorMax(item2, Helper.MiddleLeft);
                    float panelWidth = (meldCardTemp.Length * 35f) + 40f;
                    x = 0f;
                    SelreriaChain.sizeDelta(item2, panelWidth, 96f);
                    if (panels.Length == 0)
                    {
                        x = (panelWidth / 2);
                    }
                    else
                    {
                        float tempWidth = 0f;
                        foreach (GameObject temp in panels)
                        {
                            tempWidth += SelreriaChain.sizeDelta(temp).x;
                        }
                        x = tempWidth + (panelWidth / 2);
                    }
                    SelreriaChain.anchoredPosition(item2, x, 0f);
                    x = 37f;                    
                    foreach (string temp in meldCardTemp)
                    {
                        Debug.logger.Log("card : " + temp);
                        GameObject itemicon = new GameObject(temp);
                        itemicon.AddComponent<RectTransform>();
                        itemicon.AddComponent<Button>();
                        itemicon.AddComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + temp);
                        SelreriaChain.SetParent(itemicon, item2);
                        SelreriaChain.anchorMin(itemicon, Helper.MiddleLeft);
                        SelreriaChain.anchorMax(itemicon, Helper.MiddleLeft);
                        SelreriaChain.sizeDelta(itemicon, Helper.MeldCardSize);
                        SelreriaChain.localScale(itemicon, Helper.DefaultScale);
                        SelreriaChain.anchoredPosition(itemicon, x, 0f);
                        x += 35f;
                    }
                }
            }
			// Sorting is started once, after every group is built, through a coroutine on Master
			// with the meld panel's tag.
			Master.StartCoroutine(SetMeldPanelSort(tablePlayer.MeldPanel.tag));
        }
		
		/// <summary>
		/// Waits 0.3 seconds before asking GameMaster to sort the meld panels for the given tag.
		/// </summary>
		private IEnumerator SetMeldPanelSort(string tag)
        {
			yield return new WaitForSeconds(0.3f);			
			GameMaster.MeldPanelSort(tag);
		}

        /// <summary>
        /// For each active pot, chipLength is chip divided by betChip with the remainder dropped,
        /// and the loop starts at 1, so chip 500 with betChip 100 draws 4 chips and chip 150 draws
        /// none. A betChip of 0 throws on the division, which the caller's catch handles.
        /// </summary>
        private void SetPot(List<Pot> potList, long betChip)
        {
            float x = 0f;
            float y = 0f;
            foreach (Pot i in potList)
            {
                if (!i.active) continue;
                long chipLength = i.chip / betChip;
                for (int j = 1; j < chipLength; j++)
                {
                    // The chip prefab is chosen by bet amount, and each chip lands at a random
                    // point in the pot panel, kept 25 from the left and right edges and 10 from
                    // the top and bottom.
                    GameObject chipItem = GameObject.Instantiate(Helper.ResourceLoad<GameObject>("Prefabs/Game/chip_" + betChip));
                    SelreriaChain.SetParent(chipItem, GameMaster.PotPanel);
                    SelreriaChain.localScale(chipItem, Helper.DefaultScale);
                    SelreriaChain.localScale(chipItem, Helper.DefaultScale);
                    float potsizeX = (SelreriaChain.sizeDelta(GameMaster.PotPanel).x / 2) - 25;
                    float potsizeY = (SelreriaChain.sizeDelta(GameMaster.PotPanel).y / 2) - 10;
                    x = UnityEngine.Random.Range(potsizeX * -1, potsizeX);
                    y = UnityEngine.Random.Range(potsizeY * -1, potsizeY);
                    SelreriaChain.anchoredPosition(chipItem, x, y);
                }
            }
        }
    }
}
