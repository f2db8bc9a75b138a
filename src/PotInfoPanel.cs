/*
 * Lists the current pots in a panel, one item per pot that holds chips, and marks the pots the
 * local user takes part in. SetPotList fills listPanel and shows the panel; CloseButtonClick
 * empties listPanel and hides the panel.
 */
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.Common;
using UnityEngine;
using UnityEngine.UI;

public class PotInfoPanel : MonoBehaviour
{
    private GameAgent GameMaster;

    public GameObject listPanel;

    void Awake()
    {
        GameMaster = GameAgent.Instance;
    }

    // Use this for initialization
    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {

    }

    public void SetPotList()
    {
        // With no pot list, or an empty one, the panel is hidden and nothing is added.
        if( GameInfo.potList == null || GameInfo.potList.Count <= 0 )
        {
            gameObject.SetActive( false );
            return;
        }

        // SetPotList does not clear listPanel itself, so each call appends more items; pots with
        // zero chips get no item.
        foreach (Pot pot in GameInfo.potList)
        {
            if( pot.chip <= 0 )
            {
                continue;
            }

            GameObject newPot = Helper.PrefabLoad( "Prefabs/Game/PotChipListItem_Panel", listPanel, false );

            bool isActive = false;
            foreach( User user in pot.userList )
            {
                // A pot counts as active when its userList contains UserInfo.userId.
                if( user.userId == UserInfo.userId )
                {
                    isActive = true;
                    break;
                }
            }
            newPot.GetComponent<PotListItem>().SetItem( string.Empty, pot.chip, isActive );
        }

        gameObject.SetActive( true );
    }

    public void CloseButtonClick()
    {
        SelreriaChain.Clear( listPanel );
        gameObject.SetActive( false );
    }
}
