/*
 * Buffer move set. X, Y and B queue move codes 0, 1 and 2 (shoot, lunge, punch), and RB (code -1)
 * plays the whole queue. During lockout, inputs queue with tiny cooldowns. Outside lockout, each
 * input costs a 1s cooldown shared by all three buttons. LaunchBuffer pops codes in order and
 * drives each move's coroutine step by step from inside the outer coroutine. Buffer_Buffer reads
 * the public list to draw runes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Buffer : MoveSet {

	/// <summary>
	/// Holds move codes 0 to 2 in input order. Buffer_Buffer uses them as indexes into
	/// rune_sprites.
	/// </summary>
	public List<int> buffer = new List<int>();

	private ParticleSystem p_ready;
	private ParticleSystem p_charged;
	private ParticleSystem p_launch;

	public SpriteRenderer face;

	private bool prev_lockout;

	private bool shooting;
	private bool kicking;

	/// <summary>
	/// All four inputs are cancelable and usable while locked out, which is what lets the queue
	/// fill during lockout.
	/// </summary>
	protected override void Init() {
		X_cancelable = true;
		B_cancelable = true;
		Y_cancelable = true;
		X_canWhileLockedOut = true;
		B_canWhileLockedOut = true;
		Y_canWhileLockedOut = true;
		rb_override = true;
		RB_cancelable = true;
		RB_canWhileLockedOut = true;
		mStats.aerialDash *= .7f;
		InitParticles ();
	}

	private void InitParticles() {
		// Guarded so ChildReset can call this repeatedly without spawning duplicates. The Fighter
		// is fetched if unset, because the colors below read fighter.myColor.
		if (p_ready == null) {
			if (fighter == null) {
				fighter = GetComponent<Fighter> ();
			}

			p_ready = Tools.Create ("Effects/BufferSparkle").GetComponent<ParticleSystem> ();
			p_charged = Tools.Create ("Effects/BufferCharged").GetComponent<ParticleSystem> ();
			p_launch = Tools.Create ("Effects/BufferLaunch").GetComponent<ParticleSystem> ();

			// MainModule is a struct proxy, so setting startColor through the copy still changes
			// each system.
			var main = p_charged.main;
			main.startColor = fighter.myColor;
			main = p_ready.main;
			main.startColor = fighter.myColor;
			main = p_launch.main;
			main.startColor = fighter.myColor;

			p_ready.Stop ();
			p_charged.Stop ();
			p_launch.Stop ();

			p_ready.transform.parent = transform;
			p_ready.transform.localPosition = new Vector3 (0, 0, -2);

			p_charged.transform.parent = transform;
			p_charged.transform.localPosition = new Vector3 (0, 0, -2);

			p_launch.transform.parent = transform;
			p_launch.transform.localPosition = new Vector3 (0, 0, -2);
		}
	}


	/// <summary>
	/// Codes 0 to 2 play the input blip at pitches 1, 1.5 and .5. Any other code, here 4, plays the
	/// launch sound.
	/// </summary>
	private void PlaySound(int type) {
		if (type >= 0 && type < 3) {
			AudioSource a = Tools.PlaySound ("buffer_input", .4f);
			switch (type) {
			case 0: a.pitch = 1f; break;
			case 1: a.pitch = 1.5f; break;
			case 2: a.pitch = .5f; break;
			}
		} else {
			AudioSource a = Tools.PlaySound ("buffer_launch", .4f);
		}
	}

	private IEnumerator DoBufferMove(int type, string button, Vector2 stick) {
		bool launch_all = type == -1;
		// During lockout, RB shows the charged particles and waits out the lockout before
		// launching. Other buttons queue with .03s cooldowns, so many inputs fit into one lockout.
		if (fighter.lockoutTimer > 0) {
			if (launch_all) {
				PlaySound (4);
				p_charged.Play ();
				while (fighter.lockoutTimer > 0) {
					yield return 1;
				}
				p_charged.Stop (true, ParticleSystemStopBehavior.StopEmitting);
				IEnumerator ie = LaunchBuffer ();
				fighter.BeginOverridingMovement (true);
				// Each step of the inner routine becomes one frame here, and the inner yield
				// values are ignored.
				while (ie.MoveNext ()) {
					yield return 1;
				}
			} else {
				buffer.Add (type);
				PlaySound (type);
				Xt = .03f;
				Yt = .03f;
				Bt = .03f;
				Debug.Log ("CCC");
			}
		} else {
			// Outside lockout, RB launches immediately. Other buttons queue and impose a 1s
			// cooldown.
			if (launch_all) {
				PlaySound (4);
				IEnumerator ie = LaunchBuffer ();
				fighter.BeginOverridingMovement (true);
				while (ie.MoveNext ()) {
					yield return 1;
				}

			} else {
				PlaySound (type);
				buffer.Add (type);
				Xt = 1f;
				Yt = 1f;
				Bt = 1f;
			}
		}
	}

	protected override void ChildUpdate() {
		face.flipX = fighter.Sprite ().flipX;
		// Edge detection on lockout. Entering lockout zeroes all cooldowns so buffering is
		// available at once.
		if ((fighter.lockoutTimer > 0) != prev_lockout) {
			prev_lockout = fighter.lockoutTimer > 0;
			if (prev_lockout) {
				Xt = 0;
				Yt = 0;
				Bt = 0;
			}
		}

		// Animation priority is kick, then shoot, then standard. shooting is also cleared once no
		// ability is running.
		if (kicking) {
			anim.SetAnimation ("kick");
		} else {
			if (shooting) {
				if (fighter.GetCurrentAbility () == null) {
					shooting = false;
				}
			} else {
				StandardAnimationUpdate ();
			}
		}

		// Forces all three cooldowns to the largest one. For example, Xt .5, Yt 1 and Bt 0 all
		// become 1, so any input blocks the other buttons equally.
		float cooldownmax = Xt;
		if (Yt > cooldownmax) {
			cooldownmax = Yt;
		}
		if (Bt > cooldownmax) {
			cooldownmax = Bt;
		}
		Xt = cooldownmax;
		Yt = cooldownmax;
		Bt = cooldownmax;

		// The ready sparkle plays only while every button is off cooldown.
		bool parts = Xt <= 0 && Yt <= 0 && Bt <= 0;
		if (parts) {
			if (!p_ready.isPlaying) {
				p_ready.Play ();
			}
		} else {
			if (p_ready.isPlaying) {
				p_ready.Stop (true, ParticleSystemStopBehavior.StopEmitting);
			}
		}
	}



	/// <summary>
	/// Waits a frame, then freezes the fighter with zero velocity and gravity. It fires a bullet
	/// 1.5 units ahead at 60 units/s that lasts 4s, then holds still for .1s. An empty stick falls
	/// back to fighter.direction.
	/// </summary>
	private IEnumerator Shoot(Vector2 stick) {
		shooting = true;
		yield return 1;

		anim.SetAnimation ("shoot");
		Debug.Log ("SS");

		Tools.PlaySound ("blast2", .4f);
		if (stick.magnitude == 0) {
			stick = fighter.direction;
		}
		Vector2 direction = stick.normalized;
		fighter.direction = direction;

		rig.velocity *= 0;
		rig.gravityScale = 0;

		Hit h = Tools.Create ("Attacks/BufferBullet").GetComponent<Hit> ();
		h.parent = fighter;
		h.transform.position = transform.position + (Vector3)direction * 1.5f;
		h.hurtParent = false;
		h.stayTime = 4;
		h.transform.up = direction;
		h.GetComponent<Rigidbody2D> ().velocity = direction * 60;
		h.GetComponent<Rigidbody2D> ().gravityScale = 0f;
		h.direction = direction;
		float t = .1f;
		while (t > 0) {
			fighter.direction = direction;
			rig.velocity *= 0;
			yield return 1;
			t -= Time.deltaTime;
		}
		shooting = false;
		yield break;
	}

	/// <summary>
	/// A dash at 45 units/s carrying a hitbox parented to the fighter. With no stick input, the
	/// dash goes right when the sprite is flipped and left otherwise. The dash lasts .1s or until
	/// the hitbox is gone.
	/// </summary>
	private IEnumerator Lunge(Vector2 stick) {
		kicking = true;
		anim.SetAnimation ("lunge");
		float speed = 45f;
		float fullTimer = .1f;
		Vector2 launchVelocity = Vector2.zero;
		if (stick == Vector2.zero) {
			if (sr.flipX) {
				stick = new Vector2 (1, 0);
			} else {
				stick = new Vector2 (-1, 0);
			}
		}
		fighter.direction = stick;
		Vector2 VELOCITY = stick.normalized * speed;
		Tools.PlaySound ("charge0", .4f);
		VELOCITY = stick.normalized * speed;
		Tools.PlaySound ("blast0", .4f);
		float timer = fullTimer;
		Vector2 direction = new Vector2(-.85f, -.15f);
		float DAMAGE = 10;
		Hit h = Hit.CreateHitbox (fighter, transform.position, DAMAGE);
		h.transform.rotation = transform.rotation;
		h.transform.localScale = Vector3.one * 2;
		h.direction = VELOCITY;
		h.stayTime = timer;
		h.transform.parent = transform;
		h.transform.localPosition = new Vector3 (0, 0, 0);
		h.destroyOnHit = true;
		h.destroyObject = true;
		h.power *= .15f;
		// Damage starts at 10 and becomes 50 after this line. Power is cut to 15%.
		h.damage *= 5;
		bool breakout = false;
		while (timer > 0 && h != null) {
			timer -= Time.deltaTime;
			rig.velocity = VELOCITY;
			launchVelocity = VELOCITY;
			// destroyOnHit removes the hitbox on contact, which ends the dash early.
			if (h == null || h.gameObject == null || h.destroyed) {
				breakout = true;
				break;
			}
			yield return 1;
		}
		rig.velocity = Vector2.zero;
		kicking = false;
		yield break;
	}

	/// <summary>
	/// Like Shoot, but spawns a short .1s punch hitbox .5 units ahead and slightly forward in z,
	/// drifting at 10 units/s.
	/// </summary>
	private IEnumerator Punch(Vector2 stick) {
		shooting = true;
		yield return 1;

		Tools.PlaySound ("blast2", .4f);
		if (stick.magnitude == 0) {
			stick = fighter.direction;
		}
		Vector2 direction = stick.normalized;
		fighter.direction = direction;

		rig.velocity *= 0;
		rig.gravityScale = 0;

		Hit h = Tools.Create ("Attacks/BufferPunch").GetComponent<Hit> ();
		h.parent = fighter;
		h.transform.position = transform.position + (Vector3)direction * .5f + new Vector3(0f, 0f, -.5f);
		h.hurtParent = false;
		h.stayTime = .1f;
		h.transform.up = direction;
		h.GetComponent<Rigidbody2D> ().velocity = direction * 10;
		h.GetComponent<Rigidbody2D> ().gravityScale = 0f;
		h.direction = direction;
		float t = .1f;
		while (t > 0) {
			fighter.direction = direction;
			rig.velocity *= 0;
			yield return 1;
			t -= Time.deltaTime;
		}
		shooting = false;
		yield break;
	}
	/// <summary>
	/// A slash that follows the fighter for .1s. Its aim turns toward the left stick at 8 units/s
	/// instead of snapping.
	/// </summary>
	private IEnumerator _Punch(Vector2 stick) {
		if (stick == Vector2.zero) {
			if (sr.flipX) {
				stick = new Vector2 (1, 0);
			} else {
				stick = new Vector2 (-1, 0);
			}
		}
		Tools.PlaySound ("slash0", .4f);
		float t = .1f;
		GameObject g = Tools.Create ("Attacks/Slash");
		g.GetComponentInChildren<Hit> ().parent = fighter;
		g.transform.parent = transform;
		g.transform.position = transform.position + (Vector3)stick.normalized * 1f;
		g.transform.right = -stick;
		g.GetComponentInChildren<Hit> ().damage *= .3f;
		g.GetComponentInChildren<Hit> ().power *= 3;
		rig.gravityScale = 0f;
		rig.velocity *= 0;
		while (t > 0) {
			rig.velocity *= 0;
			if (Controls.LStick (player) != Vector2.zero) {
				// After moving toward the stick, the magnitude shortfall is added back. With
				// magnitude .8 the shortfall is .2, so .1 of the old direction and .1 of the new
				// are added.
				Vector2 original = stick.normalized;
				stick = Vector2.MoveTowards (stick, Controls.LStick (player), Time.deltaTime * 8f);
				float secondByproduct = 1f - stick.magnitude;
				if (secondByproduct > 1) {
					stick = stick.normalized;
				} else {
					stick += original * secondByproduct / 2f;
					stick += stick.normalized * secondByproduct / 2f;
				}
			}
			rig.gravityScale = 1f;
			fighter.direction = stick;
			if (g != null) {
				g.transform.position = transform.position + (Vector3)stick.normalized * 1f;
				g.transform.right = -stick;
				g.GetComponentInChildren<Hit> ().direction = stick;
			}
			yield return 1;
			t -= Time.deltaTime;
		}
	}

	/// <summary>
	/// InitParticles runs first so the Stop calls below have systems to act on.
	/// </summary>
	protected override void ChildReset() {
		InitParticles ();
		p_ready.Stop ();
		p_launch.Stop ();
		p_charged.Stop ();
		buffer.Clear ();
		kicking = false;
		shooting = false;
	}

	/// <summary>
	/// Plays the queued moves oldest first, then leaves the fighter helpless even if the queue was
	/// empty.
	/// </summary>
	private IEnumerator LaunchBuffer() {
		GameObject effect = null;
		if (buffer.Count > 0) {
			p_launch.Play ();
			yield return 1;
			// The freeze lasts count/100s, clamped to .1 to .25. Five moves give .05, which
			// becomes .1. Twenty moves give .2.
			float freezeTime = buffer.Count / 10f;
			freezeTime *= .1f;
			freezeTime = Mathf.Clamp (freezeTime, .1f, .25f);
			FFF.ScreenFreeze (freezeTime);

			effect = Tools.Create ("Effects/BufferGo");
			effect.transform.parent = transform;
			effect.transform.localPosition = new Vector3 (0, 0, .5f);
			ParticleSystem main = effect.GetComponent<ParticleSystem> ();
			main.startColor = fighter.myColor;
			// Registered for reset cleanup so the effect is removed if a reset interrupts the
			// launch.
			destroyOnReset.Add (effect);
		}
		while (buffer.Count > 0) {
			int type = buffer[0];
			buffer.RemoveAt (0);
			rig.velocity *= 0;
			IEnumerator doRtn = null;
			switch (type) {
			// Each move reads the left stick at launch time, not the stick held when it was
			// queued.
			case 0: doRtn = Shoot (Controls.LStick (fighter.player)); break;
			case 1: doRtn = Lunge (Controls.LStick (fighter.player)); break;
			case 2: doRtn = Punch (Controls.LStick (fighter.player)); break;
			}
			// Each move is followed by a .16s pause. Pressing X, Y or B during the move cuts that
			// pause to .03s.
			float t = .16f;
			if (doRtn != null) {
				fighter.currentState = Fighter.State.Aerial;
				fighter.BeginOverridingMovement (true);
				while (doRtn.MoveNext ()) {
					if ((Controls.ButtonDown ("X", fighter.player) ||
					    Controls.ButtonDown ("Y", fighter.player) ||
					    Controls.ButtonDown ("B", fighter.player))) {
						t = .03f;
					}
					yield return 1;
				}
			}
			while (t > 0) {
				rig.velocity *= 0;
				t -= Time.deltaTime;
				yield return 1;
			}
			// A brief .04s freeze and particle burst mark the step to the next queued move.
			if (buffer.Count > 0) {
				FFF.ScreenFreeze (.04f);
				p_launch.Play ();
			}

		}
		if (effect != null) {
			Destroy (effect);
		}
		fighter.MakeHelpless ();
	}

	/// <summary>
	/// X queues a shoot, Y a lunge, B a punch, and RB launches the queue, matching the switch in
	/// LaunchBuffer.
	/// </summary>
	protected override IEnumerator X(Vector2 stick) {
		return DoBufferMove (0, "X", stick);
	}

	protected override IEnumerator Y(Vector2 stick) {
		return DoBufferMove (1, "Y", stick);
	}

	protected override IEnumerator B(Vector2 stick) {
		return DoBufferMove (2, "B", stick);
	}

	protected override IEnumerator RB(Vector2 stick) {
		return DoBufferMove (-1, "RB", stick);
	}
}
