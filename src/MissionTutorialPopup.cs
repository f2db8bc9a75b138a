/*
 * Steps through ImageList one sprite per press and destroys itself after the last; with three
 * sprites the third press closes it.
 */
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Support;
using UnityEngine;
using UnityEngine.UI;

public class MissionTutorialPopup : MonoBehaviour {

	public Sprite[] ImageList;
    int Count = 0;
    private void Awake()
    {
        Count = 0;
        // ImageList needs at least one sprite here.
        GetComponent<Image>().sprite = ImageList[Count];
    }

    public void Press()
    {
        Count++;
        // Close Out..
        if (Count >= ImageList.Length)
        {
            Destroy(this.gameObject);
        }else
            GetComponent<Image>().sprite = ImageList[Count];
    }
}
