/*
 * Plays its clip on Start; Silence stops the instance that started most recently, if any.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour {
	static MusicPlayer inst;

	void Start() {
		inst = this;
		GetComponent<AudioSource>().Play();
	}

	public static void Silence() {
		if (inst != null) inst.GetComponent<AudioSource>().Stop();
	}
}
