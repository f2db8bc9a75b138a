/*
 * Fills one seat's row in the insurance panel with the player's id, name, chip text and photo,
 * then shows the row. SetUserChip later replaces the chip text with a comma-formatted amount.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;

public class InsuranceUserInfo : MonoBehaviour
{
    public Image UserImage;
    public Text NameText;
    public Text ChipText;
    public Text UserIdText;

    public void SetUserInfo(string userId, string name, string userChip, string ImageUrl)
    {
        NameText.text = name;
        ChipText.text = userChip;
        ChipText.color = new Color(1f, 221f / 255f, 0f); // #FFDD00;
        UserIdText.text = userId;
        Helper.ImageLoad(UserImage, ImageUrl);

        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only the text changes; the color set in SetUserInfo stays.
    /// </summary>
    public void SetUserChip(long userChip)
    {
        ChipText.text = Helper.FormatComma(userChip);
    }
}
