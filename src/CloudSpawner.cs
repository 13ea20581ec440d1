/*
 * Drifts decorative clouds across the scene. Start spawns one cloud at once and starts a coroutine
 * that spawns another every 8 to 19 seconds while the object runs. Each cloud is cloned from
 * cloudObj at x -10 or 10 at a random height and given a random sprite. Half of them are mirrored.
 * Each is tweened to the opposite side at the same height over 20 to 39 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CloudSpawner : MonoBehaviour {

	public List<Sprite> clouds;

	public GameObject cloudObj;

	void Start ()
	{
		StartCoroutine ("CloudTimer");
		SpawnCloud();
	}
	
	void FixedUpdate () {
	
	}

	public void RemoveCloud (GameObject go)
	{
		Destroy (go);
	}

	IEnumerator CloudTimer ()
	{
		while (true) {
			yield return new WaitForSeconds(Random.Range(8, 20));
			SpawnCloud();
		}
	}

	void SpawnCloud ()
	{
		bool right = Random.Range (0, 2) == 0;
		if (right) {
			// Integer Random.Range excludes its top value, so the height runs from -4.0 to 3.9.
			GameObject go = (GameObject)Instantiate (cloudObj, new Vector3 (-10, Random.Range (-40, 40) * 0.1f, 0), Quaternion.identity);
			TweenPosition tp = go.GetComponent<TweenPosition>();
			tp.from = go.transform.position;
			tp.to = new Vector3(10, go.transform.position.y, go.transform.position.z);
			tp.duration = Random.Range(20, 40);
			tp.enabled = true;
			go.GetComponent<SpriteRenderer>().sprite = clouds[Random.Range(0, clouds.Count)];
			if (Random.Range (0, 2) == 0){
				go.transform.localScale = new Vector3(-1, 1, 1);
			}
		} else {      
			GameObject go = (GameObject)Instantiate (cloudObj, new Vector3 (10, Random.Range (-40, 40) * 0.1f, 0), Quaternion.identity);
			TweenPosition tp = go.GetComponent<TweenPosition>();
			tp.from = go.transform.position;
			tp.to = new Vector3(-10, go.transform.position.y, go.transform.position.z);
			tp.duration = Random.Range(20, 40);
			tp.enabled = true;
			go.GetComponent<SpriteRenderer>().sprite = clouds[Random.Range(0, clouds.Count)];
			if (Random.Range (0, 2) == 0){
				go.transform.localScale = new Vector3(-1, 1, 1);
			}
		}
	}
}
