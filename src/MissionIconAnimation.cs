/*
 * Cycles four neon images every AnimTime seconds. Each call hides the image at Index, shows the
 * one two places ahead, and advances Index from 0 to 3 and back to 0.
 */
using UnityEngine;

public class MissionIconAnimation : MonoBehaviour {

    public GameObject[] NeonList;
    public float AnimTime;

    int Index = 0;

	// Use this for initialization
	void Awake () {

        InvokeRepeating("LightEffect", 0f, AnimTime);

	}

    private void LightEffect()
    {
        // Example: Index 1 hides image 1 and shows image 3. NeonList needs four entries.
        NeonList[Index].SetActive(false);

        switch (Index)
        {
            case 0:
                NeonList[2].SetActive(true);
                break;

            case 1:
                NeonList[3].SetActive(true);
                break;

            case 2:
                NeonList[0].SetActive(true);
                break;

            case 3:
                NeonList[1].SetActive(true);
                break;
        }

        if (Index >= 3)
        {
            Index = 0;
        }
        else
        {
            Index += 1;
        }
    }
}
