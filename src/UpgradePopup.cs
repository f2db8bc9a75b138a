/*
 * Shows a grade-up badge. Init_UpgradePopup matches the grade name case-insensitively to a sprite,
 * then starts a coroutine that pops the panel in, holds it for three seconds, scales it out, and
 * hides the popup.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UpgradePopup : MonoBehaviour
{
	
	public GameObject MainPanel;
	 public Sprite[] ImageList ;
     public Image GradeImage;
	
	
	/// <summary>
	/// ImageList must hold silver, gold, platinum, vip and vvip at indices 0 to 4. An unknown grade
	/// keeps the current sprite, but the animation still runs.
	/// </summary>
	public void  Init_UpgradePopup (String grade)
	{
	    switch (grade.ToLower())
        {
            case "silver":
                GradeImage.sprite = ImageList[0];
                break;
            case "gold":
                GradeImage.sprite = ImageList[1];
                break;
            case "platinum":
                GradeImage.sprite = ImageList[2];
                break;
            case "vip":
                GradeImage.sprite = ImageList[3];
                break;
            case "vvip":
                GradeImage.sprite = ImageList[4];
                break;
        }
        StartCoroutine("LevelUpAnimation");
	}
	
	IEnumerator LevelUpAnimation()
	{
		if (MainPanel != null)
		{
			MainPanel.transform.localScale = Vector3.zero;
			MainPanel.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
			yield return new WaitForSeconds(3f);
			// Checks again because the panel can be destroyed during the three-second wait.
			if (MainPanel != null)
			 {
			    MainPanel.transform.DOScale(0f, 0.3f).SetEase(Ease.InBack).OnComplete(() => {
                    // Deactivates rather than destroys, so the popup can be shown again.
                    gameObject.SetActive(false);
                });			
			 }
		}
	}
}
