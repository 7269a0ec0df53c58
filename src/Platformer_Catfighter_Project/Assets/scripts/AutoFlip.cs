/*
 * Mirrors a UI element by its local x movement. Moving right sets x scale to -1, and moving left
 * restores it. prevPos is only updated when x changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoFlip : MonoBehaviour {

	private Image sr;
	private Vector2 prevPos;

	private void Awake() {
		sr = GetComponent<Image> ();
		prevPos = transform.localPosition;
	}

	private void Update() {
		if (transform.localPosition.x != prevPos.x) {
			if (transform.localPosition.x > prevPos.x) {
				transform.localScale = new Vector3 (-1, 1, 1);
			}
			if (transform.localPosition.x < prevPos.x) {
				transform.localScale = Vector3.one;
			}
			prevPos = transform.localPosition;
		}
	}
}
