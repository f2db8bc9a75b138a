using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;

/// <summary>
/// Jackpot popup: the current jackpot and its last winner, from the "jackpot" request.
/// </summary>
public class JackpotPopup : PopupManager
{
    public Text CurrentJackpotText;
    public Text WinnerNameText;
    public Text WinChipText;
    public Text WinDateText;
    public Image WinnerImage;

    void Awake()
    {
        open();
        // Only one jackpot popup stays open.
        IsActiveJackpotPopup(gameObject);
    }

    public void InitJackPot()
    {
        MasterAgent.Instance.HttpSend<RES_Jackpot>("jackpot", true, new REQ_Jackpot(), (res) =>
        {
            if (res.code != "OK") return;

            CurrentJackpotText.text = Helper.FormatComma(res.currentJackpotChip);
            WinnerNameText.text = res.name;
            WinChipText.text = Helper.FormatComma(res.jackpotChip);
            WinDateText.text = res.jackpotDate > 0 ? Helper.ChangeDate(res.jackpotDate, "MM-dd-yyyy") : string.Empty;
            Helper.ImageLoad(WinnerImage, res.imageUrl);
        });
    }
}
