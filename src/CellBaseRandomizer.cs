/*
 * Gives each cell base a random cloud sprite and varies its float tween: target y shifts by -0.20
 * to 0.19 and duration grows by 0.05 to 0.19.
 */
using UnityEngine;
using System.Collections.Generic;

public class CellBaseRandomizer : MonoBehaviour {

	public List<Sprite> clouds;

	public GameObject decoration;

	void Start () {
		int i = Random.Range (0, clouds.Count);
		decoration.GetComponent<SpriteRenderer>().sprite = clouds[i];
		TweenPosition tp = decoration.GetComponent<TweenPosition> ();
		tp.to.y += Random.Range (-20, 20) * 0.01f;
		tp.duration += Random.Range (5, 20	) * 0.01f;
	}

	void Update () {
	
	}
}
