/*
 * Bee move set. Init tunes stats and cooldowns. Y is six steerable dash bursts while shrunk, X is
 * a brief aim followed by a stinger lunge, and B is a falling stinger that grows stronger until
 * landing. The coroutines raise the tiny, big and stinging flags, and ChildUpdate reads them to
 * scale the sprite and pick the animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bee : MoveSet  {

	private bool yCanceled;

	private bool stinging;
	private bool big;
	private bool tiny;

	protected override void Init() {
		// Vertical float speed is 70% of the aerial dash stat.
		mStats.float_upDown = mStats.aerialDash * 0.7f;
		mStats.jump *= 0.4f;
		mStats.jumpHold *= 0.5f;
		mStats.floatTime = 1.25f;
		X_overrideMovement = true;
		B_overrideMovement = true;
		Y_overrideMovement = true;
		Y_cooldown = 2;
		B_cooldown = .5f;
		Y_cancelable = true;
		B_canCancel = true;
		X_canCancel = false;
	}

	protected override void CancelY() {
		tiny = false;
		yCanceled = true;
	}

	protected override void ChildUpdate() {
		if (fighter.Grounded ()) {
			yCanceled = false;
		}
		// tiny and big are one-frame requests that this method clears. Coroutines must re-raise
		// them every tick, and tiny wins over big.
		if (tiny) {
			sr.transform.localScale = Vector3.Lerp (sr.transform.localScale, Vector3.one * .06f, Time.deltaTime * 12f);
			tiny = false;
		} else {
			if (big) {
				sr.transform.localScale = Vector3.Lerp (sr.transform.localScale, Vector3.one * 2, Time.deltaTime * 12);
				big = false;
			} else {
				sr.transform.localScale = Vector3.Lerp (transform.localScale, Vector3.one, Time.deltaTime * 12f);
			}
		}
		// Stinging overrides the standard animation for as long as X or B keeps the flag set.
		if (stinging) {
			anim.SetAnimation ("sting");
		} else {
			StandardAnimationUpdate ();
		}
	}

	protected override void ChildReset() {
		stinging = false;
		big = false;
		tiny = false;
	}

	protected override IEnumerator Y(Vector2 stick) {
		yCanceled = false;
		stick = ForceDirection (stick);
		// Six bursts of about .2s each move at 15 units/s. The direction follows the left stick
		// whenever it is non-zero. The bee is left helpless at the end.
		for (int i = 0; i < 6; i ++) {
			tiny = true;
			Tools.PlaySound ("buzz1", .4f);
			float t = .2f;
			while (t > 0) {
				tiny = true;
				if (Controls.LStick (player) != Vector2.zero) {
					stick = Controls.LStick (player);
				}
				fighter.direction = stick;
				rig.velocity = stick.normalized * 15;
				t -= Time.deltaTime;
				yield return 1;
			}
		}
		tiny = false;
		fighter.MakeHelpless ();
	}

	protected override IEnumerator X(Vector2 stick) {
		stick = ForceDirection (stick);
		Vector2 direction = stick.normalized;
		rig.velocity = Vector2.zero;
		// The aim window is only .01s, so in practice it lasts about one frame of stick reading.
		float t = .01f;
		stinging = true;
		while (t > 0) {
			stinging = true;
			t -= Time.deltaTime;
			stick = Controls.LStick (player);
			if (stick != Vector2.zero) {
				direction = stick.normalized;
			}
			fighter.direction = direction;
			yield return 1;
		}
		Tools.PlaySound ("sting0", .4f);
		Hit h = CreateStinger ();
		h.direction = direction;
		h.power = 15f;
		h.stayTime = .13f;
		// The lunge runs at 25 units/s for .1s, then stops. It sets a .4s X cooldown and leaves
		// the bee helpless.
		Vector2 dir = direction * 25f;

		rig.velocity = dir;
		t = .1f;
		while (t > 0) {
			t -= Time.deltaTime;
			yield return 1;
		}
		rig.velocity = Vector2.zero;
		Xt = .4f;
		fighter.MakeHelpless ();
		stinging = false;
	}

	protected override IEnumerator B(Vector2 stick) {
		if (fighter.Grounded()) {
			rig.velocity = new Vector2 (rig.velocity.x, 15);
		}
		yCanceled = false;
		Tools.PlaySound ("drop0", .4f);
		big = true;
		stinging = true;
		Hit h = CreateStinger ();
		h.stayTime = 100;
		h.damage = 8f;
		h.power = 15f;
		h.transform.localScale *= 3;
		h.radialPortion = .1f;
		// The fall continues until the bee touches ground and vertical speed drops under .05.
		// Damage grows 20/s and power 35/s, so a 1s fall reaches damage 28 and power 50.
		while (!fighter.TouchingGround() || Mathf.Abs(rig.velocity.y) > .05f) {
			big = true;
			h.damage += Time.deltaTime * 20;
			h.power += Time.deltaTime * 35;
			rig.gravityScale = 1f;
			fighter.Control_MoveHorizontal (20f, 60f);
			fighter.direction = rig.velocity.normalized;
			// Knockback points upward, tilted toward the side of horizontal travel.
			h.direction = (Vector2.up + new Vector2 (rig.velocity.x, 0f).normalized).normalized;
			yield return 1;
		}
		big = false;
		stinging = false;
		// The hitbox can already be gone by the time of landing, hence the null check.
		if (h != null) {
			Destroy (h.gameObject);
		}
	}

	/// <summary>
	/// Spawns a stinger hitbox at the fighter's origin, parented to it so it follows, and owned by
	/// the fighter.
	/// </summary>
	private Hit CreateStinger() {
		Hit h = Tools.Create ("Attacks/Stinger").GetComponent<Hit> ();
		h.transform.parent = transform;
		h.transform.localPosition = Vector3.zero;
		h.parent = fighter;
		return h;
	}
}
