/*
 * Drives the on-screen display of one hand in the Pontoon scene: card images, a running point
 * label, result badges and win, lose or tie animations. Cards are dealt one at a time by
 * ShowCard(string, string), which fills the slot at CardCount and then advances it, or redrawn all
 * at once from the Cards list by ShowCard(bool). Positions and sizes come from Helper tables
 * indexed by card count, so CardCount, Cards and those tables must stay in step. SetResult draws
 * whatever CardResult and CardPoint hold, so callers set them first, CardPoint through
 * SetCardPoint. Clear resets the set when the component is disabled, but only in the Pontoon
 * scene.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardSet : MonoBehaviour
{
    public int ChairNumber;
    public GameObject LightBG; // 라이트 BG
    public GameObject CardPointObject; // 카드 포인트 오브젝트
    public GameObject Sum_BG; // 카드 포인트 BG
    public GameObject Sum_LightBG; // 카드 포인트 LightBG
    public Text SumText; // 카드 포인트
    public GameObject Arrow; // 화살표

    /// <summary>
    /// Chooses which Helper layout tables ShowCard and SetResult use; DEALER is handled only by
    /// ShowCard(string, string).
    /// </summary>
    public P_CARDSET_TYPE Type;

    [HideInInspector]
    public string CardPoint;    // 현재 카드의 포인트
    [HideInInspector]
    public int CardCount;   // 현재 카드셋에 있는 카드의 갯수

    [HideInInspector]
    public List<string> Cards = new List<string>();    // 현재 카드셋 리스트에 들어 있는 카드셋 이름
    [HideInInspector]
    public P_CARD_RESULT CardResult;    // 현재 카드셋의 결과
    public GameObject[] CardList;   // 한장의 카드셋에 들어 있는 카드 리스트
    [HideInInspector]
    public List<string> DealerCardPointList = new List<string>();    // 카드 포인트 리스트

    public GameObject Pontoon;   // 카드셋이 폰툰일 경우
    public GameObject LuckySeven;    // 카드셋이 럭키 7일 경우
    public GameObject SixCard;    // 카드셋이 Six Card 일 경우
    public GameObject Bust;  // 카드셋이 Bust 인 경우
    public GameObject Lose;  // 카드셋이 Lose 인 경우

    public GameObject Win_Animation;  // 승리 애니메이션
    public GameObject Lose_Animation; // 패배 애니메이션
    public GameObject Tie_Animation; // 무승부 애니메이션

    /// <summary>
    /// Returning a disabled set to its empty state means it shows no cards from the last round when
    /// it is enabled again.
    /// </summary>
    private void OnDisable() {
        Clear();
    }

    public void Clear()
    {
        // Outside the Pontoon scene nothing is reset, so cards, counts and badges keep their
        // values.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name != "Pontoon")
        {
            return;
        }

        this.Cards.Clear();

        CardPointObject.SetActive(false);
        CardPoint = string.Empty;

        DealerCardPointList.Clear();
        CardCount = 0;

        // CardCount is already 0 here, so the point label goes back to the first-slot position.
        SelreriaChain.sizeDelta(Sum_BG, Helper.CARDPOINT_BG_SIZE);
        SelreriaChain.localPosition(CardPointObject, Helper.CARDSET_POINT_POS[CardCount]);

        CardResult = P_CARD_RESULT.NONE;

        Pontoon.SetActive(false);
        LuckySeven.SetActive(false);
        SixCard.SetActive(false);
        Bust.SetActive(false);
        Lose.SetActive(false);

        Effect_OFF();

        Win_Animation.SetActive(false);
        Lose_Animation.SetActive(false);
        Tie_Animation.SetActive(false);

        // Restores card sizes, including any SplitAniamiton shrank to P_SPLIT_SIZE; split sets
        // keep that size and others return to P_CARD_SIZE.
        Vector2 cardSize = Type == P_CARDSET_TYPE.SPLIT ? Helper.P_SPLIT_SIZE : Helper.P_CARD_SIZE;

        for (int i = 0; i < CardList.Length; i++) 
        {
            SelreriaChain.sizeDelta(CardList[i], cardSize);
            CardList[i].SetActive(false);
        }
    }

    /// <summary>
    /// Hides the highlight, arrow and point backgrounds and blanks the sum text, but leaves
    /// CardPointObject and the result badges as they are.
    /// </summary>
    public void Effect_OFF()
    {
        LightBG.SetActive(false);
        Arrow.SetActive(false);
        Sum_BG.SetActive(false);
        Sum_LightBG.SetActive(false);
        this.SumText.text = string.Empty;
    }

    /// <summary>
    /// Redraws every card in Cards and positions the set for Cards.Count - 1, so three cards use
    /// CARDSET_POS[2]. Cards must hold at least one entry. Split sets use the general tables here,
    /// and CardCount is not touched.
    /// </summary>
    public void ShowCard(bool isDealerCardSet = false) 
    {
        for (int i = 0; i < Cards.Count; i++) 
        {
            // Each card name is a key into PGameAgent.Instance.CardDic, which supplies its sprite.
            CardList[i].GetComponent<Image>().sprite = PGameAgent.Instance.CardDic[this.Cards[i]];
            if (isDealerCardSet)
            {
                SelreriaChain.rectTransform(CardList[i]).anchoredPosition = Helper.DEALER_CARDSET_ADD_CARD_POS[i];
            }
            else
            {
                SelreriaChain.anchoredPosition(CardList[i], Helper.CARDSET_ADD_CARD_POS[i]);
            }
            CardList[i].SetActive(true);
        }

        LightBG.SetActive(false);
        if (isDealerCardSet)
        {
            SelreriaChain.anchoredPosition(this.gameObject, Helper.DEALER_CARDSET_POS[this.Cards.Count - 1]);
            SelreriaChain.anchoredPosition(LightBG, Helper.DEALER_CARDSET_BG_POS[this.Cards.Count - 1]);
        }
        else
        {
            SelreriaChain.anchoredPosition(this.gameObject, Helper.CARDSET_POS[this.Cards.Count - 1]);
            SelreriaChain.anchoredPosition(LightBG, Helper.CARDSET_BG_POS[this.Cards.Count - 1]);
        }
        // Dealer and player sets both take their highlight size from CARDSET_BG_SIZE.
        SelreriaChain.sizeDelta(LightBG, Helper.CARDSET_BG_SIZE[this.Cards.Count - 1]);

        // Dealer sets get no result badge from this path.
        if (!isDealerCardSet)
        {
            SetResult(this.CardResult);
        }
        
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Deals one card into slot CardCount and moves the set and highlight to the layout for that
    /// slot. For example, with CardCount 2 slot 2 is filled and CardCount becomes 3. The point
    /// argument is used only for dealer sets.
    /// </summary>
    public void ShowCard(string shoeCard, string point = "") 
    {
        this.gameObject.SetActive(true);

        if (this.Type == P_CARDSET_TYPE.GENERAL)
        {
            SelreriaChain.anchoredPosition(this.gameObject, Helper.CARDSET_POS[this.CardCount]);
            LightBG.SetActive(false);
            SelreriaChain.anchoredPosition(LightBG, Helper.CARDSET_BG_POS[this.CardCount]);
            SelreriaChain.sizeDelta(LightBG, Helper.CARDSET_BG_SIZE[this.CardCount]);
            CardList[CardCount].GetComponent<Image>().sprite = PGameAgent.Instance.CardDic[shoeCard];
            SelreriaChain.anchoredPosition(CardList[CardCount], Helper.CARDSET_ADD_CARD_POS[CardCount]);
            CardList[CardCount].SetActive(true);

            // The first card shows no point label; later cards redraw the current CardResult, so
            // it must be updated before this call.
            if (this.CardCount == 0)
            {
                this.CardPointObject.SetActive(false);
            }
            else
            {
                SetResult(this.CardResult);
            }
        }
        else if (this.Type == P_CARDSET_TYPE.SPLIT)
        {
            SelreriaChain.anchoredPosition(this.gameObject, Helper.SPLIT_CARDSET_POS[this.CardCount]);
            LightBG.SetActive(false);
            SelreriaChain.anchoredPosition(LightBG, Helper.SPLIT_BG_POS[this.CardCount]);
            SelreriaChain.sizeDelta(LightBG, Helper.SPLIT_BG_SIZE[this.CardCount]);
            CardList[CardCount].GetComponent<Image>().sprite = PGameAgent.Instance.CardDic[shoeCard];
            SelreriaChain.anchoredPosition(CardList[CardCount], Helper.SPLIT_CARD_POS[CardCount]);
            CardList[CardCount].SetActive(true);

            if (this.CardCount == 0)
            {
                this.CardPointObject.SetActive(false);
            }
            else
            {
                SetResult(this.CardResult);
            }
        }
        else if (this.Type == P_CARDSET_TYPE.DEALER)
        {
            SelreriaChain.anchoredPosition(this.gameObject, Helper.DEALER_CARDSET_POS[this.CardCount]);
            LightBG.SetActive(false);
            SelreriaChain.anchoredPosition(LightBG, Helper.DEALER_CARDSET_BG_POS[this.CardCount]);
            SelreriaChain.sizeDelta(LightBG, Helper.CARDSET_BG_SIZE[this.CardCount]);
            this.CardPointObject.SetActive(true);
            SelreriaChain.anchoredPosition(this.CardPointObject, Helper.DEALER_CARDSET_POINT_POS[this.CardCount]);

            // CardCount 1 means this is the dealer's second card, so a two-card 21 shows the
            // Pontoon badge and plays the win sound instead of the sum.
            if (this.CardCount == 1 && point.Equals("21"))
            {
                Sum_BG.SetActive(false);
                Sum_LightBG.SetActive(false);
                Pontoon.SetActive(true);

                MasterAgent.Instance.audioAgent.PlayAudio("bigWin", 1f);
            }
            else
            {
                SumText.text = point;
                Sum_LightBG.SetActive(false);
                Sum_BG.SetActive(true);
            }

            CardList[this.CardCount].GetComponent<Image>().sprite = PGameAgent.Instance.CardDic[shoeCard];
            SelreriaChain.rectTransform(CardList[this.CardCount]).anchoredPosition = Helper.DEALER_CARDSET_ADD_CARD_POS[this.CardCount];
            CardList[this.CardCount].SetActive(true);
        }

        // Advances for every Type, even one that matches no branch above.
        this.CardCount = this.CardCount + 1;
    }

    // 누적 포인트 우측 Win 표시
    public void SetWin()
    {
        Sum_BG.SetActive(false);
        Sum_LightBG.SetActive(false);

        Debug.Log("<color=yellow>CardCount : " + this.CardCount + "</color>");
        // Points at the last dealt card and clamps to 0 when the set is empty; CardCount 3 uses
        // WIN_RESULT_POS[2].
        int result = this.CardCount == 0 ? 0 : this.CardCount - 1;

        // A DEALER set keeps the animation wherever it already is.
        if (this.Type == P_CARDSET_TYPE.GENERAL)
        {
            SelreriaChain.rectTransform(Win_Animation).anchoredPosition = Helper.WIN_RESULT_POS[result];
        }
        else if (this.Type == P_CARDSET_TYPE.SPLIT)
        {
            SelreriaChain.rectTransform(Win_Animation).anchoredPosition = Helper.SPLIT_WIN_RESULT_POS[result];
        }

        Win_Animation.SetActive(true);
    }

    // 누적 포인트 우측 Lose 표시
    public void SetLose()
    {
        Sum_BG.SetActive(false);
        Sum_LightBG.SetActive(false);

        Debug.Log("<color=yellow>CardCount : " + this.CardCount + "</color>");
        // Same last-card index rule as SetWin.
        int result = this.CardCount == 0 ? 0 : this.CardCount - 1;

        if (this.Type == P_CARDSET_TYPE.GENERAL)
        {
            SelreriaChain.rectTransform(Lose_Animation).anchoredPosition = Helper.LOSE_RESULT_POS[result];
        }
        else if (this.Type == P_CARDSET_TYPE.SPLIT)
        {
            SelreriaChain.rectTransform(Lose_Animation).anchoredPosition = Helper.SPLIT_LOSE_RESULT_POS[result];
        }

        Lose_Animation.SetActive(true);
    }

    // 누적 포인트 우측 Tie 표시
    public void SetTie()
    {
        Sum_BG.SetActive(false);
        Sum_LightBG.SetActive(false);

        Debug.Log("<color=yellow>CardCount : " + this.CardCount + "</color>");
        // Same last-card index rule as SetWin; a DEALER set keeps its current position.
        int result = this.CardCount == 0 ? 0 : this.CardCount - 1;

        if (this.Type == P_CARDSET_TYPE.GENERAL)
        {
            SelreriaChain.rectTransform(Tie_Animation).anchoredPosition = Helper.TIE_RESULT_POS[result];
        }
        else if (this.Type == P_CARDSET_TYPE.SPLIT)
        {
            SelreriaChain.rectTransform(Tie_Animation).anchoredPosition = Helper.SPLIT_TIE_RESULT_POS[result];
        }


        Tie_Animation.SetActive(true);
    }

	/// <summary>
	/// Called from ShowCard(string, string) before CardCount is advanced, so CardCount is the index
	/// of the card just placed; the second card (CardCount 1) uses CARDSET_POINT_POS[1].
	/// </summary>
	public void SetResult(P_CARD_RESULT result)
	{
		this.CardPointObject.SetActive(true);
		SelreriaChain.anchoredPosition(CardPointObject, Helper.CARDSET_POINT_POS[CardCount]);
        Sum_BG.SetActive(true);
        
		switch (result)
		{
			case P_CARD_RESULT.PONTOON:
                Sum_BG.SetActive(false);
                Sum_LightBG.SetActive(false);
                Pontoon.SetActive(true);
                // Moving the shared animation to the last sibling draws it above the other UI
                // under the same parent.
                SelreriaChain.rectTransform(PGameAgent.Instance.PontoonAnim).SetAsLastSibling();
                PGameAgent.Instance.PontoonAnim.SetActive(true);
				break;
			// WAIT and NONE show the numeric CardPoint in the default colour.
			case P_CARD_RESULT.WAIT:
			case P_CARD_RESULT.NONE:
                SelreriaChain.sizeDelta(Sum_BG, Helper.CARDPOINT_BG_SIZE);
                SelreriaChain.sizeDelta(SumText.gameObject, Helper.CARDPOINT_BG_SIZE);
                SumText.text = this.CardPoint;
                SumText.color = Helper.RESULT_DEFALT_COLOR;
                SelreriaChain.sizeDelta(Sum_LightBG, Helper.CARDPOINT_LIGHT_BG_SIZE);
 
				if (this.Type == P_CARDSET_TYPE.GENERAL)
                {
                    SelreriaChain.localPosition(CardPointObject, Helper.CARDSET_POINT_POS[this.CardCount]);
                }
                else if (this.Type == P_CARDSET_TYPE.SPLIT)
                {
                    SelreriaChain.localPosition(CardPointObject, Helper.SPLIT_POINT_POS[this.CardCount]);

                }
				break;
			case P_CARD_RESULT.WIN:
                SelreriaChain.sizeDelta(Sum_BG, Helper.CARDPOINT_BG_SIZE);
                SelreriaChain.sizeDelta(SumText.gameObject, Helper.CARDPOINT_BG_SIZE);
                // WIN always shows a fixed "21" in the win colour, whatever CardPoint holds.
                SumText.text = "21";
                SumText.color = Helper.RESULT_WIN_COLOR;
                SelreriaChain.sizeDelta(Sum_LightBG, Helper.CARDPOINT_LIGHT_BG_SIZE);

				if (this.Type == P_CARDSET_TYPE.GENERAL)
                {
                    SelreriaChain.localPosition(CardPointObject, Helper.CARDSET_POINT_POS[this.CardCount]);
                }
                else if (this.Type == P_CARDSET_TYPE.SPLIT)
                {
                    SelreriaChain.localPosition(CardPointObject, Helper.SPLIT_POINT_POS[this.CardCount]);
                }
				break;
			// The bust badge takes the point label's slot position.
			case P_CARD_RESULT.BUST:
                this.Sum_BG.SetActive(false);
                this.Sum_LightBG.SetActive(false);
                this.Bust.SetActive(true);

                if (Type == P_CARDSET_TYPE.GENERAL)
                {
                    SelreriaChain.localPosition(this.Bust, Helper.CARDSET_POINT_POS[this.CardCount]);
                }
                else if (this.Type == P_CARDSET_TYPE.SPLIT)
                {
                    SelreriaChain.localPosition(this.Bust, Helper.SPLIT_POINT_POS[this.CardCount]);
                }
				break;
			// Unlike Bust and SixCard, the LuckySeven badge is not repositioned.
			case P_CARD_RESULT.LUCKYSEVEN:
                this.Sum_BG.SetActive(false);
                this.Sum_LightBG.SetActive(false);
                this.LuckySeven.SetActive(true);
                SelreriaChain.rectTransform(PGameAgent.Instance.LuckySevenAnim).SetAsLastSibling();
                PGameAgent.Instance.LuckySevenAnim.SetActive(true);
				break;
			case P_CARD_RESULT.SIXCARD:
                Sum_BG.SetActive(false);
                Sum_LightBG.SetActive(false);
                this.SixCard.SetActive(true);

				if (this.Type == P_CARDSET_TYPE.GENERAL)
                {
                    SelreriaChain.localPosition(SixCard, Helper.CARDSET_POINT_POS[CardCount]);
                }
                else if (this.Type == P_CARDSET_TYPE.SPLIT)
                {
                    SelreriaChain.localPosition(SixCard, Helper.SPLIT_POINT_POS[CardCount]);
                }

                SelreriaChain.rectTransform(PGameAgent.Instance.SixCardAnim).SetAsLastSibling();
                PGameAgent.Instance.SixCardAnim.SetActive(true);
				break;
		}
    }

    /// <summary>
    /// Writes the text now and also keeps the value in CardPoint, which SetResult shows for WAIT
    /// and NONE.
    /// </summary>
    public void SetCardPoint(string point)
    {
        this.CardPointObject.SetActive(true);
        this.SumText.text = point;
        this.CardPoint = point;
    }

    /// <summary>
    /// Shrinks the first two cards and moves them to SPLIT_ANIMATION_POS over 0.2 seconds, then
    /// waits the same time, so a caller that yields on it resumes once the tweens finish. CardList
    /// needs at least two entries.
    /// </summary>
    public IEnumerator SplitAniamiton()
    {
        Effect_OFF();

        for (int i = 0; i < 2; i++)
        {
            SelreriaChain.rectTransform(CardList[i]).DOSizeDelta(Helper.P_SPLIT_SIZE, 0.2f);
            SelreriaChain.rectTransform(CardList[i]).DOAnchorPos(Helper.SPLIT_ANIMATION_POS[i], 0.2f);
        }

        yield return new WaitForSeconds(0.2f);
    }
}
