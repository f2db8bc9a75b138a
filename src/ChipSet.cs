/*
 * Shows a bet as a stack of chip images. An amount is rounded to tens and broken into a string of
 * chip letters, from the largest denomination to the smallest. Each letter then picks a sprite
 * from the betting manager's dictionary for one slot of ChipList. AddChip either adds to or
 * replaces the running ChipValue and redraws the stack; for the local player's stack it also
 * places a value label, and for insurance the owner's photo, above the top chip. ChipCalculation
 * turns a chip string back into a number, and GetLastActiveChip returns the top chip's sprite.
 * OnEnable has to run before AddChip, because the sprite lookup goes through the betting manager
 * it caches.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using DG.Tweening;

public class ChipSet : MonoBehaviour
{
    /// <summary>
    /// Cached on enable; AddChip reads its ChipDic, which is keyed by the denomination written as
    /// text.
    /// </summary>
    private BettingManager bettingManager;

    public GameObject[] ChipList;
    public GameObject ChipPointObject;
    public Text ChipPointText;
    public GameObject PhotoObject;
    public Image OwnerImage;

    [HideInInspector]
    public long ChipValue;
    [HideInInspector]
    public bool isMine;
    [HideInInspector]
    public int Count;

    /// <summary>
    /// Label heights for a stack of 1 to 10 chips; index Count - 1 picks the one just above the top
    /// chip.
    /// </summary>
    float[] ChipPoint_YPos = new float[] { 10, 15, 20, 25, 30, 35, 40, 45, 50, 55 };

    // Use this for initialization
    void OnEnable()
    {
        bettingManager = PGameAgent.Instance.bettingManager;
    }

    /// <summary>
    /// Resets the total so that a stack hidden and later shown again, as pooled objects are, starts
    /// from zero instead of adding to an old amount.
    /// </summary>
    void OnDisable()
    {
        ChipValue = 0;
        ChipPointObject.SetActive(false);
        PhotoObject.SetActive(false);
    }

    public void AddChip(long chipValue, bool isInsurance = false, bool isResult = false)
    {
        // isResult sets the total outright; otherwise the new bet is added to what is already on
        // the stack.
        if (isResult)
        {
            ChipValue = chipValue;
        }
        else
        {
            ChipValue += chipValue;
        }
        string chipString = GetChipString(ChipValue);

        // Every slot is hidden first so that chips left from a taller earlier stack do not stay
        // visible.
        foreach (GameObject chipObj in ChipList)
        {
            chipObj.SetActive(false);
        }
        // At most 10 chips are drawn, which keeps Count - 1 inside ChipPoint_YPos. GetChipString
        // emits the largest denominations first, so a longer string loses only its smallest chips.
        Count = chipString.Length <= 10 ? chipString.Length : 10;

        for (int i = 0; i < Count; i++)
        {
            int chipType = int.MinValue;

            // Each letter maps to the denomination used as the sprite key; for example "FCCCB"
            // gives the keys 2000, 100, 100, 100 and 50.
            switch (chipString[i])
            {
                case 'A':
                    chipType = 10;
                    break;
                case 'B':
                    chipType = 50;
                    break;
                case 'C':
                    chipType = 100;
                    break;
                case 'D':
                    chipType = 500;
                    break;
                case 'E':
                    chipType = 1000;
                    break;
                case 'F':
                    chipType = 2000;
                    break;
                case 'G':
                    chipType = 10000;
                    break;
            }
            ChipList[i].SetActive(true);
            ChipList[i].GetComponent<Image>().sprite = bettingManager.ChipDic[chipType.ToString()];
        }

        if (isMine)
        {
            // The label is moved under this stack before it is positioned, so its anchored
            // position is measured relative to the chips.
            SelreriaChain.SetParent(ChipPointObject, this.gameObject);
            ChipPointText.text = Helper.FormatChipK(ChipValue);
            // The label sits just above the top chip: with a 4-chip stack it goes to y = 35. Count
            // is zero for an empty chip string, and then the lowest position is used.
            SelreriaChain.rectTransform(ChipPointObject).DOAnchorPos(new Vector2(0, ChipPoint_YPos[Mathf.Max(Count - 1, 0)]), 0).OnComplete(delegate ()
            {
                // The label is shown from the tween's completion callback, after it has been
                // placed.
                ChipPointObject.SetActive(true);
            });

            if (isInsurance)
            {
                // The owner's photo goes 20 units above the label, for example y = 55 for a 4-chip
                // stack.
                SelreriaChain.SetParent(PhotoObject, this.gameObject);
                Helper.ImageLoad(OwnerImage, UserInfo.imageUrl);
                SelreriaChain.rectTransform(PhotoObject).DOAnchorPos(new Vector2(0, ChipPoint_YPos[Mathf.Max(Count - 1, 0)] + 20), 0).OnComplete(delegate ()
                {
                    PhotoObject.SetActive(true);
                });
            }
            else
            {
                // Bets that are not insurance hide any photo left over from an earlier insurance
                // display.
                PhotoObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sums the denominations of the letters A to G; any other character adds nothing. For example,
    /// "FCCCB" gives 2000 + 3 * 100 + 50 = 2350.
    /// </summary>
    public int ChipCalculation(string chipString)
    {
        int Value = 0;
        for (int i = 0; i < chipString.Length; i++)
        {
            switch (chipString[i])
            {
                case 'A':
                    Value += 10;
                    break;
                case 'B':
                    Value += 50;
                    break;
                case 'C':
                    Value += 100;
                    break;
                case 'D':
                    Value += 500;
                    break;
                case 'E':
                    Value += 1000;
                    break;
                case 'F':
                    Value += 2000;
                    break;
                case 'G':
                    Value += 10000;
                    break;
            }
        }

        Debug.logger.Log("ChipCalculation value: " + Value);
        return Value;
    }
    /// <summary>
    /// Greedy split of an amount into chip letters. Rounding uses integer division: 2345 becomes
    /// (2350 / 10) * 10 = 2350, and 14 becomes 10. Each pass picks the largest denomination not
    /// above the remainder, appends that letter once per whole chip and keeps the remainder. So
    /// 2350 gives F, then CCC for 350, then B for 50: "FCCCB".
    /// </summary>
    public string GetChipString(long _val)
    {
        long roundVal = ((_val + 5) / 10) * 10;              //1의 자릿수 반올림
        char chipLetter = 'A';
        int amount = int.MinValue;
        int chipCount;
        string retStr = string.Empty;

        // Amounts of 100000 or more are not split; they are shown as the full 10-chip stack of the
        // largest denomination.
        if (roundVal >= 100000)
        {
            return "GGGGGGGGGG";
        }

        while (true)
        {
            // After rounding, only zero reaches this case: 0 / 5 gives no chips and the remainder
            // 0 ends the loop, so an amount of 0 returns an empty string.
            if (0 <= roundVal && roundVal < 5)
            {
                chipLetter = 'A';
                amount = 5;
            }
            else if (10 <= roundVal && roundVal < 50)
            {
                chipLetter = 'A';
                amount = 10;
            }
            else if (50 <= roundVal && roundVal < 100)
            {
                chipLetter = 'B';
                amount = 50;
            }
            else if (100 <= roundVal && roundVal < 500)
            {
                chipLetter = 'C';
                amount = 100;
            }
            else if (500 <= roundVal && roundVal < 1000)
            {
                chipLetter = 'D';
                amount = 500;
            }
            else if (1000 <= roundVal && roundVal < 2000)
            {
                chipLetter = 'E';
                amount = 1000;
            }
            else if (2000 <= roundVal && roundVal < 10000)
            {
                chipLetter = 'F';
                amount = 2000;
            }
            else if (10000 <= roundVal && roundVal < 100000)
            {
                chipLetter = 'G';
                amount = 10000;
            }
            chipCount = (int)(roundVal / amount);
            for (int i = 0; i < chipCount; i++) retStr += chipLetter.ToString();
            roundVal %= amount;

            if (roundVal == 0)
            {
                return retStr;
            }
        }
    }

    /// <summary>
    /// Returns the sprite of the highest drawn chip, or null when nothing has been drawn.
    /// </summary>
    public Sprite GetLastActiveChip()
    {
        if (Count <= 0)
        {
            return null;
        }
        int LastNum = Count - 1;
        return ChipList[LastNum].GetComponent<Image>().sprite;
    }
}
