/*
 * Fetches recommended friends and shows them as a row of items that slides left one slot at a
 * time. The first response fills up to five slots at fixed x positions, and every later friend
 * waits in a queue. MoveFriendPanel then runs in a loop. It waits, tweens every item one slot left
 * and destroys the item that leaves the row. It adds a queued friend in the far-right slot, then
 * either starts the next slide or fetches more friends. The coroutine and
 * Request_FriendRecommendList call each other, so only one slide cycle should run at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.MessageSet;
using System;
using DG.Tweening;
using Com.Selreria.Casino.Support;

public class FriendRecommendPanel : MonoBehaviour {
    /// <summary>마스터 에이전트</summary>
    MasterAgent Master;

    /// <summary>친구 딱지들이 움직이는 시간</summary>
    const float MoveTime = 2.0f;

    /// <summary>친구 딱지들이 생성되기 시작하는 시간 간격</summary>
    float interval = 10.0f;

    /// <summary>IsFirstTime 인지 아닌지 판단하는 변수</summary>
    bool IsFirstTime = true;

    /// <summary>친구 딱지를 움직이는 Thread 상태를 판단해주는 변수</summary>
    bool IsMoveFriendPanel;

    /// <summary>친구 딱지들이 들어가있는 패널</summary>
    public GameObject FriendPanel;

    /// <summary>친구 딱지들을 저장하는 큐</summary>
    Queue<RecommendList> DataList = new Queue<RecommendList>();

    void Awake() {
        // Cached here because every request and refetch in this class goes through it.
        Master = MasterAgent.Instance;
    }

    /// <summary>
    /// 하트뿅뿅 친구 정보를 API요청하는 함수
    /// </summary>
    public void Request_FriendRecommendList() {
        Master.HttpSend<RES_FriendRecommendList>("friend/recommend/list", false, new REQ_FriendRecommendList(), (RES_FriendRecommendList res) => {
            if (res.code == "OK") {
                Vector2 FriendVector;

                // Only the first response builds visible items, and only for indices 0 to 4;
                // everything else is queued. For example, eight friends on the first call give
                // five items and three queued entries; on later calls all eight are queued.
                for (int j = 0; j < res.friends.Count; j++) {
                    // 친구 딱지 개수가 5개 전까지만 쌓아준다.
                    if (IsFirstTime && j <= 4) {
                        // Prefab을 불러온다.
                        GameObject FriendObject = Helper.PrefabLoad("Prefabs/Common/Friend_Item", FriendPanel);
                        FriendRecommendInfo Friend = FriendObject.GetComponent<FriendRecommendInfo>();

                        // API 정보를 값에 넣는다.
                        Friend.UserNameText.text = res.friends[j].name;
                        Friend.UserIdText.text = res.friends[j].userId.ToString();
                        Friend.Data = res.friends[j];
                        Helper.ImageLoad(Friend.UserPhotoImage, res.friends[j].imageUrl);

                        // Slots are 106 units apart, starting at x = 73.5. The default branch
                        // covers j == 4 and puts it at 497.5, the rightmost slot.
                        switch (j) {
                            case 0:
                                FriendVector = new Vector2(73.5f, 49);
                                break;
                            case 1:
                                FriendVector = new Vector2(179.5f, 49);
                                break;
                            case 2:
                                FriendVector = new Vector2(285.5f, 49);
                                break;
                            case 3:
                                FriendVector = new Vector2(391.5f, 49);
                                break;
                            default:
                                FriendVector = new Vector2(497.5f, 49);
                                break;
                        }
                        FriendObject.anchoredPosition(FriendVector);
                    } else {
                        // 그 이후 API로 받은 데이터는 일단 Queue에 저장만한다.
                        DataList.Enqueue(res.friends[j]);
                    }
                }

                // This starts the slide cycle after each successful response, including refetches
                // from MoveFriendPanel, which is how that loop continues. IsFirstTime is cleared
                // afterwards, so later responses only fill the queue.
                StartCoroutine(MoveFriendPanel());
                IsFirstTime = false;
            } else if (res.code == "NOT_FOUND_USER") {
                Helper.ShowModalPopup("NOT_FOUND_USER", "ERROR", Com.Selreria.Casino.Common.MODAL_TYPE.OK_ONLY);
            }
        });
    }

    /// <summary>
    /// 친구 딱지들을 오른쪽에서 왼쪽으로 움직여주는 함수(하트뿅뿅)
    /// </summary>
    IEnumerator MoveFriendPanel() {
        // Each slide waits interval seconds (10) before moving anything.
        yield return new WaitForSeconds(interval);

        int completeCount = 0;
        Vector2 pos = new Vector2();
        for (int j = 0; j < FriendPanel.GetComponentsInChildren<Button>().Length; j++) {
            Button item = FriendPanel.GetComponentsInChildren<Button>()[j];
            // Each item's target is one slot to the left of index j's slot. Item 0 goes from 73.5
            // to -32.5 (off the left edge), item 1 goes to 73.5, and so on. Any index of 5 or more
            // targets 497.5.
            switch (j) {
                case 0:
                    pos = new Vector2(-32.5f, 49);
                    break;
                case 1:
                    pos = new Vector2(73.5f, 49);
                    break;
                case 2:
                    pos = new Vector2(179.5f, 49);
                    break;
                case 3:
                    pos = new Vector2(285.5f, 49);
                    break;
                case 4:
                    pos = new Vector2(391.5f, 49);
                    break;
                default:
                    pos = new Vector2(497.5f, 49);
                    break;
            }

            // completeCount is shared by all the tween callbacks. The cleanup below runs once,
            // when the count equals the current number of buttons, that is, after every tween has
            // finished.
            item.rectTransform().DOAnchorPos(pos, MoveTime).SetEase(Ease.InOutExpo).OnComplete(() => {
                completeCount++;
                int itemCount = FriendPanel.GetComponentsInChildren<Button>().Length;
                if (itemCount == completeCount) {
                    // 미리 맨 앞에 들어가있는 친구 딱지를 삭제한다.
                    Button FriendObject = FriendPanel.GetComponentsInChildren<Button>()[0];
                    // Only the first item that actually ended at a negative x (the -32.5 slot) is
                    // removed.
                    if (FriendObject.anchoredPosition().x < 0) {
                        DestroyImmediate(FriendObject.gameObject);
                    }

                    if (DataList.Count > 0) {
                        // 큐 요청 코드
                        var Info = DataList.Dequeue();
                        // The new item takes the rightmost slot, 497.5, which the slide just
                        // emptied.
                        GameObject Loader = Helper.PrefabLoad("Prefabs/Common/Friend_Item", FriendPanel);
                        FriendRecommendInfo m_friend = Loader.GetComponent<FriendRecommendInfo>();

                        // RES_FriendRecommendList에서 받은 정보를 값을 넣어준다.
                        m_friend.UserNameText.text = Info.name;
                        m_friend.UserIdText.text = Info.userId.ToString();
                        m_friend.Data = Info;
                        Helper.ImageLoad(m_friend.UserPhotoImage, Info.imageUrl);

                        Loader.anchoredPosition(new Vector2(497.5f, 49));
                    }

                    // Queue에 남은 값이 5개 이하일 때 다시 하트뿅뿅이 끝나기전 친구를 더 받도록 설정한다.
                    if (DataList.Count <= 5) {
                        // The response will enqueue more friends and start MoveFriendPanel again,
                        // so no coroutine is started on this branch.
                        Request_FriendRecommendList();
                    } else {
                        // With more than five friends still queued, the next slide is scheduled
                        // directly.
                        StartCoroutine(MoveFriendPanel());
                    }

                }
            });
        }
    }

    /// <summary>
    /// 프로필버튼을 눌렀을 때 호출되는 함수
    /// </summary>
    /// <param name="idText">User ID Text객체</param>
    public void ShowProfile(Text idText) {
        Helper.ShowProfilePopup(idText);
    }
}
