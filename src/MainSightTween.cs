/*
 * Rotates its object around Z in an endless random pattern with LeanTween. Each tween, when it
 * completes, calls TweenLeft or TweenRight by name with even odds after a short random delay.
 */
using UnityEngine;
using System.Collections;

public class MainSightTween : MonoBehaviour
{
	public float rotationScale = 1;

	public float timeScale = 1;

	// Use this for initialization
	void Start()
	{
		this.TweenLeft();
	}

	void TweenLeft()
	{
		Hashtable ht = new Hashtable();
		ht.Add("ease", LeanTweenType.easeInOutCubic);

		if (Random.Range(0, 2) == 1)
		{
			ht.Add("onComplete", "TweenRight");
		}
		else
		{
			ht.Add("onComplete", "TweenLeft");
		}

		ht.Add("onCompleteTarget", this.gameObject);
		ht.Add("delay", Random.Range(0.05f, 0.2f));

		// Adds 220–319 degrees times rotationScale over timeScale × (0.75–1.1) s. Both methods add
		// angle with the same sign; they differ only in size and speed.
		LeanTween.rotateZ(this.gameObject,
			this.gameObject.transform.rotation.eulerAngles.z + this.rotationScale * (220 + Random.Range(0, 100)),
			this.timeScale * (0.7f + Random.Range(0.05f, 0.4f)), ht);
	}

	void TweenRight()
	{
		Hashtable ht = new Hashtable();
		ht.Add("ease", LeanTweenType.easeInOutCubic);

		if (Random.Range(0, 2) == 1)
		{
			ht.Add("onComplete", "TweenRight");
		}
		else
		{
			ht.Add("onComplete", "TweenLeft");
		}

		ht.Add("onCompleteTarget", this.gameObject);
		ht.Add("delay", Random.Range(0.05f, 0.2f));

		// Adds 90–149 degrees times rotationScale over timeScale × (0.55–0.8) s.
		LeanTween.rotateZ(this.gameObject,
			this.gameObject.transform.rotation.eulerAngles.z + this.rotationScale * (90 + Random.Range(0, 60)),
			this.timeScale * (0.5f + Random.Range(0.05f, 0.3f)), ht);
	}
}
