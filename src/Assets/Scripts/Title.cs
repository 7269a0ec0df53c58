/*
 * Waits for any key, then moves the wave object toward (-100, 330) at 700 units/s. Meanwhile it
 * shakes the camera, scatters and shrinks the press-any-key prompt and raises the audio volume
 * toward 0.9. On arrival it silences the audio, hides the prompt, stops the camera rendering any
 * layer and loads the character select scene. Enabling the object restarts the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Title : MonoBehaviour {
	public Camera cam;
	public GameObject wave;
	public GameObject pressanykey;

	void Start() {
	}

	void OnEnable() {
		StopAllCoroutines();
		StartCoroutine(Rtn());
	}


	IEnumerator Rtn() {
		while (!Input.anyKeyDown) {
			yield return 1;
		}
		Tools.PlaySound("laser0", 0.4f);
		Vector3 v = new Vector3(-100, 330);
		Vector3 home = cam.transform.position;
		AudioSource aud = GetComponent<AudioSource>();
		// MoveTowards lands exactly on the target once within one step, so the exact comparison
		// ends the loop.
		while (!wave.transform.position.Equals(v)) {
			wave.transform.position = Vector3.MoveTowards(wave.transform.position, v, Time.deltaTime * 700);
			float d = Vector3.Distance(wave.transform.position, v);
			
			// Adding 0.1 keeps the shake finite at arrival: 200/0.1 = 2000 there, versus about 2
			// when 100 units away.
			d += 0.1f;
			float mag = 200 / d;
			cam.transform.position = home + Random.insideUnitSphere * mag;

			pressanykey.transform.position += Random.insideUnitSphere * mag * Time.deltaTime * 50;
			pressanykey.transform.localScale = Vector3.Lerp(pressanykey.transform.localScale, Vector3.zero, Time.deltaTime * 4);

			aud.volume = Tools.FloatMoveToward(aud.volume, 0.9f, Time.deltaTime * 1);
			yield return 1;
		}
		aud.volume = 0;
		pressanykey.gameObject.SetActive(false);
		
		// A culling mask of 0 renders no layers while the next scene loads.
		cam.cullingMask = 0;
		LoadingScreen.LoadScene("CharacterSelect");
	}
}
