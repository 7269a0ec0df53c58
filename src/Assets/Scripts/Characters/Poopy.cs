/*
 * Gives a fighter three attacks built around one thrown projectile. B throws a spinning projectile
 * and stores it in lastThrown. Y lunges toward where that projectile is heading and bites. X makes
 * two short forward bites. ChildUpdate ages the throw, destroys the projectile after B_cooldown
 * seconds and holds Bt at zero while none exists. FriendlyTouch lets the fighter catch its own
 * projectile, which clears Bt and either lifts helplessness or tells the running Y not to apply
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Poopy : MoveSet {

	GameObject lastThrown;
	float timeSinceThrow;
	AudioClip slashSound;

	GameObject jetGo, jetCharge;
	
	/// <summary>
	/// Dash rises 10%, aerial dash drops to 40% and jump to 70%, and float time is zeroed.
	/// </summary>
	protected override void Init() {
		Y_overrideMovement = true;
		slashSound = Tools.GetClip("slash0");
		B_overrideMovement = true;
		B_cooldown = 2;
		fighter.GetMoveStats().floatTime = 0;
		MoveStats s = fighter.GetMoveStats();
		s.dash *= 1.1f;
		s.aerialDash *= 0.40f;
		s.jump *= 0.7f;
	}

	bool biting;

	protected override void ChildUpdate() {
		timeSinceThrow += Time.deltaTime;
		// Two seconds after a throw the projectile is removed; Unity completes Destroy at the end
		// of the frame, so the null check below sees it gone on a later frame.
		if (timeSinceThrow > B_cooldown) {
			if (lastThrown != null) Destroy(lastThrown.gameObject);
		}
		if (lastThrown == null) Bt = 0;
		if (biting) anim.SetAnimation("bite");
		else StandardAnimationUpdate();
	}

	protected override void ChildReset() {
		biting = false;
	}
	
	protected override IEnumerator B(Vector2 stick) {
		// Only one projectile may exist, so B does nothing while one is out.
		if (lastThrown != null) yield break;

		Tools.PlaySound("squeaker0");
		timeSinceThrow = 0;

		GameObject g = Tools.Create("Attacks/Squeaker");
		g.transform.position = transform.position;
		g.GetComponent<Hit>().parent = fighter;
		// A zero stick throws straight up; stick (1,0) gives velocity (30,10), the extra 10
		// lifting every throw.
		if (stick.magnitude == 0) stick = new Vector2(0, 1);
		stick = stick.normalized;
		g.GetComponent<Rigidbody2D>().velocity = (stick * 30) + new Vector2(0, 10);
		g.GetComponent<Rigidbody2D>().angularVelocity = 500;

		lastThrown = g;

		rig.velocity = Vector2.zero;
		// c starts at 0 or π depending on facing and advances 50 rad/s through one full turn
		// (about 0.13 s), sweeping fighter.direction around the circle.
		float c = 0;
		float d = Mathf.PI * 2.0f;
		if (!sr.flipX) c += Mathf.PI;
		d += c;
		while (c < d) {
			c += Time.deltaTime * 50;
			fighter.direction = new Vector2(Mathf.Cos(c), Mathf.Sin(c));
			yield return 1;
		}
	}

	bool noHelplessAfterY;

	protected override IEnumerator Y(Vector2 stick) {
		// Y needs a projectile to aim at.
		if (lastThrown == null) yield break;

		noHelplessAfterY = false;

		Tools.PlaySound("woof0");

		float speed = 40;
		// Leads the target: travel time is distance over 40. A projectile 8 units away moving at
		// (10,0) gives 0.2 s and an aim point 2 units ahead of it.
		float time = ((Vector2)lastThrown.transform.position - (Vector2)transform.position).magnitude / speed;
		Vector2 target = (Vector2)lastThrown.transform.position + lastThrown.GetComponent<Rigidbody2D>().velocity * time;

		rig.velocity = (target - (Vector2)transform.position).normalized * speed;
		fighter.direction = rig.velocity.normalized;

		Hit h = MakeBiteHitbox(rig.velocity.normalized, 0.8f);
		// Power grows 1.5 per unit of distance, so 8 units gives 42.
		h.power = 30 + Vector2.Distance(lastThrown.transform.position, transform.position) * 1.5f;
		h.radialPortion = 0.05f;

		float t = 0.4f;
		while (t > 0) {
			yield return 1;
			rig.gravityScale = 1;
			t -= Time.deltaTime;
		}

		// FriendlyTouch sets this flag when the projectile is caught during the lunge, so the
		// lunge ends without helplessness.
		if (noHelplessAfterY) noHelplessAfterY = false;
		else fighter.MakeHelpless();
	}

	protected override IEnumerator X(Vector2 stick) {
		biting = true;
		float t = 0.15f;
		while (t > 0) {
			yield return 1.0f;
			t -= Time.deltaTime;
		}

		float speed = 18;

		Tools.PlaySound("bite0");
		Vector2 direction = new Vector2(1, 0);
		// flipX false means facing left, so the bite goes toward -x; speed 18 gives velocity (±18,
		// 6).
		if (!sr.flipX) direction = -direction;
		Vector2 velocity = direction * speed + new Vector2(0,(speed/3));
		rig.velocity = velocity;
		MakeBiteHitbox(velocity, 0.35f, 0.35f);
		anim.SetAnimation("bite");
		t = 0.35f;
		while (t > 0) {
			rig.gravityScale = 1;
			yield return 1.0f;
			t -= Time.deltaTime;
		}

		// Between bites the fighter can turn with a stick push beyond 0.6 to either side.
		if (Controls.LStick(player).x < -0.6f) sr.flipX = false;
		else if (Controls.LStick(player).x > 0.6f) sr.flipX = true;

		Tools.PlaySound("bite0");
		direction = new Vector2(1, 0);
		if (!sr.flipX) direction = -direction;
		velocity = direction * speed + new Vector2(0, (speed / 3));
		rig.velocity = velocity;
		// The first bite used mult 0.35 (power 5.25); this second one has the full power of 15.
		MakeBiteHitbox(velocity, 0.35f, 1);
		t = 0.35f;
		while (t > 0) {
			rig.gravityScale = 1;
			yield return 1.0f;
			t -= Time.deltaTime;
		}

		anim.SetAnimation("idle");
		biting = false;
	}

	protected override void CancelX() {
		biting = false;
	}

	/// <summary>
	/// The hitbox is parented to the fighter and listed in destroyOnReset so a reset removes it;
	/// power is 15 times mult, damage is scaled by mult, and it is destroyed on hit.
	/// </summary>
	Hit MakeBiteHitbox(Vector3 v, float t, float mult = 1) {
		Hit h = Hit.CreateHitbox(fighter, transform.position, 10);
		h.transform.rotation = transform.rotation;
		h.transform.localScale = Vector3.one * 2;

		h.direction = v;
		h.stayTime = t;
		h.transform.parent = transform;
		h.transform.localPosition = new Vector3(0, 0, 0);
		destroyOnReset.Add(h.gameObject);

		h.destroyOnHit = true;
		h.destroyObject = true;
		h.power = 15 * mult;
		h.damage *= mult;
		return h;
	}
	
	public override void FriendlyTouch(Hit h) {
		// The projectile spawns on the fighter, so touches within 0.4 s of the throw are ignored
		// to avoid catching it at once.
		if (timeSinceThrow > 0.4f && h.gameObject == lastThrown) {
			Destroy(h.gameObject);
			Bt = 0;
			Tools.PlaySound("pickup0");
			if (fighter.Helpless()) {
				fighter.RemoveHelpless();
			}
			else {
				noHelplessAfterY = true;
			}
		}
	}
}
