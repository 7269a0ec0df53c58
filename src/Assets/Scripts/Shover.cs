/*
 * Pushes another fighter touching this trigger sideways, away from the fighter at the root of this
 * object's hierarchy. The push is stronger the closer their x positions are. Only the most recent
 * fighter reported by OnTriggerStay2D is tracked.
 */
using UnityEngine;

public class Shover : MonoBehaviour {
	Fighter currentlyShoving;
	Fighter parent;

	void Start() {
		parent = transform.root.GetComponent<Fighter>();
	}

	void Update() {
		if (currentlyShoving != null) {
			float d = currentlyShoving.transform.position.x - parent.transform.position.x;
			// Equal x positions are skipped, avoiding a division by zero.
			if (d != 0) {
				// k has the sign of d, so the push is away from the parent: d 0.5 gives 4, and d
				// 0.1 gives 20, which is clamped to 10.
				float k = 2 / d;
				if (k > 10) k = 10;
				if (k < -10) k = -10;
				currentlyShoving.shove += new Vector2((k) * Time.deltaTime, 0);
			}
		}
	}

	void OnTriggerStay2D(Collider2D col) {
		Fighter f = col.transform.root.GetComponent<Fighter>();
		if (f != null && f != parent) {
			currentlyShoving = f;
		}
	}

	void OnTriggerExit2D(Collider2D col) {
		if (col.transform.root.GetComponent<Fighter>() == currentlyShoving) currentlyShoving = null;
	}
}
