/*
 * Fills one pot row: the chip amount with commas, a box for pots the user is in, and faded colors
 * for the rest.
 */
using Com.Selreria.Casino.Support;
using UnityEngine;
using UnityEngine.UI;

public class PotListItem : MonoBehaviour {
    public Image ChipImage;
    public Text ChipText;
    public GameObject PotBoxImage;

    public void SetItem(string img, long chip, bool isActive) {
        ChipText.text = Helper.FormatComma(chip);
        PotBoxImage.SetActive(isActive);

        if (!isActive)
        {
            Color colorAlpha = ChipImage.color;
            // 30/255 is about 12% opacity, and the text takes the image's color with that alpha;
            // an active call leaves both colors as they are.
            colorAlpha.a = 30f / 255f;
            ChipImage.color = colorAlpha;
            ChipText.color = colorAlpha;
        }
    }
}
