/*
 * Runs the end-of-round sequence when a game result message arrives. Action hides the deck and
 * discard visuals, checks for a failed or unusable result, and shows the win or lose banner. It
 * then lays out each remaining hand, moves the losers' chips to the result panel and schedules the
 * later steps as coroutines on one timeline. Those steps are bonus and four-card reveals, the
 * hitter win, the winner's chip pickup, the big-pot and win-streak banners, and finally the room
 * reset. The fields winPlayer, winTotalChip and DicBonusCard are set in earlier steps and read by
 * the coroutines that run later, so the order of calls in Action matters.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Com.Selreria.Casino.Action
{
    public class GameResultAction : BaseAction
    {
        /// <summary>
        /// Set at the start of Action and read by the delayed coroutines, which pick up the
        /// winner's result, meld and user panels from it.
        /// </summary>
        private Player winPlayer;//승자 플레이어
        private long baseResultChip = 0; //내칩 결과금액
        /// <summary>
        /// Filled by SetBaseResultChip from the winning entry's resultTotalChip, and later used as
        /// the winner's chip amount and as the big-pot figure.
        /// </summary>
        private long winTotalChip; //승자칩 최종금액

        /** 보너스카드, 4카드 정보담을 딕셔너리 */
        private Dictionary<string, Hashtable> DicBonusCard = new Dictionary<string, Hashtable>(); //보너스카드 정보담을 딕셔너리

        public GameResultAction() { }

        public override void Action(BaseMessage message)
        {
            base.Action(message);

            // The cast is not checked, so a message of any other type leaves response null.
            RES_GameResult response = message as RES_GameResult;

            winPlayer = GameMaster.GetPlayer(response.winUserId); //승자 플레이어
            // The deck and discard visuals are hidden before the success check, so they stay
            // hidden even when the result failed.
            GameMaster.DrawImage.SetActive(false); //덱머리카드 비활성화
            GameMaster.DumpPanel.GetComponent<Image>().enabled = false; //버린카드 할성화

            // On a failed result only the block panel is lifted and nothing else runs.
            if (response.isSuccess == false)
            {
                GameMaster.BlockPanel.SetActive(false);
                return;
            }

            //일일미션 만료체크
            if (GameInfo.isMission)
            {
                GameMaster.Mission.GetComponent<MissionPopup>().MissionInit();
            }

            //내가 게임에 앉아있는지 체크
            bool isSitGame = false;
            // Stops scanning once it reaches the winner's entry with IS_Sit false. Each seated
            // player visited before that sets isSitGame and has its draw-text image hidden.
            foreach (var player in GameMaster.GetPlayers)
            {
                if (player.Value.userId == response.winUserId && player.Value.IS_Sit == false)
                {
                    break;
                }
                else if (player.Value.IS_Sit == true)
                {
                    isSitGame = true;
                    player.Value.DrawTextImage.gameObject.SetActive(false);
                }
            }

            //winUserId 가 없으면 모든 유저 going 
            //isSitGame false 이면 해당 패킷 수신 못했으므로 Init 
            if (response.winUserId <= 0 || isSitGame == false)
            {
                // A result with no winner, or one where no seated player was found, skips every
                // animation and only resets the table.
                GameMaster.GameInit();
                return;
            }

            // Stays true while the result sequence runs, and is cleared again by RoomClear or by
            // the catch block below.
            GameInfo.isGameResult = true;

            //Tongits 승리
            if (response.gameResultStage == "TONGIT")
            {
                //게임종료 인터스티셜 광고 호출
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                {
                    // On mobile, an interstitial ad is requested if none is loaded yet, and
                    // Is_Leave is set.
                    if (!Master.GoogleAdMob.IsLoaded()) { Master.SetGoogleInterstitialAd(); }
                    Master.Is_Leave = true;
                    Debug.Log("Start Is_Leave : " + Master.Is_Leave);
                }


                //Tongits 승리
                Master.audioAgent.PlayAudio("EC_TongitWin", 1);
                Master.audioAgent.PlayAudio("VC_Tongits", 1);

                GameMaster.HitterWinPanel.SetActive(true);
                SelreriaChain.SetActive(SelreriaChain.FindChild(GameMaster.HitterWinPanel, "Tongits_Image"), true);//Tongits
                SelreriaChain.SetActive(SelreriaChain.FindChild(GameMaster.HitterWinPanel, "HitterWin_Image"), false);//hitter win
                // The Tongits banner reuses HitterWinPanel, showing its Tongits image and hiding
                // the hitter-win image.
                Master.StartCoroutine(GameMaster.SetEffect("TONGITWIN", GameMaster.HitterWinPanel, new Vector2(-80, -10), 3f));
            }
            else
            {
                //일반승리
                Master.audioAgent.PlayAudio("EC_Win", 1);
                Master.audioAgent.PlayAudio("VC_Win", 1);

                //승패판정
                foreach (BaseResult baseResult in response.baseResultList)
                {
                    // Only the local user's entry decides between the win and the lose banner.
                    if (baseResult.userId != UserInfo.userId) { continue; }

                    if (baseResult.isWin)
                    {
                        //게임종료 인터스티셜 광고 호출
                        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                        {
                            if (!Master.GoogleAdMob.IsLoaded()) { Master.SetGoogleInterstitialAd(); }
                            Master.Is_Leave = true;
                            Debug.Log("Start Is_Leave : " + Master.Is_Leave);
                        }

                        GameMaster.WinPanel.SetActive(true); //승리
                    }
                    else
                    {
                        GameMaster.LosePanel.SetActive(true);//패배
                    }
                }

                // The star line slides into place over 0.5 seconds, and the WIN effect starts only
                // when that move completes.
                GameMaster.StarLineImage.rectTransform().DOLocalMove(new Vector3(93f, 202f, 0), 0.5f, false).OnComplete(() =>
                     {
                         //판별표시 starline 위치
                         Master.StartCoroutine(GameMaster.SetEffect("WIN", GameMaster.StarLineImage, new Vector2(-80, -10), 2f));
                     });
            }

            // If any step below throws, the stack trace is logged, the block panel is lifted and
            // isGameResult is reset. Coroutines started before the exception are not stopped here.
            try
            {
                SelreriaChain.SetActive(GameMaster.DrawButton, false); //드로우버튼 비활성화
                GameMaster.SetMeldActivityClear(); //완성표시 제거

                winPlayer.WinnerImage.SetActive(true); //승리image
                winPlayer.WinnerCrownImage.SetActive(true); //crown image

                // Every deck card object is destroyed, and the discard panel is cleared before its
                // cards are destroyed.
                SelreriaChain.Destory(SelreriaChain.findGameObjectsWithTag(GameMaster.DeckPanel, "DeckCardPanel")); //덱카드는 전부 제거해주어야한다.
                GameMaster.ScoreText.gameObject.SetActive(false); //우코너 text

                //버린카드 중, card 를눌러 CanvasGroup을 흐리게 처리한 카드가 있으므로, alpha를 1로 해주어야한다.
                SelreriaChain.Clear(GameMaster.DumpPanel);
                SelreriaChain.Destory(SelreriaChain.findGameObjectsWithTag(GameMaster.DumpPanel, "DumpCardPanel"));

                GameMaster.ResultChipPanel.SetActive(true);


                //유저별 족보 출력
                GameObject otherPlayer = winPlayer.UserPanel;
                float changeRotation = otherPlayer.name == "RightUser_Panel" ? -1 : 1; //회전 각도
                List<BaseResult> baseResultList = response.baseResultList;

                // Losing hands are skipped if they folded, burned or draw-folded, or if they
                // scored 0 points without a FIGHT action. The winning hand is always laid out, and
                // its resultChip is kept in baseResultChip.
                foreach (BaseResult baseResult in baseResultList)
                {
                    //승리한 카드는 족보출력별도처리 할 예정.
                    if (baseResult.isWin == false) //승리한 카드의 족보는 따로 별도 처리한다.
                    {
                        //내 카드가 폴드 된 카드 라면 안보여준다.
                        if (baseResult.lastAction == "FOLD" || baseResult.lastAction == "BURNED" || baseResult.lastAction == "DRAWFOLD")
                        {
                            continue;
                        }

                        //내가 faight로 이겨서 족보가 없는 경우에도 안보여준다.
                        if (baseResult.lastAction != "FIGHT" && baseResult.cardPoint == 0)
                        {
                            continue;
                        }

                    }
                    else
                    {
                        baseResultChip = baseResult.resultChip;
                    }

                    // handCards is a space-separated list of card names, and empty entries from
                    // repeated spaces are dropped.
                    string[] cards = baseResult.handCards.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries); //카드 리스트

                    // Stops that player's turn timer, shows their result panel and prints their
                    // card point total.
                    Player player = GameMaster.GetPlayer(baseResult.userId);
                    Helper.SetTurnTimerStop(player.TimerPanel); //턴타이머 stop
                    player.ResultPanel.SetActive(true);
                    player.TotalPointText.text = baseResult.cardPoint.ToString();

                    float x = 0; //앵커 포지션 x값
                    float y = 0; //앵커 포지션 y값
                    // Card positions are counted from 1, which sets the spacing used below.
                    int cardCnt = 1; // 순서
                    float resultPanelWidth = x; //카드의 넓이를 담아준다.
                    foreach (string card in cards)
                    {
                        // Each card gets the sprite loaded from "Card/" plus its name. The object
                        // is also named after the card so that SetBounsCardMove can find it later
                        // with FindChild(card).
                        GameObject checkCardObj = GameObject.Instantiate(Helper.ResourceLoad<GameObject>("Prefabs/Game/ResultCard"));
                        checkCardObj.sprite(Helper.ResourceLoad<Sprite>("Card/" + card));
                        checkCardObj.SetParent(player.ResultPanel);
                        checkCardObj.localScale(Helper.DefaultScale);
                        checkCardObj.name = card;

                        // Side seats stack their cards along y and rotate them. LEFT turns cards
                        // -90 degrees, anchors them at the top centre and moves them downward; the
                        // other side seat turns them 90 degrees, anchors them at the bottom centre
                        // and moves them upward.
                        if (player.position != PLAYER_POSITION.CENTER)
                        {
                            Vector2 resultMarginPoint = new Vector2();
                            float changeVector = 0;
                            float changeRotate = 0;
                            changeRotate = player.position == PLAYER_POSITION.LEFT ? -90 : 90; //카드 각도

                            resultMarginPoint = player.position == PLAYER_POSITION.LEFT ? Helper.TopCenter : Helper.BottomCenter; //앵커 포지션
                            changeVector = player.position == PLAYER_POSITION.LEFT ? -1 : 1; // + - 계산

                            checkCardObj.anchorMin(resultMarginPoint);
                            checkCardObj.anchorMax(resultMarginPoint);
                            checkCardObj.rectTransform().Rotate(0, 0, changeRotate); //회전각도
                            // Cards are 30 apart, starting at 22.5. For example, cards 1, 2 and 3
                            // land at y = 22.5, 52.5 and 82.5, negated on the LEFT seat, so -22.5,
                            // -52.5 and -82.5.
                            y = cardCnt > 1 ? (22.5f + ((cardCnt - 1) * 30f)) * changeVector : 22.5f * changeVector; //+- 계산
                        }
                        else
                        {
                            checkCardObj.anchorMin(Helper.MiddleLeft);
                            checkCardObj.anchorMax(Helper.MiddleLeft);
                            // The centre seat uses the same spacing along x from the middle-left
                            // anchor: 22.5, 52.5, 82.5 and so on.
                            x = cardCnt > 1 ? 22.5f + ((cardCnt - 1) * 30f) : 22.5f;
                        }

                        checkCardObj.anchoredPosition(x, y);
                        // The sibling index follows the card's position, so later cards draw over
                        // earlier ones.
                        checkCardObj.SetSiblingIndex(cardCnt);

                        resultPanelWidth += checkCardObj.sizeDelta().x;

                        cardCnt++; //순서증가
                    }
                } //끝 for문

                // Must run before the coroutines are scheduled, because it sets winTotalChip,
                // which SetBigGestPotWin receives by value below.
                SetBaseResultChip(response);

                // Each optional step adds its own delay, so every step starts after the earlier
                // ones. With a bonus, a four-card and a hitter result plus a big pot and a streak,
                // the start times are 3, 6, 9, then 11 for the winner chips, 13.5 for the big pot
                // and 17 for the streak, and the room clears at 21 seconds.
                float totalTime = 0; //전체 소요시간

                //보너스 족보
                if (response.bonusResult.isBonusResult)
                {
                    totalTime += 3;
                    // The bonus and four-card reveals share DicBonusCard. The bonus reveal passes
                    // isBonus true and the four-card reveal passes false, which picks the sprite
                    // and voice.
                    Master.StartCoroutine(SetBounsCardMove(response.bonusResult.cardInfo, response.bonusResult.looserList, totalTime, true));
                }
                //포카드
                if (response.fourCardResult.isFourCardResult)
                {
                    totalTime += 3;
                    Master.StartCoroutine(SetBounsCardMove(response.fourCardResult.cardInfo, response.fourCardResult.looserList, totalTime, false));
                }
                //히터승
                if (response.hitterResult.isHitterResult)
                {
                    totalTime += 3;
                    // The hitter text effect starts at once and lasts 4 seconds, while
                    // SetHitterResult waits for its own slot on the timeline.
                    Master.StartCoroutine(GameMaster.SetEffect("TONGITWIN", GameMaster.HitterWinTextPanel, new Vector2(-80, -10), 4f));
                    Master.StartCoroutine(SetHitterResult(totalTime, response.hitterResult));
                }

                //승자 칩 결과
                totalTime += 2;
                Master.StartCoroutine(SetWinnerChipResult(response, totalTime));

                if (response.isBigPotWin)
                {
                    totalTime += 2.5f;
                    Master.StartCoroutine(SetBigGestPotWin(totalTime, winTotalChip));
                }

                //연승 숫자 다른 모든 모션들 나오고 연출
                if (response.winCount >= 3)
                {
                    totalTime += 3.5f;
                    Master.StartCoroutine(SetWinStreak(totalTime, response.winCount));
                }

                // Four more seconds are added after the last animation before RoomClear resets the
                // table.
                totalTime += 4; //전체 소요시간

                //초기화
                Master.StartCoroutine(RoomClear(totalTime));


                //일일미션 만료체크
                if (GameInfo.isMission)
                {
                    GameMaster.Mission.GetComponent<MissionPopup>().MissionInit();
                }

            } //try
            catch (System.Exception e)
            {
                MasterAgent.Log("GameResultActon Exception : " + e.StackTrace);

                //팝업close
                GameMaster.BlockPanel.SetActive(false);
                GameInfo.isGameResult = false;
            }
        } //function

        /// <summary>
        /// Stores the winner's final total in winTotalChip. For each loser, it then spawns chips,
        /// moves them to the result panel, adds the loser's resultChip to the result text and calls
        /// SetChip with the negated amount on that loser.
        /// </summary>
        private void SetBaseResultChip(RES_GameResult result)
        {
            MasterAgent.Log("GameResultAction SetBaseResultChip");

            // Half the panel size gives a target range centred on the panel. For a 200 by 100
            // panel, x falls between -100 and 100 and y between -20 and 50, because 30 is cut from
            // the bottom.
            float width = GameMaster.ResultChipPanel.sizeDelta().x / 2;
            float height = GameMaster.ResultChipPanel.sizeDelta().y / 2;

            foreach (BaseResult baseResult in result.baseResultList)
            {
                if (baseResult.isWin)
                {
                    winTotalChip = baseResult.resultTotalChip;
                    continue;
                }

                Player player = GameMaster.GetPlayer(baseResult.userId);
                int createCnt;
                string chipColor = string.Empty;
                // GetResultChipCount turns the amount and the table's bet into a chip colour and a
                // number of chips to spawn. The colour selects the prefab "Prefabs/Game/chip_"
                // plus that colour.
                Helper.GetResultChipCount(baseResult.resultChip, GameInfo.betChip, out chipColor, out createCnt);

                for (int i = 1; i <= createCnt; i++) //createCnt 갯수만큼 칩을 ResultChipPanel에 생성시켜 준다.
                {
                    GameObject chipObj1 = GameObject.Instantiate(Helper.ResourceLoad<GameObject>("Prefabs/Game/chip_" + chipColor));
                    // The chip is first placed at (0,0) inside the loser's user panel and then
                    // reparented to the result panel, so that it starts from the player's seat
                    // before tweening to a random spot.
                    chipObj1.SetParent(player.UserPanel);
                    chipObj1.localScale(Helper.DefaultScale);
                    chipObj1.anchoredPosition(0, 0); //0,0 처리해준다. chip chair 에서 칩 떼고 생성한다.

                    chipObj1.SetParent(GameMaster.ResultChipPanel);
                    chipObj1.localScale(Helper.DefaultScale);

                    //팬텀 위치로 이동해준다.
                    float moveToX = UnityEngine.Random.Range(width * -1, width); //x난수 
                    float moveToY = UnityEngine.Random.Range((height - 30) * -1, height); //y난수값

                    chipObj1.rectTransform().DOAnchorPos(new Vector2(moveToX, moveToY), 0.3f);
                }

                // The displayed pot text is parsed back to an int, the amount is added, and the
                // text is rewritten with commas.
                GameMaster.ResultChipText.text = Helper.FormatComma(Helper.ToNumber<int>(GameMaster.ResultChipText.text.Trim()) + baseResult.resultChip, 0);

                player.SetChip(baseResult.resultChip * -1); //유저칩 - = 해준다.
            }
        }

        /// <summary>
        /// Reveals the hitter-win letters one at a time. Each letter scales to 1 over 0.05 seconds,
        /// and its completion callback moves on to the next index until the array is exhausted.
        /// </summary>
        private void HitterWinTextScale(int index)
        {
            if (index >= GameMaster.HitterWinText.Length)
            {
                return;
            }

            GameObject obj = GameMaster.HitterWinText[index];
            obj.SetActive(true);

            obj.rectTransform().DOScale(1f, 0.05f).OnComplete(() =>
            {
                HitterWinTextScale(++index);//한개의 글씨가 끝난 후 다음 글씨로 처리
            });
        }

        /// <summary>
        /// After its delay, hides the win, lose and bonus panels and shows the hitter-win text. It
        /// then moves every chip-tagged object from the pot panel to random spots in the result
        /// panel, adds the hitter win to the displayed total and stores the new pot list in
        /// GameInfo.
        /// </summary>
        private IEnumerator SetHitterResult(float waitTime, HitterResult hitterResult)
        {
            yield return new WaitForSeconds(waitTime);

            Master.audioAgent.PlayAudio("VC_HitterWin", 1);

            GameMaster.LosePanel.SetActive(false);
            GameMaster.WinPanel.SetActive(false);
            GameMaster.BonusPanel.SetActive(false);
            GameMaster.BonusPanelBackImage.SetActive(false);

            GameMaster.HitterWinTextPanel.SetActive(true); //히터승 출력
            SelreriaChain.SetActive(SelreriaChain.FindChild(GameMaster.HitterWinPanel, "Tongits_Image"), false);//Tongits

            GameObject potPanel = GameMaster.PotPanel;
            GameObject[] potChips = potPanel.findGameObjectsWithTag("Chip");
            float width = GameMaster.ResultChipPanel.sizeDelta().x / 2;
            float height = GameMaster.ResultChipPanel.sizeDelta().y / 2;

            foreach (GameObject chip in potChips)
            {
                chip.SetParent(GameMaster.ResultChipPanel);
                chip.localScale(Helper.DefaultScale);

                //팬텀 위치로 이동해준다.
                float moveToX = UnityEngine.Random.Range(width * -1, width); //x난수 
                float moveToY = UnityEngine.Random.Range((height - 30) * -1, height); //y난수값

                chip.rectTransform().DOAnchorPos(new Vector2(moveToX, moveToY), 0.3f);
            }

            GameMaster.ResultChipText.text = Helper.FormatComma(Helper.ToNumber<int>(GameMaster.ResultChipText.text) + hitterResult.winChip, 0);
            GameInfo.potList = hitterResult.potList;
        }

        /// <summary>
        /// Finds each listed card in the winner's result panel, and if it is not there, in the
        /// winner's meld panels; cards found in neither are skipped. It records where each card was
        /// in DicBonusCard and moves all of them to the bonus panel. Once every card has arrived,
        /// it starts SetLooserUserChipMove.
        /// </summary>
        private IEnumerator SetBounsCardMove(string cardInfo, List<Looser> looserList, float waitTime, bool isBonus = false)
        {
            yield return new WaitForSeconds(waitTime);

            GameMaster.LosePanel.SetActive(false);
            GameMaster.WinPanel.SetActive(false);
            GameMaster.HitterWinPanel.SetActive(false);
            GameMaster.BonusPanel.SetActive(true);
            GameMaster.BonusPanelBackImage.SetActive(true);

            if (isBonus)
            {
                Master.audioAgent.PlayAudio("VC_BonusCard", 1);
                GameMaster.BonusPanel.sprite(Helper.ResourceLoad<Sprite>("Game/end_bonuscard"));
            }
            else
            {
                Master.audioAgent.PlayAudio("VC_FourCard", 1);
                GameMaster.BonusPanel.sprite(Helper.ResourceLoad<Sprite>("Game/end_fourcard"));
            }

            GameObject winnerResultPanel = winPlayer.ResultPanel;
            // cardInfo uses the same space-separated card names as handCards, which match the
            // object names given in Action.
            string[] bonusCards = cardInfo.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries); //카드 리스트

            foreach (string card in bonusCards)
            {
                //보너스카드 정보 담기
                Transform targetTransform = winnerResultPanel.FindChild(card);

                //보너스카드는 3개 결과가 갈리므로 3번째 선배열 을 체크한다.
                if (targetTransform == null)
                {
                    GameObject[] meldPanel = winPlayer.MeldPanel.findGameObjectsWithTag("MeldPanel");
                    foreach (GameObject subMeld in meldPanel)
                    {
                        targetTransform = subMeld.FindChild(card);

                        if (targetTransform != null)
                        {
                            break;
                        }
                    }
                }

                //포카드 발견못하였으면 다음으로 순회
                if (targetTransform == null)
                {
                    continue;
                }

                // The original layout is saved before the card is reparented, because
                // SetLooserUserChipMove needs it to put the card back.
                Hashtable hash = new Hashtable();
                hash.Add("card", targetTransform.gameObject);
                hash.Add("parent", targetTransform.parent.transform);
                hash.Add("size", targetTransform.gameObject.sizeDelta());
                hash.Add("anchoredPosition", targetTransform.gameObject.rectTransform().anchoredPosition);
                hash.Add("siblingIndex", targetTransform.GetSiblingIndex());
                hash.Add("rotation", targetTransform.rotation);
                hash.Add("anchorMin", targetTransform.gameObject.anchorMin());
                hash.Add("anchorMax", targetTransform.gameObject.anchorMax());

                DicBonusCard.Add(card, hash);
            }

            int cnt = 1;//순서 1부터 시작
            int completeCnt = 0; //멀티존 미이동 갯수
            float oddX = 0;
            float evenX = 0;
            foreach (KeyValuePair<string, Hashtable> info in DicBonusCard)
            {
                GameObject targetObj = DicBonusCard[info.Key]["card"] as GameObject;

                float resultX = 0;

                // With an even count, cards fan out 100 apart around the centre. For 4 cards,
                // positions 1 to 4 get x = -50, 50, -150 and 150.
                if (DicBonusCard.Count % 2 == 0) //짝수 인 경우
                {
                    if (cnt % 2 == 0)
                    {
                        evenX += evenX == 0 ? 50 : 100;
                        resultX = evenX;
                    }
                    else
                    {
                        oddX += (evenX == 0 ? 50 : 100) * -1;
                        resultX = oddX;
                    }
                }
                else //홀수인경우
                {
                    if (cnt == 1)
                    {
                        resultX = 0;
                    }
                    else
                    {
                        resultX = cnt % 2 == 0 ? resultX + 90 + 10 : (resultX + 90 + 10) * -1;
                    }
                }


                // The card is moved under the bonus panel, resized to the result bonus size and
                // given centre anchors before it is tweened to (resultX, -24).
                targetObj.SetParent(GameMaster.BonusPanel);
                targetObj.sizeDelta(Helper.ResultBounsCardSize);
                targetObj.gameObject.anchorMin(Helper.MiddleCenter);
                targetObj.gameObject.anchorMax(Helper.MiddleCenter);

                //중앙 보너스
                targetObj.rectTransform().DORotate(new Vector3(0, 0, targetObj.transform.eulerAngles.z * -1), 0.05f, RotateMode.Fast).SetLoops(-1);

                targetObj.gameObject.rectTransform().DOAnchorPos(new Vector2(resultX, -24f), 0.3F).OnComplete(() =>
                {
                    // completeCnt is captured by each callback, so only the last card to arrive
                    // sees it equal the dictionary count. That callback stops every card's tweens,
                    // zeroes their rotation and starts the loser chip step. If no card was found,
                    // this callback never runs, so that step does not start.
                    completeCnt++;
                    if (completeCnt == DicBonusCard.Count)//보너스, 포카드가 모두 중앙으로 이동시,
                    {
                        foreach (KeyValuePair<string, Hashtable> info2 in DicBonusCard)
                        {
                            //보너스카드는 튜토리얼로 끝나면 위아래 흔들림이 여전히 남으므로 모션제거;
                            GameObject obj = DicBonusCard[info2.Key]["card"] as GameObject;
                            obj.rectTransform().DOKill(false);
                            obj.rectTransform().eulerAngles = Vector3.zero;
                        }

                        Master.StartCoroutine(SetLooserUserChipMove(looserList)); //Looser 칩 두팬 중앙으로 이동 후 - 해당칩처리, 보너스카드 전환
                    }
                });

                cnt++;
            }
        }

        /// <summary>
        /// After one second, returns each bonus card to its saved parent, size, sibling index,
        /// rotation and anchors, and tweens it back to its saved position. It then empties the
        /// dictionary and, for each loser that is still present, moves that loser's lost chips into
        /// the result panel.
        /// </summary>
        private IEnumerator SetLooserUserChipMove(List<Looser> looserList)
        {
            yield return new WaitForSeconds(1f);

            foreach (KeyValuePair<string, Hashtable> info in DicBonusCard)
            {
                Hashtable hash = info.Value;
                GameObject bonusCard = (GameObject)hash["card"];

                bonusCard.SetParent((Transform)hash["parent"]);
                bonusCard.sizeDelta((Vector2)hash["size"]);
                bonusCard.anchoredPosition();
                bonusCard.SetSiblingIndex((int)hash["siblingIndex"]);
                bonusCard.transform.rotation = (Quaternion)hash["rotation"];
                bonusCard.anchorMin((Vector2)hash["anchorMin"]);
                bonusCard.anchorMax((Vector2)hash["anchorMax"]);

                bonusCard.rectTransform().DOAnchorPos((Vector2)hash["anchoredPosition"], 0.3f);
            }

            // The dictionary is cleared here, so a later SetBounsCardMove call starts with it
            // empty.
            DicBonusCard.Clear();

            float width = GameMaster.ResultChipPanel.sizeDelta().x / 2;
            float height = GameMaster.ResultChipPanel.sizeDelta().y / 2;

            foreach (Looser looser in looserList)
            {
                Player looserPlayer = GameMaster.GetPlayer(looser.userId);
                if (looserPlayer == null) { continue; }

                // moveCnt counts completed chip moves for this loser only. When it reaches
                // createCnt, the bonus panel and its backing image are hidden.
                int moveCnt = 0; //이동갯수
                int createCnt;
                string chipColor = string.Empty;
                Helper.GetResultChipCount(looser.lostChip, GameInfo.betChip, out chipColor, out createCnt);

                for (int i = 1; i <= createCnt; i++) //createCnt 갯수만큼 칩을 ResultChipPanel에 생성시켜 준다.
                {
                    GameObject chipObj1 = GameObject.Instantiate(Helper.ResourceLoad<GameObject>("Prefabs/Game/chip_" + chipColor));
                    if (looserPlayer.UserPanel == null) continue;

                    chipObj1.SetParent(looserPlayer.UserPanel);
                    chipObj1.localScale(Helper.DefaultScale);
                    chipObj1.anchoredPosition(Vector2.zero); //0,0 처리해준다. chip chair 에서 칩 떼고 생성한다.

                    chipObj1.SetParent(GameMaster.ResultChipPanel);
                    chipObj1.localScale(Helper.DefaultScale);

                    //팬텀 위치로 이동해준다.
                    float moveToX = UnityEngine.Random.Range(width * -1, width); //x난수 
                    float moveToY = UnityEngine.Random.Range((height - 30) * -1, height); //y난수값

                    chipObj1.rectTransform().DOAnchorPos(new Vector2(moveToX, moveToY), 0.3f).OnComplete(() =>
                    {
                        moveCnt++;
                        if (moveCnt == createCnt)
                        {
                            //제저부분 밖으로 빼냄. 위에서만 체크하면 뎁스가 0이라 보너스 칩이아닌 승자칩정보가 먼저 호출됨
                            GameMaster.BonusPanel.SetActive(false);
                            GameMaster.BonusPanelBackImage.SetActive(false);
                        }

                    }); //팬텀 위치로 chipObj이동
                }

                // The lost amount is added to the displayed pot text, and SetChip is called on the
                // loser with the amount negated.
                GameMaster.ResultChipText.text = Helper.FormatComma(Helper.ToNumber<int>(GameMaster.ResultChipText.text) + looser.lostChip, 0);

                Debug.logger.Log("GameResultAction player ::: " + looserPlayer);

                //유저칩 ++해준다.
                looserPlayer.SetChip(looser.lostChip * -1);

                Master.audioAgent.PlayAudio("EC_ChipThrow", 1);
            }
        }

        /// <summary>
        /// After its delay, hides the banners and moves every chip in the result panel into the
        /// winner's user panel. Each chip's completion destroys the chips there and blanks the
        /// result text. It then sets the winner's chips to winTotalChip and copies every listed
        /// user's chip count from the server's user list.
        /// </summary>
        private IEnumerator SetWinnerChipResult(RES_GameResult result, float waitTime)
        {
            yield return new WaitForSeconds(waitTime);

            //보너스 카드패널이 완료된 이후 체크
            GameMaster.LosePanel.SetActive(false);
            GameMaster.WinPanel.SetActive(false);
            GameMaster.HitterWinTextPanel.SetActive(false);

            GameObject[] resultChip = GameMaster.ResultChipPanel.findGameObjectsWithTag("Chip");
            foreach (GameObject chipObj in resultChip)
            {
                chipObj.SetParent(winPlayer.UserPanel);
                // Each chip's completion callback destroys all chip-tagged objects under the
                // winner panel, not only its own chip.
                chipObj.rectTransform().DOAnchorPos(Vector2.zero, 0.3f).OnComplete(() =>
                {
                    SelreriaChain.Destory(SelreriaChain.findGameObjectsWithTag(winPlayer.UserPanel, "Chip"));
                    GameMaster.ResultChipText.text = string.Empty;
                });
            }

            winPlayer.SetChip(winTotalChip);
            Master.audioAgent.PlayAudio("EC_ChipBring", 1);

            //히터승인 경우는 마지막에 0으로 처리해준다. 
            if (result.hitterResult.isHitterResult)
            {
                GameMaster.PotChipText.text = string.Empty;
            }

            // Players that are no longer found, or have no user panel, are skipped. The rest get
            // both their label and their userChip field from the message.
            foreach (User user in result.userList)
            {
                Player player = GameMaster.GetPlayer(user.userId);
                if (player == null) { continue; }

                //해당플레이어의 유저 userPanel이 없으면 skip 한다.
                if (player.UserPanel == null) { continue; }

                player.UserChipText.text = Helper.FormatComma(user.userChip, 0);
                player.userChip = user.userChip;
            }
        }

        /// <summary>
        /// Runs last on the timeline. It resets the table, ends the result state and checks the
        /// player looked up with long.MinValue. If that player's chips are below minUserChip, it
        /// sends a stand request for their chair and passes the reply to Service.ProcessRun.
        /// </summary>
        private IEnumerator RoomClear(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);

            GameMaster.GameInit();
            GameInfo.isGameResult = false;

            Player player = GameMaster.GetPlayer(long.MinValue);

            //내가 칩이 최소 칩보다 작으면 스탠드시켜준다.
            if (player.userChip < GameInfo.minUserChip)
            {
                Master.GameSocketSend(new REQ_Stand(GameMaster.GetPlayer(long.MinValue).chairNumber), (response) =>
                {
                    GameMaster.Service.ProcessRun(response);
                });
            }
        }

        /// <summary>
        /// Only scheduled for three or more wins. It hides the big-pot panel and shows the streak
        /// panel with one sprite per digit.
        /// </summary>
        private IEnumerator SetWinStreak(float time, int winCount)
        {
            yield return new WaitForSeconds(time);

            Master.audioAgent.PlayAudio("VC_WinStreak", 1);

            GameMaster.BigGestWinPanel.SetActive(false);
            GameMaster.WinStreakPanel.SetActive(true);

            Image number1 = GameMaster.WinStreakNumber1.GetComponent<Image>();
            Image number2 = GameMaster.WinStreakNumber2.GetComponent<Image>();

            //두자리 숫자인경우
            if (winCount > 9)
            {
                number1.sprite = Helper.ResourceLoad<Sprite>("Game/number_" + winCount.ToString().Substring(0, 1));
                number2.sprite = Helper.ResourceLoad<Sprite>("Game/number_" + winCount.ToString().Substring(1, 1));

                number1.gameObject.anchoredPosition(-15, 74); //앞숫자 60
                number1.gameObject.SetActive(true);
                number1.rectTransform().DOScale(1f, 0.3f).OnComplete(() =>
                {
                    number2.gameObject.anchoredPosition(15, 74); //뒷숫자60
                    number2.gameObject.SetActive(true);
                    number2.rectTransform().DOScale(1f, 0.3f);
                });
            }
            else
            {
                number1.sprite = Helper.ResourceLoad<Sprite>("Game/number_" + winCount.ToString());
                number1.gameObject.anchoredPosition(0, 74); //앞숫자 66
                number1.gameObject.SetActive(true);
                number1.rectTransform().DOScale(1f, 0.3f);
            }

            // Counts above 5 also play the trophy effect.
            if (winCount > 5)
            {
                Master.StartCoroutine(GameMaster.SetEffect("WINSTREAK", GameMaster.TrophyImage, new Vector2(0, 0), 3f));
            }
        }

        /// <summary>
        /// Shows the big-pot panel with the amount formatted with commas, and starts seven 3-second
        /// effects on it at the same time.
        /// </summary>
        private IEnumerator SetBigGestPotWin(float time, long chip)
        {
            yield return new WaitForSeconds(time);

            Master.audioAgent.PlayAudio("EC_BigPotWin1", 1);

            GameMaster.BigGestWinPanel.SetActive(true);
            GameMaster.BigGestWinChipText.text = Helper.FormatComma(chip, 0);

            Master.StartCoroutine(GameMaster.SetEffect("BIGPOTWIN_10", GameMaster.BigGestWinPanel, Vector3.zero, 3f));
            Master.StartCoroutine(GameMaster.SetEffect("BIGPOTWIN_50", GameMaster.BigGestWinPanel, Vector3.zero, 3f));
            Master.StartCoroutine(GameMaster.SetEffect("BIGPOTWIN_100", GameMaster.BigGestWinPanel, Vector3.zero, 3f));
            Master.StartCoroutine(GameMaster.SetEffect("BIGPOTWIN_500", GameMaster.BigGestWinPanel, Vector3.zero, 3f));
            Master.StartCoroutine(GameMaster.SetEffect("BIGPOTWIN_1000", GameMaster.BigGestWinPanel, Vector3.zero, 3f));
            Master.StartCoroutine(GameMaster.SetEffect("BIGPOTWIN_2000", GameMaster.BigGestWinPanel, Vector3.zero, 3f));
            Master.StartCoroutine(GameMaster.SetEffect("BIGPOTWIN_10000", GameMaster.BigGestWinPanel, Vector3.zero, 3f));
        }
    }
}
