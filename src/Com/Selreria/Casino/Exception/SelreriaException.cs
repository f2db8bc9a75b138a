/*
 * Shows an error message in a modal popup loaded from Resources. The two public overloads pass
 * either an exception, whose Message is shown, or plain text to one private method. When the popup
 * returns a true result, the panel is destroyed, and if a scene name was given, that scene is
 * loaded.
 */
using Com.Selreria.Casino.Common;
using System;
using UnityEngine;
using T = Com.Selreria.Casino.Common.TAG;
using Com.Selreria.Casino.Support;

namespace Com.Selreria.Casino.Exception
{
    public class SelreriaException
    {
        public static void ShowMessage(System.Exception ex, Transform CanvasTransform, string loadScene = "")
        {
            ShowMessage(ex, string.Empty, CanvasTransform, loadScene);
        }

        public static void ShowMessage(string message, Transform CanvasTransform, string loadScene = "")
        {
            ShowMessage(null, message, CanvasTransform, loadScene);
        }

        private static void ShowMessage(System.Exception ex, string message, Transform CanvasTransform, string loadScene = "")
        {
            GameObject Error_Popup = null;
            string sMessage = string.Empty;

            if (ex == null)
            {
                sMessage = message;
            }
            else
            {
                sMessage = ex.Message;
            }

            // The prefab has to sit at Prefabs/Modal_Panel under a Resources folder; if it is
            // missing, Load returns null.
            GameObject _tempModalPanel = Resources.Load("Prefabs/Modal_Panel") as GameObject;
            GameObject ModalPanel = MonoBehaviour.Instantiate(_tempModalPanel);

            ModalPanel.GetComponent<ModalPopup>().SetMessage(sMessage, "ERROR", MODAL_TYPE.OK_ONLY, (result) =>
            {
                if (result)
                {
                    GameObject.Destroy(ModalPanel);

                    if (string.IsNullOrEmpty(loadScene))
                    {
                        GameObject.Destroy(Error_Popup);
                    }
                    else
                    {
                        Application.LoadLevel(loadScene);
                    }
                }
            });

            // The popup is parented to the object named "Canvas", not to the CanvasTransform
            // argument. Passing false keeps its local layout values instead of its world position.
            ModalPanel.rectTransform().SetParent(GameObject.Find("Canvas").transform, false);
        }
    }
}
