/*
 * Drives the mission popup. MissionInit resets it under the game canvas, and ShowMission sets a
 * title from the multiplier and lays out the mission cards. The other calls dim or light cards,
 * show the complete or failed banner, and blink the background. Cards are matched to results by
 * sprite name, so ShowMission must load them before ActivateCard runs.
 */
using UnityEngine;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using UnityEngine.UI;
using DG.Tweening;

public class MissionPopup :MonoBehaviour {

    
    public GameObject bg;
    public Image TitleImage;
    public Sprite[] MultiFlyList;
    public GameObject CardArea;
    public GameObject[] Cards;
    public GameObject CompleteObejct;
    public GameObject FailedObject;

    public void MissionInit()
    {
        // Stops any running tween before reparenting and moving, so an earlier slide cannot pull
        // the popup away from (1200, 0) afterwards.
        SelreriaChain.rectTransform(this.gameObject).DOKill(false);
        SelreriaChain.SetParent(this.gameObject, GameAgent.Instance.canvas);
        SelreriaChain.anchoredPosition(this.gameObject, 1200f, 0f);
        SelreriaChain.localScale(this.gameObject, Vector3.one);
       
        CompleteObejct.SetActive(false);
        FailedObject.SetActive(false);
        // Every card returns to the origin hidden; ShowMission re-enables only as many as there
        // are mission cards.
        foreach(GameObject card in Cards)
        {
            SelreriaChain.anchoredPosition(card, Vector2.zero);        // position init
            card.SetActive(false);
        }
    }

    public void ShowMission()
    {
        MissionInit();
        MasterAgent.Instance.audioAgent.PlayAudio("Mission_pop", 1.0f);
        // set Image Title
        int multi = GameInfo.missionMultiFly;
        int titleIndex = 0;
        // Multipliers 2, 4, 6, 8, 10, 20, 30 and 40 map to sprites 0 to 7; any other value shows
        // sprite 0, the same as 2.
        switch (multi)
        {
            case 2: titleIndex = 0;  break;
            case 4: titleIndex = 1;  break;
            case 6: titleIndex = 2;  break;
            case 8: titleIndex = 3;  break;
            case 10: titleIndex = 4;  break;
            case 20: titleIndex = 5;  break;
            case 30: titleIndex = 6; break;
            case 40: titleIndex = 7; break;

        }
        TitleImage.sprite = MultiFlyList[titleIndex];
        
        TitleImage.preserveAspect = true;
        // set card
        for (int i = 0; i < GameInfo.missionCards.Length; i++)
        {
            // Cards and MISSION_CARD_POSITION need at least missionCards.Length entries; cards
            // past that count stay hidden from MissionInit.
            Cards[i].SetActive(true);
            Cards[i].GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Card/" + GameInfo.missionCards[i]);
            SelreriaChain.anchoredPosition(Cards[i], Helper.MISSION_CARD_POSITION[i]);
            Cards[i].GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
        // The area position is indexed by card count minus one, so three cards use
        // MISSION_CARD_AREA_POSITION[2], and at least one card is expected.
        SelreriaChain.anchoredPosition(CardArea, Helper.MISSION_CARD_AREA_POSITION[GameInfo.missionCards.Length - 1]);
    }

    public void InActiveAllCards()
    {
        for(int i = 0; i <this.Cards.Length; i++)
        {
            Cards[i].GetComponent<Image>().color = new Color(0.45f, 0.45f, 0.45f, 1);
        }
    }

    /// <summary>
    /// Lights each shown card whose sprite name equals an entry of arr; cards not named keep their
    /// colour, so InActiveAllCards should dim them all first.
    /// </summary>
    public void ActivateCard(string[] arr)
    {
        for(int i = 0; i < arr.Length; i++)
        {
            for(int j = 0; j < Cards.Length; j++)
            {
                if (Cards[j].activeInHierarchy)
                {
                    string spriteName = Cards[j].GetComponent<Image>().sprite.name;
                    if (arr[i] == spriteName)
                    {
                        Cards[j].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    }
                }
            }
        }
    }

    public void CompleteMission(long missionChip=0L)
    {
        CompleteObejct.SetActive(true);
        // A zero chip amount leaves the label's previous text in place.
        if (missionChip > 0) SelreriaChain.FindChild(CompleteObejct, "Chip_Text").GetComponent<Text>().text = "+" + missionChip.FormatComma();
    }

    public void FailedMission(long missionChip=0L)
    {
        FailedObject.SetActive(true);
        if (missionChip > 0) SelreriaChain.FindChild(FailedObject, "Chip_Text").GetComponent<Text>().text = "-" + missionChip.FormatComma();
    }

    public void Start_BG_Animation()
    {
        // Toggles bg every 0.2 s starting now; Stop_BG_Animation cancels every pending call of
        // that name.
        InvokeRepeating("BG_Animation", 0.0f, 0.2f);
    }
    public void Stop_BG_Animation()
    {
        CancelInvoke("BG_Animation");
    }

    void BG_Animation()
    {
        if (bg.activeInHierarchy)
        {
            bg.SetActive(false);
        }else
        {
            bg.SetActive(true);
        }
    }
}
