using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result panel of a random chip box bought in the shop; ShopPopup sets chipText and shows it.
/// </summary>
public class RandomBoxPopup : MonoBehaviour
{
    public Text chipText;

    public void OKButtonAct()
    {
        MasterAgent.Instance.audioAgent.PlayAudio("button", 1f);
        gameObject.SetActive(false);
    }
}
