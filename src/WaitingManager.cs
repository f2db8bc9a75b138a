/*
 * Lights the next indicator in a fixed chain of energy objects when a named one is reached,
 * toggling a separate chip light near the end of the chain.
 */
using UnityEngine;

using Com.Selreria.Casino.Agent;
using Com.Selreria.Casino.Support;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using I2.Loc;

public class WaitingManager : MonoBehaviour {


    public GameObject[] EnergyLightOn_Array;
    public GameObject ChipLight;
    public GameObject Chip;

    public GameObject EnergyLight;

    void Start()
    {
      

    }
    void Update()
    {
        
    }


    /// <summary>
    /// Each element whose name matches turns on the element after it. A match at the second-to-last
    /// index also turns ChipLight off, and a match at the last index wraps to index 0 and turns
    /// ChipLight on. With four elements, matching index 1 activates index 2, and matching index 3
    /// activates index 0. Only ChipLight is ever switched off, and elements sharing a name each
    /// trigger.
    /// </summary>
    public void EnergyLightOn_Manage(string ReceiveGameObjectName)
    {

        for(int i=0; i< EnergyLightOn_Array.Length; i++)
        {
            if(i == EnergyLightOn_Array.Length - 1 && EnergyLightOn_Array[i].name == ReceiveGameObjectName)
            {
                //제일 큰 에너지일 경우.
                EnergyLightOn_Array[0].SetActive(true);
                ChipLight.SetActive(true);
            }
            else if(EnergyLightOn_Array[i].name == ReceiveGameObjectName)
            {
                if(i == EnergyLightOn_Array.Length - 2)
                {
                    //제일 큰 에너지 바로 전에 있는 칩일 경우.
                    ChipLight.SetActive(false);
                }
                EnergyLightOn_Array[i + 1].SetActive(true);
            }
        }

    }
}
