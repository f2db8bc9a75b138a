/*
 * Keeps a static list of open popups. PopupClose asks the PopupManager of the last one added to
 * close, and does nothing when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Com.Selreria.Casino.Common
{
	public class PopupController
	{
		public static List<GameObject> PopupList = new List<GameObject>();
		public static bool IsPopup;

		public static void PopupClose()
		{
			if (PopupList.Count == 0) return;

			MasterAgent.Log("____________________ PopupClose : " + PopupList[PopupList.Count - 1].name);
			
			PopupList[PopupList.Count - 1].GetComponent<PopupManager>().close();
		}
	}
}
