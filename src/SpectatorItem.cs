/*
 * Holds references to one entry's Image and user-name Text components.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpectatorItem : MonoBehaviour
{
    public Image image;
    public Text userName;
}
