/*
 * Shows the insurance choice for the seated players at the listed chairs, with a countdown, and
 * hides itself when the countdown ends. Chair numbers are 1-based and index every per-seat array
 * at chairNum - 1. A Yes press sends an insurance request for the chosen chair and passes the
 * reply to GameService. A No press shrinks that seat's buttons away.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Com.Selreria.Casino.Service;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using DG.Tweening;

public class InsurancePanel : MonoBehaviour
{
    public GameObject[] Insurance_Object;

    public GameObject[] YesButtonList;
    public GameObject[] NoButtonList;
    public InsuranceUserInfo[] UserInfoList;

    public GameObject TimerObject;
    public Text TimerText;
    public Image TimerImage;

    /// <summary>
    /// Remaining countdown seconds; inside this class the name refers to this field rather than to
    /// Unity's Time class.
    /// </summary>
    private int Time;
    /// <summary>
    /// Number of seats shown and not yet declined: ActiveInsurance adds to it,
    /// InActiveInsuranceButton subtracts from it and OnDisable resets it.
    /// </summary>
    private int InsuranceButtonCount;

    void OnEnable()
    {
        MasterAgent.Instance.audioAgent.PlayAudio("Insurance");
    }

    void OnDisable()
    {
        StopCoroutine("TimerAnimation");
        InsuranceButtonCount = 0;
    }

    public void RefreshUserChip(int chairNum, long userChip)
    {
        UserInfoList[chairNum - 1].SetUserChip(userChip);
    }

    public void ActiveInsurance(List<int> chairNumList, int time)
    {
        Time = time;
        // Every seat is hidden and its buttons are restored to full size, undoing the shrink
        // applied when a seat was declined earlier.
        for (int i = 0; i < Insurance_Object.Length; i++)
        {
            Insurance_Object[i].SetActive(false);
            SelreriaChain.localScale(YesButtonList[i], Vector3.one);
            SelreriaChain.localScale(NoButtonList[i], Vector3.one);
            UserInfoList[i].gameObject.SetActive(false);
        }
        foreach (GameObject insuranceObj in Insurance_Object)
        {
            // The chair number is the part of the object's name after the first underscore, so a
            // name ending in "_3" gives chair 3.
            string num = insuranceObj.name.Split('_')[1];
            int chairNum = int.Parse(num);

            for (int i = 0; i < chairNumList.Count; i++)
            {
                if (chairNum == chairNumList[i])
                {
                    Chair chair = PGameAgent.Instance.GetChair(chairNum);
                    // A listed chair with no seated player is skipped and gets no buttons.
                    if (!chair.Is_Sit)
                        continue;

                    YesButtonList[chairNum - 1].GetComponent<Button>().interactable = true;
                    NoButtonList[chairNum - 1].GetComponent<Button>().interactable = true;

                    Insurance_Object[chairNum - 1].SetActive(true);
                    UserInfoList[chairNum - 1].SetUserInfo(chair.UserIdText.text, chair.UserName, chair.UserChipText.text, chair.ImageUrl);
                    InsuranceButtonCount++;
                }
            }
        }
        // If the panel was hidden, activating it plays the insurance sound through OnEnable.
        this.gameObject.SetActive(true);
        StartCoroutine("TimerAnimation");
    }

    public void ActiveInsuranceButton(int num)
    {
        YesButtonList[num - 1].GetComponent<Button>().interactable = true;
    }

    public void YesInsuranceButton(int num)
    {
        YesButtonList[num - 1].GetComponent<Button>().interactable = false;
        MasterAgent.Instance.audioAgent.PlayAudio("button");

        PREQ_Insurance req = new PREQ_Insurance();
        req.chairNumber = PGameInfo.mainChairNumber;
        req.insuranceChairNumber = num;

        MasterAgent.Instance.GameSocketSend(req, (string res) =>
        {
            GameService.Instance.ProcessRun(res);
        });
    }

    public void InActiveInsuranceButton(int num)
    {
        MasterAgent.Instance.audioAgent.PlayAudio("button");

        SelreriaChain.rectTransform(YesButtonList[num - 1]).DOScale(0, 0.2f);
        SelreriaChain.rectTransform(NoButtonList[num - 1]).DOScale(0, 0.2f);
        InsuranceButtonCount--;
    }

    IEnumerator TimerAnimation()
    {
        TimerImage.fillAmount = 1;
        // The ring drains over the whole countdown: with a time of 5 it empties in 4.5 s, matching
        // five 0.9 s ticks.
        TimerImage.DOFillAmount(0, Time * 0.9f);
        while (true)
        {
            // With a time of 5 the text shows 5, 4, 3, 2, 1, and the panel hides after the fifth
            // wait; hiding it also resets the seat count in OnDisable.
            if (Time <= 0)
            {
                this.gameObject.SetActive(false);
                yield break;
            }

            TimerText.text = Time.ToString();
            // Each number pops in from zero scale to full size over one tick.
            SelreriaChain.rectTransform(TimerText.gameObject).localScale = Vector3.zero;
            SelreriaChain.rectTransform(TimerText.gameObject).DOScale(1, 0.9f);
            Time--;
            yield return new WaitForSeconds(0.9f);
        }
    }
}
