using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.MessageSet;

public class BonusChip_Panel : MonoBehaviour {

    private MasterAgent Master;
    private LobbyManager lobbyManager;

    private long RemainBonusTime;
    private int RemainBonusCount;
    private long TotalBonusTime;
    private int TotalBonusCount;
    private long PassBonusTime;

    private bool IsGetButtonAction = false;

    public Image TimeGaugeImage;
    public Slider TimeSlider;
    public Text CountText;
    public GameObject ChipsParent;
    public GameObject Chip;

    public GameObject Effect;
    public GameObject GetImage;

    public GameObject RemainTimeParent;
    public Text RemainTimeText;
    public Text RemainTimeTextMinSec;
    private int RemainTime = 0;

    public float ChipMoveTime;

    public GameObject[] Chips;
    public Vector3[] ChipsPosition;
    private bool isGetTime = false;

    public GameObject ChipText;
    public Sprite[] ChipSpriteList;
    public GameObject BonusChipTimerEffect;
    public GameObject BonusChipEffect;
    public GameObject Toposition;
    public RectTransform EffectPos;
    public RectTransform EffectCenterPos;
    public GameObject ChipGetEffect;
    public GameObject PickItemEffect;
    public GameObject GetTouchEffect;

    private int CountSecondIdx = 61;
    private float CallTime = 60;
    private RES_BonusChip Data;

    private Vector3 FromPos = new Vector3(-480f, 102f, 0f);
    private Vector3 ToPos = new Vector3(-157f, -333f, 0f);

    void Awake () {
        Master = MasterAgent.Instance;
    }

    public void InitBonusChip()
    {
        GetImage.SetActive(false);
        RemainTimeParent.SetActive(false);
        BonusChipTimerEffect.SetActive(false);

        RemainBonusCount = UserInfo.remainBonusCount;
        RemainBonusTime = UserInfo.remainBonusTime;

        TotalBonusCount = UserInfo.totalBonusCount;
        TotalBonusTime = UserInfo.totalBonusTime;
        CountText.text = RemainBonusCount.ToString() + "/" + TotalBonusCount.ToString();
        PassBonusTime = TotalBonusTime - RemainBonusTime;

        if (RemainBonusCount == 0)
        {
            TimeGaugeImage.fillAmount = 0f;
            ChipDraw(0f);
        }
        else
        {
            float value = (float)PassBonusTime / (float)TotalBonusTime;

            if (value >= 1f)
            {
                TimeGaugeImage.fillAmount = 1f;
                ChipDraw(value);
                isGetTime = true;
                PossibleGetBonusChip();
            }
            else
            {
                TimeGaugeImage.fillAmount = value;
                RemainTimeParent.SetActive(true);
                RemainTimeText.transform.parent.gameObject.SetActive(true);
                RemainTimeText.text = ((int)(RemainBonusTime / 60)).ToString();
                RemainTime = (int)(RemainBonusTime / 60);
                ChipDraw(value);
                InvokeRepeating("AddSecond", CallTime, CallTime);
            }
        }       
    }

    private void ChipDraw(float value)
    {
        if(value <= 0.2f)
        {
            SetActiveChips(1);            
        }
        else if(value <= 0.4f && value > 0.2f)
        {
            SetActiveChips(2);            
        }
        else if (value <= 0.6f && value > 0.4f)
        {
            SetActiveChips(3);           
        }
        else if (value <= 0.8f && value > 0.6f)
        {
            SetActiveChips(4);            
        }
        else if(value <= 1f && value > 0.8f)
        {
            SetActiveChips(5);            
        }
    }

    private void SetActiveChips(int index)
    {
        for (int i = 0; i < Chips.Length; i++)
        {
            Chips[i].SetActive(false);
        }

        for (int i = 0; i < index; i++)
        {
            Chips[i].SetActive(true);            
        }
    }

    private void AddSecond()
    {
        PassBonusTime = PassBonusTime + (long)CallTime;
        float value = (float)PassBonusTime / (float)TotalBonusTime;
        TimeGaugeImage.fillAmount = value;
        ChipDraw(TimeGaugeImage.fillAmount);
        RemainTime -= 1;
        if (RemainTime <= 0)
        {
            RemainTimeTextMinSec.text = "Sec";
            InvokeRepeating("CountSecond", 0f, 1.1f);
            CancelInvoke("AddSecond");            
        }
        else
        {
            RemainTimeText.text = RemainTime.ToString();
        }
    }

    private void CountSecond()
    {
        CountSecondIdx -= 1;

        if (CountSecondIdx == 0)
        {
            PassBonusTime = PassBonusTime + (long)CallTime;
            float value = (float)PassBonusTime / (float)TotalBonusTime;
            TimeGaugeImage.fillAmount = value;
            ChipDraw(TimeGaugeImage.fillAmount);

            if (TimeGaugeImage.fillAmount >= 1f)
            {
                isGetTime = true;
                RemainTimeTextMinSec.text = "Min";
                RemainTimeText.transform.parent.gameObject.SetActive(false);
                RemainTimeParent.SetActive(false);
                CancelInvoke("CountSecond");                
                PossibleGetBonusChip();
                CountSecondIdx = 61;
                return;
            }
        }
        RemainTimeText.text = CountSecondIdx.ToString();

    }

