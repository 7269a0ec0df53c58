/*
 * Holds a color table, reachable through inst, which each Awake overwrites.
 */
using UnityEngine;

public class CharacterColors : MonoBehaviour {

	public Color[] colors;

	public static CharacterColors inst;

	void Awake() {
		inst = this;
	}
}
