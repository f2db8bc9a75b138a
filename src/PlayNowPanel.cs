/*
 * Fills the label with the localized now-playing text each time the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class PlayNowPanel : MonoBehaviour {

    public Text text;

	void OnEnable () {
        text.text = ScriptLocalization.Get("pontoon.nowPlaying");
	}
}
