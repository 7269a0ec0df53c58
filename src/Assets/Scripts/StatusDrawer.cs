/*
 * In LateUpdate, after the frame's updates, mirrors the root fighter onto its status visuals.
 * Wings show during Respawn and a grab hand sits on the grabbed object during LedgeGrab. A shield
 * scales with shieldAmount while shielding and shrinks to nothing otherwise.
 */
using UnityEngine;

public class StatusDrawer : MonoBehaviour {

	Fighter fighter;
	public SpriteRenderer wings;
	public SpriteRenderer grabhand;
	public GameObject shield;
	float prevShieldAmount = -1;

	void Start() {
		fighter = transform.root.GetComponent<Fighter>();
		// The shield starts at zero scale so it grows in when first used.
		shield.transform.localScale = Vector3.zero;
	}

	void LateUpdate() {
		wings.enabled = fighter.currentState == Fighter.State.Respawn;
		grabhand.enabled = fighter.currentState == Fighter.State.LedgeGrab;
		if (grabhand.enabled) {
			grabhand.transform.position = fighter.grabbed.transform.position;
			// The hand is flipped when the grabbed object lies to the fighter's right.
			grabhand.flipX = fighter.grabbed.transform.position.x > fighter.transform.position.x;
		}

		Vector3 v = Vector3.zero;

		if (fighter.shielding) {
			// Scale runs from 0.1 at empty to 1.0 at full; shieldAmount 0.5 gives 0.55. Lerp at 50
			// × deltaTime clamps to 1 below 50 fps, so it snaps.
			v = Vector3.one * (0.1f + (0.9f) * fighter.shieldAmount);
		}
		shield.transform.localScale = Vector3.Lerp(
			shield.transform.localScale,
			v,
			Time.deltaTime * 50
		);
	}
}
