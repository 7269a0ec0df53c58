/*
 * Resets JoystickManager in Awake, which runs before this object's Start.
 */
using UnityEngine;

public class ResetControllers : MonoBehaviour {

	public int[] controllers = new int[] { -1, -1, -1, -1, -1 };

	void Awake() {
		JoystickManager.Reset();
	}

	void Update() {
	}
}
