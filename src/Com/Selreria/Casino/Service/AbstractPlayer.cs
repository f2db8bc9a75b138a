/*
 * Base seat component that derives its chair number from its GameObject's name and owns the name
 * label under UserProfile. initialize must run before setName, and subclasses supply betting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Com.Selreria.Casino.Service
{
    public abstract class AbstractPlayer : MonoBehaviour
    {
        public string name {get;set;}
        public int chairNumber {get;set;}
        public Text nameText {get;set;}
        protected void initialize()
        {
            // FindChild("UserProfile").parent is this transform itself, so chairName is this
            // GameObject's own name. A missing UserProfile child throws here.
            MasterAgent.Log(transform.FindChild("UserProfile").parent.name);
            string chairName = transform.FindChild("UserProfile").parent.name;
            // "User_1" maps to 1 and "User_2" to 2; any other name, for example "User_3" or
            // "Seat", falls through to 3.
            if (chairName == "User_1")
            {
                chairNumber = 1;
            }
            else if (chairName == "User_2")
            {
                chairNumber = 2;
            }
            else
            {
                chairNumber = 3;
            }
            nameText = transform.FindChild("UserProfile").FindChild("UserName_Text").GetComponent<Text>();
            nameText.text = string.Empty;
            
        }

        public void setName(string name)
        {
            // this.name is the property declared in this class, so the GameObject's own name stays
            // unchanged.
            nameText.text = name;
            this.name = name;
            MasterAgent.Log("텍스트:" + nameText.text + " chairNumber:" + chairNumber);
        }

        public abstract void betting();
    }
}
