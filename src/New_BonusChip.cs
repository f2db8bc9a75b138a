/*
 * Drives the lobby's timed bonus chip. InitBonusChip copies the remaining and total count and time
 * from UserInfo and sets a 0 to 1 slider from elapsed over total time. While time remains,
 * AddSecond ticks once a minute and lowers the minute display; when the minutes reach zero,
 * CountSecond counts seconds until the slider fills. A full slider sets isGetTime and starts
 * looping tweens. A button press then claims the bonus: the reply is written to UserInfo, a
 * flying-chip animation credits the lobby and may show an ad, the tweens stop, and InitBonusChip
 * starts the next cycle.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class New_BonusChip : MonoBehaviour
{
    #region Instances
    MasterAgent Master;
    #endregion

    #region UI Properties
    public NewLobbyManager Lobby;
    public Slider TimeSlider;
    public GameObject FillArea;

    public Text RemainTimeText;
    public Text CountText;

    public GameObject BonusChipTextObject;
    public GameObject ChipImage;

    public GameObject ChipImageObject;
    public Text RemainTimeTextMinSec;

    public GameObject BonusChipEffect;
    public RectTransform EffectPos;
    public GameObject Toposition;
    public GameObject PickItemEffect;
    public GameObject PickItemEffectArea;
    #endregion

    #region Local Properties
    /// <summary>
    /// Holds the last successful reply; BonusChipAnimation reads its bonusChip, so it is set before
    /// StartBonusChipAnimation runs.
    /// </summary>
    private RES_BonusChip Data;
    /// <summary>
    /// Times are handled as seconds: they are divided by 60 for the minute display and advanced by
    /// CallTime (60) on each minute tick.
    /// </summary>
    private long RemainBonusTime;
    private int RemainBonusCount;
    private long TotalBonusTime;
    private int TotalBonusCount;
    private long PassBonusTime;
    /// <summary>
    /// True while the bonus can be claimed; it is set when the slider fills and cleared on the
    /// button press before the request goes out.
    /// </summary>
    private bool isGetTime;

    /// <summary>
    /// Whole minutes left, shown in RemainTimeText and lowered by AddSecond.
    /// </summary>
    private int RemainTime;
    /// <summary>
    /// Counts down the final seconds; it starts at 61, so the first CountSecond call shows 60.
    /// </summary>
    private int CountSecondIdx = 61;
    /// <summary>
    /// Serves both as the minute tick interval in seconds and as the seconds added to PassBonusTime
    /// on each tick.
    /// </summary>
    private float CallTime = 60f;
    #endregion

    #region Unity Function
    void Awake()
    {
        Master = MasterAgent.Instance;
    }

    /// <summary>
    /// Also runs at the end of every successful claim, so it must restart the timer cleanly from
    /// the new UserInfo values.
    /// </summary>
    public void InitBonusChip()
    {
        RemainBonusCount = UserInfo.remainBonusCount;
        RemainBonusTime = UserInfo.remainBonusTime;
        TotalBonusCount = UserInfo.totalBonusCount;
        TotalBonusTime = UserInfo.totalBonusTime;

        // 횟수 갱신.
        CountText.text = RemainBonusCount + " / " + TotalBonusCount;

        // 경과 시간 계산
        PassBonusTime = TotalBonusTime - RemainBonusTime;
        // 슬라이더 최대치 설정
        TimeSlider.maxValue = 1.0f;
        // With no bonuses left, the fill and time texts are hidden and no timer is started.
        if (RemainBonusCount == 0)
        {
            FillArea.SetActive(false);
            RemainTimeText.gameObject.SetActive(false);
            RemainTimeTextMinSec.gameObject.SetActive(false);
        }
        else
        {
            FillArea.SetActive(true);
            RemainTimeText.gameObject.SetActive(true);
            RemainTimeTextMinSec.gameObject.SetActive(true);
            // 퍼센테이지 계산
            float percent = (float)PassBonusTime / (float)TotalBonusTime;
            if (percent >= 1.0f)
            {
                TimeSlider.value = 1.0f;
                isGetTime = true;
                RemainTimeText.gameObject.SetActive(false);
                RemainTimeTextMinSec.gameObject.SetActive(false);
                // The wait has already passed, so the claim animation starts at once and no timer
                // is scheduled.
                PossibleGetBonusChip();
            }
            else
            {
                TimeSlider.value = percent;
                RemainTimeText.text = ((int)(RemainBonusTime / 60)).ToString();
                RemainTime = (int)(RemainBonusTime / 60);
                // Cancelling first keeps two AddSecond schedules from stacking when InitBonusChip
                // runs again.
                CancelInvoke("AddSecond");
                // The first tick comes 60 seconds from now, then one every 60 seconds.
                InvokeRepeating("AddSecond", CallTime, CallTime);
            }
        }
    }

    private void PossibleGetBonusChip()
    {

        if (isGetTime)
        {
            SelreriaChain.rectTransform(BonusChipTextObject).DOScale(1.2f, 1f).SetLoops(-1, LoopType.Yoyo);
            SelreriaChain.rectTransform(ChipImage).DORotate(new Vector3(0, 360, 0), 1f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Restart);

        }
    }

    private void ImpossibleGetBonusChip()
    {
        if (isGetTime == false)
        {
            SelreriaChain.rectTransform(BonusChipTextObject).DOKill();
            SelreriaChain.rectTransform(ChipImage).DOKill();
            SelreriaChain.localScale(BonusChipTextObject, Vector3.one);
            SelreriaChain.rectTransform(ChipImage).localRotation = Quaternion.Euler(0, 0, 0);
        }

    }

    /// <summary>
    /// Each call adds one minute of elapsed time and lowers RemainTime by one. Example: RemainTime
    /// 2 becomes 1 and the text shows 1; the next call reaches 0 and switches to seconds.
    /// </summary>
    private void AddSecond()
    {
        PassBonusTime += (long)CallTime;
        float per = (float)PassBonusTime / (float)TotalBonusTime;
        TimeSlider.value = per;
        RemainTime--;
        // Hands off to the seconds countdown: the label becomes "Sec", CountSecond starts at once
        // and repeats every 1.1 seconds, and the minute ticks stop.
        if (RemainTime <= 0)
        {
            RemainTimeTextMinSec.text = "Sec";
            InvokeRepeating("CountSecond", 0.0f, 1.1f);
            CancelInvoke("AddSecond");
        }
        else
        {
            RemainTimeText.text = RemainTime.ToString(); ;
        }
    }

    /// <summary>
    /// Lowers the seconds counter each call; at zero it adds one more CallTime to the elapsed time
    /// and finishes only if the slider is full. Slider.value is clamped to maxValue, so an
    /// overshoot still reads exactly 1.
    /// </summary>
    private void CountSecond()
    {
        CountSecondIdx--;
        if (CountSecondIdx == 0)
        {
            PassBonusTime += (long)CallTime;
            float per = (float)PassBonusTime / (float)TotalBonusTime;
            TimeSlider.value = per;
            if (TimeSlider.value >= 1)
            {
                isGetTime = true;
                RemainTimeTextMinSec.text = "Min";
                RemainTimeText.gameObject.SetActive(false);
                CancelInvoke("CountSecond");
                PossibleGetBonusChip();
                // Reset so the next cycle's countdown starts from 60 again.
                CountSecondIdx = 61;
                return;
            }
        }

        RemainTimeText.text = CountSecondIdx.ToString();
    }
    #endregion

    #region Button Event
    /// <summary>
    /// Presses do nothing until the bonus is claimable.
    /// </summary>
    public void BonusChipButtonAct()
    {
        if (isGetTime == true)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // On mobile, the interstitial is destroyed and created again before claiming, so
                // an ad can be loading while the claim request and animation run.
                Master.GoogleAdMob.Destroy(); // 파괴
                Master.SetGoogleInterstitialAd(); // 생성 및 로드
            }

            // Cleared before the request, so further taps are ignored while the request is in
            // flight.
            isGetTime = false;

            Request_BonusChip();
        }
    }


    private void Request_BonusChip()
    {
        Master.HttpSend<RES_BonusChip>("bonuschip", true, new REQ_BonusChip(), (RES_BonusChip res) =>
        {
            if (res.code == "OK")
            {
                // UserInfo is updated first because InitBonusChip, which runs at the end of this
                // callback, reads its values from there.
                UserInfo.remainBonusTime = res.remainBonusTime;
                UserInfo.remainBonusCount = res.remainCount;
                UserInfo.totalBonusTime = res.totalBonusTime;
                UserInfo.totalBonusCount = res.totalBonusCount;
                UserInfo.userChip = res.userChip;


                RemainBonusCount = UserInfo.remainBonusCount;
                RemainBonusTime = UserInfo.remainBonusTime;
                TotalBonusCount = UserInfo.totalBonusCount;
                TotalBonusTime = UserInfo.totalBonusTime;

                RemainTimeText.text = ((int)(RemainBonusTime / 60)).ToString();
                RemainTime = (int)(RemainBonusTime / 60);

                // 횟수 갱신.
                CountText.text = RemainBonusCount + " / " + TotalBonusCount;

                // 애니메이션 출력.
                Data = res;
                // The order matters: the animation needs Data, ImpossibleGetBonusChip stops the
                // tweens only because isGetTime is already false, and InitBonusChip then restarts
                // the timer.
                StartBonusChipAnimation();
                ImpossibleGetBonusChip();
                InitBonusChip();
            }

            else if (res.code == "CAN_NOT_BONUS")
            {
                // Any other reply code is ignored without a message.
                Helper.ShowModalPopup("CAN_NOT_BONUS", "ERROR", MODAL_TYPE.OK_ONLY);
            }
        });
    }
    #endregion

    #region BonusChip Animation
    public void StartBonusChipAnimation()
    {
        MasterAgent.Instance.audioAgent.PlayAudio("bonusChip", 1.0f);
        StartCoroutine(BonusChipAnimation());
    }

    /// <summary>
    /// Spawns five chip effects 0.15 s apart at EffectPos; each one flies for 0.8 s to Toposition
    /// and, when it arrives, spawns a pick effect. The chips are credited after the fifth spawn's
    /// wait, about 0.75 s in, before the last chip arrives.
    /// </summary>
    IEnumerator BonusChipAnimation()
    {
        int size = 150; // 시작사이즈가 150, 차씩 줄여나감
        int index = 0;
        for (int i = 0; i < 5; i++)
        {
            var chip = Instantiate(BonusChipEffect);
            chip.name = "BonusChip_" + index;
            chip.AddComponent<RectTransform>();
            SelreriaChain.SetParent(chip, ChipImageObject);
            SelreriaChain.rectTransform(chip).localPosition = EffectPos.localPosition;
            chip.transform.DOMove(Toposition.transform.position, 0.8f).OnComplete(() =>
            {
                var target = Instantiate(PickItemEffect);
                // The pick effect's sound follows the user's sound-effect setting.
                if (target.GetComponent<AudioSource>())
                {
                    target.GetComponent<AudioSource>().enabled = UserInfo.isSoundEffect;
                }
                target.AddComponent<RectTransform>();
                SelreriaChain.SetParent(target, PickItemEffectArea.transform);
                SelreriaChain.localPosition(target, Vector3.zero);
                SelreriaChain.localScale(target, Helper.DefaultScale);
            });

            yield return new WaitForSeconds(0.15f);

            size -= 25;
            index++;
        }

        // The whole bonus is credited once, not once per flying chip.
        Lobby.PlusUserChip(Data.bonusChip);

        if (UserInfo.isAdmop)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // If no ad has loaded, a new one is created before Show is called.
                if (!Master.GoogleAdMob.IsLoaded())
                {
                    Master.GoogleAdMob.Destroy(); // 파괴
                    Master.SetGoogleInterstitialAd(); // 생성 및 로드
                }

                Master.GoogleAdMob.Show(); // 광고 보여주기
            }
        }
    }
    #endregion
}
