/*
 * Plays the attached Animation component when click is called; animationCompleted only writes a
 * log line.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusChipAnimation : MonoBehaviour {

	public Image image;
	public Image image2;
	public Animation anim;
	
	void Start () {
		anim = GetComponent<Animation>();
	}

	public void click()
	{
		anim.Play();
	}

	public void animationCompleted()
	{
		Debug.Log("exit");
	}
	
}
