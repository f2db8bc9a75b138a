/*
 * Tweens whatever touches this 2D collider up to uniform scale 1.2 over 0.3 seconds, and back to 1
 * when contact ends.
 */
using UnityEngine;
using DG.Tweening;
using DG;

public class CollisionScale : MonoBehaviour {

	void OnCollisionStay2D(Collision2D collision)
	{
		collision.gameObject.transform.DOScale (1.2f, 0.3f);

	}

	void OnCollisionExit2D(Collision2D collision)
	{
		collision.gameObject.transform.DOScale (1f, 0.3f);
	}
}
