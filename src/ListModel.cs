/*
 * Gives the megaphone feature a shared list of MegaphoneMessage objects, reachable through a
 * lazily created singleton component.
 */
using Com.Selreria.Casino.Common;
using System.Collections.Generic;
using UnityEngine;
using Com.Selreria.Casino.MessageSet;

public class ListModel : MonoBehaviour
{
    private static ListModel _instance = null;
    public List<MegaphoneMessage> MessageList = new List<MegaphoneMessage>();

    /// <summary>
    /// On first access, the component is added to the scene's Megaphone_Panel object if one exists,
    /// and otherwise to a new GameObject named ListModel. Later calls return the cached component.
    /// If that object is destroyed, Unity's null comparison makes a new instance, and its list
    /// starts empty.
    /// </summary>
    public static ListModel Instance
    {
        get
        {
            if (_instance == null)
            {
                if (GameObject.Find("Megaphone_Panel") == null)//함수콜하면 처음만들어짐 하이라키에
                {
                    GameObject obj = new GameObject("ListModel");
                    _instance = (ListModel)obj.AddComponent(typeof(ListModel));
                }
                else
                {
                    _instance = GameObject.Find("Megaphone_Panel").AddComponent<ListModel>();
                }

            }
            return _instance;
        }
    }

}
