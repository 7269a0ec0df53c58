/*
 * Declares Inspector-editable speed, magnitude and start-time settings; no per-frame behaviour
 * runs.
 */
using UnityEngine;

public class Stage_Oscillate : MonoBehaviour {

	Vector3 home;
	public float spd = 1, mag = 50;
	public float starting_t = 0;

	void Awake() {
	}
	void Update() {
	}
}
