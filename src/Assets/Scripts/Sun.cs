/*
 * Gives a fighter three charged attacks that share one pattern. Holding the button charges up to a
 * time limit; release then spawns a prefab whose damage, power and scale grow with the charged
 * fraction f, and the fighter becomes helpless. X brakes to a stop and spawns a SunBlast. B fires
 * a moving Fireball along the stick or facing direction. Y lets the fighter drift while charging,
 * then widens a tall beam attached to the fighter and narrows it before destroying it. The
 * charging flag drives the charge animation and is cleared on reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sun : MoveSet {
	/// <summary>
	/// Float time becomes 4.5, jump drops to 65% and jump hold rises 25%.
	/// </summary>
	protected override void Init() {
		mStats.floatTime = 4.5f;
		mStats.jump *= 0.65f;
		mStats.jumpHold *= 1.25f;

		B_overrideMovement = true;
		X_overrideMovement = true;
		Y_overrideMovement = true;

		X_cooldown = 0.3f;
		B_cooldown = 0.5f;

	}

	bool charging;

	protected override void ChildUpdate() {
		if (charging) anim.SetAnimation("charge");
		else StandardAnimationUpdate();
	}

	protected override IEnumerator X(Vector2 stick) {
		charging = true;
		float max = 1;
		float finalAddition = 0.25f;

		float damagePlus = 8;
		float powerPlus = 15;

		float totalTime = 0.3f;
		float timer = 0;
		bool fullBlast = false;

		rig.velocity = Vector2.zero;
		float st = 0;
		// Charging ends on release or once the timer reaches totalTime; the timer is clamped there
		// so f never exceeds 1.
		while (Controls.ButtonHold("X", player)) {
			// st counts down so the charge sound plays on the first frame and then every 0.25 s.
			st -= Time.deltaTime;
			if (st < 0) {
				st += 0.25f;
				Tools.PlaySound("charge1", 0.4f);
			}

			// Velocity eases toward zero at 12 × deltaTime per frame while charging.
			rig.velocity = Vector2.Lerp(rig.velocity, Vector2.zero, Time.deltaTime * 12);
			yield return 1;
			timer += Time.deltaTime;
			if (timer >= totalTime) {
				fullBlast = true;
				timer = totalTime;
				break;
			}
		}

		// Releasing after 0.15 s of 0.3 gives f 0.5: damage +4, power +7.5, scale 1.5×.
		float f = timer / totalTime;
		f *= max;

		Vector2 direction = new Vector2(-1, 0);
		if (sr.flipX) direction = -direction;
		// A nonzero stick overrides the facing direction.
		if (Controls.LStick(player) != Vector2.zero) direction = Controls.LStick(player).normalized;

		charging = false;
		Tools.PlaySound("blast2");
	
		Hit h = Tools.Create("Attacks/SunBlast").GetComponent<Hit>();

		h.parent = fighter;
		h.transform.position = transform.position;
		h.hurtParent = false;
		h.damage += damagePlus * f;
		h.power += powerPlus * f;
		h.transform.localScale *= (1 + f);

		Xt = X_cooldown;

		fighter.MakeHelpless();
	}
	
	protected override IEnumerator Y(Vector2 stick) {
		charging = true;
		float max = 1;
		float finalAddition = 0.5f;

		float damagePlus = 8;
		float powerPlus = 10;

		float totalTime = 1.5f;
		float timer = 0;
		bool fullBlast = false;

		float st = 0;
		// Y charges for up to 1.5 s while the fighter can still move at up to 7 units/s in both
		// axes.
		while (Controls.ButtonHold("Y", player)) {
			st -= Time.deltaTime;
			if (st < 0) {
				st += 0.25f;
				Tools.PlaySound("charge1", 0.4f);
			}

			fighter.Control_MoveHorizontal(7, 60, 0);
			fighter.Control_MoveVertical(7, 60);
			yield return 1;
			timer += Time.deltaTime;
			if (timer >= totalTime) {
				fullBlast = true;
				timer = totalTime;
				break;
			}
		}

		// Releasing before 0.45 s, 30% of a full charge, ends Y with no beam and no helplessness.
		if (timer < 0.45f) {
			charging = false;
			yield break;
		}

		float f = timer / totalTime;
		float chargeFraction = f;
		f *= max;

		Vector2 direction = new Vector2(-1, 0);
		if (sr.flipX) direction = -direction;
		if (Controls.LStick(player) != Vector2.zero) direction = Controls.LStick(player).normalized;

		charging = false;
		Tools.PlaySound("blast2");

		Hit h = Tools.Create("Attacks/Sunshine").GetComponent<Hit>();

		h.parent = fighter;
		h.transform.position = transform.position;
		h.hurtParent = false;
		h.damage += damagePlus * f;
		h.power += powerPlus * f;
		h.transform.localScale *= (1 + f);

		Yt = Y_cooldown;

		// The beam starts at zero width and 1000 units tall, then widens below.
		h.transform.localScale = new Vector3(0, 1000, 1);
		h.transform.parent = transform;
		// A full charge lasts 0.7 s and the shortest allowed (0.45 s) gives 0.21 s. The first
		// three quarters widen toward 0.3 + 0.7f; the last quarter shrinks to zero at a faster
		// rate of 32.
		float stayTime = chargeFraction * 0.7f;
		h.stayTime = stayTime;
		float t = 0;
		while (t < (stayTime * (3.0f/4.0f))) {
			// Gravity is lowered to 0.7 during the beam, with horizontal control at 55% of aerial
			// dash.
			rig.gravityScale = 0.7f;
			t += Time.deltaTime;
			h.transform.localScale = Vector3.Lerp(h.transform.localScale, new Vector3(0.3f + f * 0.7f, 1000, 1), Time.deltaTime * 12);
			fighter.Control_MoveHorizontal(mStats.aerialDash * 0.55f, 45, 0);
			yield return 1;
		}
		t = 0;
		while (t < (stayTime * (1.0f/4.0f))) {
			rig.gravityScale = 0.7f;
			t += Time.deltaTime;
			h.transform.localScale = Vector3.Lerp(h.transform.localScale, new Vector3(0, 1000, 1), Time.deltaTime * 32);
			fighter.Control_MoveHorizontal(mStats.aerialDash * 0.55f, 45, 0);
			yield return 1;
		}
		// The beam is destroyed once both phases end.
		Destroy(h.gameObject);
		
		fighter.MakeHelpless();
	}

	protected override void ChildReset() {
		charging = false;
	}
	
	protected override IEnumerator B(Vector2 stick) {
		charging = true;
		float max = 1;
		float finalAddition = 0.15f;

		float damagePlus = 10;
		float powerPlus = 15;

		float totalTime = 0.5f;
		float timer = 0;
		bool fullBlast = false;

		// B charges for at most 0.5 s.
		rig.velocity = Vector2.zero;

		float st = 0;
		while (Controls.ButtonHold("B", player)) {
			st -= Time.deltaTime;
			if (st < 0) {
				st += 0.25f;
				Tools.PlaySound("charge1", 0.4f);
			}

			rig.velocity = Vector2.Lerp(rig.velocity, Vector2.zero, Time.deltaTime * 12);
			yield return 1;
			timer += Time.deltaTime;
			if (timer >= totalTime) {
				fullBlast = true;
				timer = totalTime;
				break;
			}
		}

		float f = timer / totalTime;
		f *= max;

		Vector2 direction = new Vector2(-1, 0);
		if (sr.flipX) direction = -direction;
		if (Controls.LStick(player) != Vector2.zero) direction = Controls.LStick(player).normalized;

		charging = false;
		Tools.PlaySound("blast2");
	
		Hit h = Tools.Create("Attacks/Fireball").GetComponent<Hit>();

		h.parent = fighter;
		// The fireball spawns 1.5 units along the aim and travels at 15 + 10f, 25 at full charge.
		// Its scale grows up to 3× and it stays 4 s.
		h.transform.position = transform.position + (Vector3)direction * 1.5f;
		h.hurtParent = false;
		h.stayTime = 4;
		h.GetComponent<Rigidbody2D>().velocity = direction * (15 + 10 * f);
		h.damage += damagePlus * f;
		h.power += powerPlus * f;
		h.direction = direction;
		h.transform.localScale *= (1 + f * 2);

		Bt = B_cooldown;

		fighter.MakeHelpless();
	}
}
