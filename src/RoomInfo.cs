/*
 * Holds references to two UI Text elements for maximum and minimum betting values.
 */
using UnityEngine;

public class RoomInfo : MonoBehaviour
{
	public UnityEngine.UI.Text MaxBetting_Text;
	public UnityEngine.UI.Text MinBetting_Text;

	public void serUserName (int chairNmber)
	{
		
	}
}
