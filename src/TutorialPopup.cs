/*
 * Runs a paged tutorial overlay. ShowTutorial picks one sprite sequence and a PlayerPrefs key from
 * the title, shows either the game-specific button and hand or the general ones, then displays the
 * first page. Each later ShowNextImage call plays a click sound and shows the next sprite. Past
 * the last sprite it stores "OK" under the key, may open a profile popup, and destroys the
 * overlay.
 */
using System;
using Com.Selreria.Casino.Support;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

public class TutorialPopup : MonoBehaviour
{
	//Array image New tutorial
	public Sprite[] GameImageList;
    public Sprite[] LobbyImageList;
    public Sprite[] ProfileImageList;
    public Sprite[] ShopImageList;
    public Sprite[] InboxImageList;
    public Sprite[] FriendImageList;
    public Sprite[] LeaderboardImageList;
    public Sprite[] VipImageList;

    //Global image
    public Image TutorialImage;
    public Image GameTutoButtonImage;
    public Image TutoButtonImage;
    public Sprite NextButtonImage;
    public Sprite PlayButtonImage;

    [Space(10)]
    public GameObject GameHandImage;
    public GameObject HandImage;

    private Sprite[] ImageList;       
    //Tool
    private int Index;
    private string PlayerPrefsString;
    private Text profileUserId;
    private string Title;

    public void ShowTutorial(string title = "Tutorial_Game", Text userId = null)
	{
        Title = title;

        // A null userId keeps any earlier profileUserId rather than clearing it.
        if (userId != null)
        {
            profileUserId = userId;
        }
		
		// An unrecognised title sets neither ImageList nor the key, so on a fresh popup the first
		// ShowNextImage destroys it.
		switch (title)
		{
            case "Tutorial_Game":
                ImageList = GameImageList;
                PlayerPrefsString = "Tutorial_Game";
                break;
            case "Tutorial_Lobby":
                ImageList = LobbyImageList;
                PlayerPrefsString = "Tutorial_Lobby";
                break;
            case "Tutorial_Profile":
                ImageList = ProfileImageList;
                PlayerPrefsString = "Tutorial_Profile";
                break;
            case "Tutorial_Shop":
                ImageList = ShopImageList;
                PlayerPrefsString = "Tutorial_Shop";
                break;
            case "Tutorial_Inbox":
                ImageList = InboxImageList;
                PlayerPrefsString = "Tutorial_Inbox";
                break;
            case "Tutorial_Friend":
                ImageList = FriendImageList;
                PlayerPrefsString = "Tutorial_Friend";
                break;
            case "Tutorial_Leaderboard":
                ImageList = LeaderboardImageList;
                PlayerPrefsString = "Tutorial_Leaderboard";
                break;
            case "Tutorial_Vip":
                ImageList = VipImageList;
                PlayerPrefsString = "Tutorial_Vip";
                break;

        }

        //Init Tutorial button
        if (title == "Tutorial_Game")
        {
            GameTutoButtonImage.gameObject.SetActive(true);
            GameTutoButtonImage.sprite = NextButtonImage;
            TutoButtonImage.gameObject.SetActive(false);

            GameHandImage.SetActive(true);
            HandImage.SetActive(false);
        }
        else
        {
            GameTutoButtonImage.gameObject.SetActive(false);
            TutoButtonImage.gameObject.SetActive(true);

            GameHandImage.SetActive(false);
            HandImage.SetActive(true);
        }
                
        // Shows the first page at once, so the first button press shows the second page.
        ShowNextImage();
	}
	
	public void ShowNextImage()
	{
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);
        //Check empty array
        if (ImageList == null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        //Check last images
        if (Index >= ImageList.Length)
        {
            // Stores "OK" under the chosen key, so the seen state is recorded per tutorial.
            PlayerPrefs.SetString(PlayerPrefsString, "OK");

            // The profile popup opens only at the end of the profile tutorial, and only if a user
            // id was ever passed in.
            if (Title == "Tutorial_Profile" && profileUserId != null)
            {
                Helper.ShowProfilePopup(profileUserId);
            }
            DestroyImmediate(gameObject);
            return;
        }

        // Index 7 is the eighth sprite. If GameImageList holds eight sprites, that last page shows
        // the play sprite, and the next call (Index 8 >= 8) ends the tutorial.
        if (Index == 7 && Title == "Tutorial_Game")
        {
            GameTutoButtonImage.sprite = PlayButtonImage;
        }
        TutorialImage.sprite = ImageList[Index];
        Index++;
    }
}