    private void PossibleGetBonusChip()
    {           
        if (isGetTime)
        {
            BonusChipTimerEffect.SetActive(true);
            Effect.SetActive(true);
            GetImage.SetActive(true);
            IsGetButtonAction = true;

            GetButtonAnimation();
        }
    }

    private void GetButtonAnimation()
    {
        if (!IsGetButtonAction) return;

        GetImage.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        GetImage.transform.localScale = Helper.DefaultScale;

        TweenCallback callback = delegate ()
        {
            // 설정해둔 진동을 반복실행 + 콜백
            GetImage.transform.DOLocalRotate(new Vector3(360f, 0f, 0f), 0.7f, RotateMode.LocalAxisAdd)
                .SetLoops(3)
            .OnComplete(() => {
                GetButtonAnimation();
            });

        };
        GetImage.transform.DOScale(1.1f, 0.7f).SetLoops(6, LoopType.Yoyo).OnComplete(callback);
    }

    private void ImpossibleGetBonusChip()
    {
        if (!isGetTime)
        {
            BonusChipTimerEffect.SetActive(false);
            Effect.SetActive(false);
            GetImage.SetActive(false);
            IsGetButtonAction = false;
            RemainTimeParent.SetActive(true);
            RemainTimeText.transform.parent.gameObject.SetActive(true);
        }
    }

    public void BonusChipButtonAct()
    {
        if (isGetTime)
        {
#if UNITY_ANDROID || UNITY_IOS
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Master.GoogleAdMob.Destroy();
                Master.SetGoogleInterstitialAd();
            }
#endif

            isGetTime = false;
            Request_BonusChip();
        }            
    }

    private void Request_BonusChip()
    {
        REQ_BonusChip req = new REQ_BonusChip();

        Master.HttpSend<RES_BonusChip>("bonuschip", true, req, (RES_BonusChip res) =>
        {
            if (res.code == "OK")
            {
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
                CountText.text = RemainBonusCount.ToString() + "/" + TotalBonusCount.ToString();

                Data = res;

                StartBonusChipAnimation();
                ImpossibleGetBonusChip();
                InitBonusChip();
            }
            else if (res.code == "CAN_NOT_BONUS")
            {
                Helper.ShowModalPopup(("CAN_NOT_BONUS"), "ERROR", MODAL_TYPE.OK_ONLY);
            }
           
        });        
    }

    public void StartBonusChipAnimation()
    {
        MasterAgent.Instance.audioAgent.PlayAudio("bonusChip", 1.0f);

        GameObject chip_bonusEffect = Instantiate(GetTouchEffect);
        if (chip_bonusEffect.GetComponent<AudioSource>())
        {
            chip_bonusEffect.GetComponent<AudioSource>().enabled = UserInfo.isSoundEffect;
        }

        chip_bonusEffect.AddComponent<RectTransform>();
        chip_bonusEffect.SetParent(EffectCenterPos);
        chip_bonusEffect.localPosition(Vector3.zero);

        StartCoroutine(BonusChipAnimation());

        return;
    }

    IEnumerator BonusChipAnimation()
    {
        int size = 150;
        int index = 0;

        for (int i = 0; i < 5; i++)
        {
            Vector3 scaleSize = new Vector3(size, size, 1);

            GameObject chip = Instantiate(BonusChipEffect);
            chip.name = "BonusChip_" + index;
            chip.AddComponent<RectTransform>();            
            chip.GetComponent<ParticleSystem>().startSize = size;
            chip.SetParent(ChipsParent);
            chip.rectTransform().localPosition = EffectPos.localPosition;
            chip.localScale(Helper.DefaultScale);

            chip.transform.DOMove(Toposition.transform.position, 0.8f).OnComplete(() =>
            {
                foreach (GameObject item in Chips)
                {
                    item.SetActive(false);
                }

                GameObject effect = Instantiate(PickItemEffect);
                if (effect.GetComponent<AudioSource>())
                {
                    effect.GetComponent<AudioSource>().enabled = UserInfo.isSoundEffect;
                }
                effect.AddComponent<RectTransform>();
                effect.SetParent(Toposition.transform);
                effect.localPosition(Vector3.zero);
            });
            yield return new WaitForSeconds(0.15f);

            size = size - 25;
            index++;
        }

        GameObject.Find("NewLobbyManager").GetComponent<NewLobbyManager>().PlusUserChip(Data.bonusChip);

        if (UserInfo.isAdmop)
        {
#if UNITY_ANDROID || UNITY_IOS
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (!Master.GoogleAdMob.IsLoaded())
                {
                    Master.GoogleAdMob.Destroy();
                    Master.SetGoogleInterstitialAd();
                }
                Master.GoogleAdMob.Show();
            }
#endif
        }

        yield break;
    }

    private void ChipRemove(int total)
    {
        if (total < 0)
            return;

        var chip = Instantiate(Chip);
        chip.GetComponent<Image>().sprite = ChipSpriteList[(4 - total)];
        chip.SetParent(ChipsParent);
        chip.localScale(Helper.DefaultScale);
        chip.rectTransform().localPosition = ChipsPosition[total];

        Chips[total].SetActive(false);
        chip.SetParent(ChipText);
        chip.localScale(Helper.DefaultScale);
        chip.FindChild("TwinkleParticle").SetActive(true);

        chip.rectTransform().DOAnchorPos(new Vector2(0, 0), 0.3f).OnComplete(() => {
            Destroy(chip);
            ChipRemove(total = total - 1);
        });
    }

}
