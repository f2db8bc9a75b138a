/*
 * Fills one ranking row with a user's ID, name, value and picture, or resets it to an empty row
 * showing the placeholder photo.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using UnityEngine;
using UnityEngine.UI;

public class TopRanker : MonoBehaviour
{
    public Image UserImg;
    public Text UserId;
    public Text UserNameText;
    public Text UserChipText;
    public GameObject ChipImage;
    public Sprite NoPhotoImage;
    private int Rank;

    public void InitTopRanker(long id, string imgUrl, string name, int rank, long rankValue, RANK_VALUE_TYPE Type)
    {
        UserId.text = id.ToString();
        UserNameText.text = name;
        Rank = rank;

        // CHIP shows the chip icon with a chip-formatted value; TONGITS hides it and shows a
        // comma-formatted count plus " Tongits"; any other type leaves the icon and value text as
        // they were.
        if (Type == RANK_VALUE_TYPE.CHIP) {
            ChipImage.SetActive(true);
            UserChipText.text = Helper.FormatChipK(rankValue);
        } else if (Type == RANK_VALUE_TYPE.TONGITS) {
            ChipImage.SetActive(false);
            UserChipText.text = Helper.FormatComma(rankValue) + " Tongits";
        }

        // The picture is loaded from imgUrl into UserImg.
        Helper.ImageLoad(UserImg, imgUrl);
    }

    public void ResetTopRanker()
    {
        UserId.text = string.Empty;
        UserNameText.text = string.Empty;
        ChipImage.SetActive(false);
        UserChipText.text = string.Empty;
        // Reset shows the placeholder photo and hides the chip icon.
        UserImg.sprite = NoPhotoImage;
    }
}
