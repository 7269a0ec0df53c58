/*
 * Omen's move set feeds on the spin rates of a child Oscillate and drains them. X lets the player
 * wind up spin by sweeping the left stick while the button is held. Y warps the body along the
 * stick over a range that grows with spin, then sets off a pulse scaled by that spin. B fires a
 * shot on a quick release or a laser on a hold, and sets the cooldown Bt from the spin. The warp
 * is handed to FixedUpdate through mustWarp and toWarp. warp_from and warp_to are shared with
 * OmenModel, which plays the warp and zeroes them again, and Y waits for that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Omen : MoveSet
{
	public GameObject sightLine;
	public GameObject model;
	OmenModel om;
	Vector3 modelScale;
	/// <summary>
	/// Caches the model and its scale, gives X and Y a half-second cooldown, and lets both moves
	/// take over movement.
	/// </summary>
	protected override void Init()
	{
		om = GetComponentInChildren<OmenModel>();
		X_cooldown = 0.5f;
		modelScale = om.transform.localScale;
		Y_cooldown = 0.5f;
		X_overrideMovement = true;
		Y_overrideMovement = true;
	}
	public bool spin_paused;
	/// <summary>
	/// Unpauses the spin and drains it with a large Slowdown factor, so each reset starts from a
	/// calm model.
	/// </summary>
	protected override void ChildReset()
	{
		Oscillate o = model.GetComponent<Oscillate>();
		o.enabled = true;
		spin_paused = false;
		o.Slowdown(100);

		// The particle systems are created only on the first reset, so each reset has to stop them
		// explicitly.
		InitParticles();
		p_sparkle.Stop();
		p_spark.Stop();
	}

	protected override void ChildUpdate()
	{
		// The pause flag is copied to Oscillate every frame, so this component's spin_paused is
		// the one value to set.
		Oscillate o = model.GetComponent<Oscillate>();
		o.spin_paused = spin_paused;
	}
	ParticleSystem p_spark, p_sparkle;
	/// <summary>
	/// The null check on p_spark makes this run once. Both effects sit one unit in front of the
	/// fighter on z.
	/// </summary>
	void InitParticles()
	{
		if (p_spark == null)
		{
			p_spark = Tools.Create("Effects/OmenSpark").GetComponent<ParticleSystem>();
			p_sparkle = Tools.Create("Effects/OmenSparkle").GetComponent<ParticleSystem>();
			p_spark.transform.parent = transform;
			p_spark.transform.localPosition = new Vector3(0, 0, -1);
			p_sparkle.transform.parent = transform;
			p_sparkle.transform.localPosition = new Vector3(0, 0, -1);
			p_sparkle.Stop();
			p_spark.Stop();
		}
	}
	/// <summary>
	/// While X is held, for at most 4 seconds, velocity is damped toward zero at 10 units/s and the
	/// stick is sampled before and after a one-frame yield.
	/// </summary>
	protected override IEnumerator X(Vector2 stick)
	{
		Oscillate o = om.GetComponent<Oscillate>();
		if (stick.magnitude< 0)
		{
			yield break;
		}
		p_spark.Play();
		p_sparkle.Play();
		var au = Tools.PlaySound("pulse1",0.4f);
		au.pitch = 1.5f;
		float timer = 4;
		Vector2 p_v = Vector2.zero;
		bool beginning = true;
		while (Controls.ButtonHold("X", player))
		{
			rig.velocity = Vector2.MoveTowards(rig.velocity, Vector2.zero, Time.deltaTime * 10);
			Vector2 pa = Controls.LStick(player);
			// On the first pass the earlier sample is zeroed, so the stick's starting tilt counts
			// as motion from the centre.
			if (beginning)
			{
				pa = Vector2.zero;
				beginning = false;
			}
			yield return 1;
			Vector2 pb = Controls.LStick(player);
			if (Time.deltaTime > 0)
			{
				// boost is positive only when the stick moves outward and is clamped to 0..1. For
				// example, a length going from 0 to 0.5 in 0.02 s gives 25, which is clamped to 1.
				Vector2 speed = (pb- pa) / Time.deltaTime;
				float boost = (pb.magnitude - pa.magnitude) / Time.deltaTime;
				boost = Mathf.Clamp(boost,0,1);
				p_v = Vector2.Lerp(p_v, speed, Time.deltaTime * 16);
				if (p_v.magnitude > 5)
				{
					p_v = p_v.normalized * 5;
				}
				ParticleSystem.VelocityOverLifetimeModule vm = p_sparkle.velocityOverLifetime;
				// The sparkle drift follows the current spin rates at 1/100 scale, clamped to ±5.
				vm.x = Mathf.Clamp(o.yr * 0.01f, -5, 5);
				vm.y =Mathf.Clamp( o.xr * 0.01f,-5,5);
				// Vertical stick speed adds to x spin and horizontal speed to y spin. The
				// per-second angle between the two samples, times 15, is taken off z spin.
				o.xr += speed.y * boost * 10;
				o.yr += speed.x * boost * 10;
				float a = Tools.AngleFromTo(pa, pb);
				a /= Time.deltaTime;
				o.zr -= a * 15;
			}
			timer -= Time.deltaTime;
			// Holding for the full 4 seconds ends the loop with timer at or below zero, which
			// makes the fighter helpless below.
			if (timer <= 0)
			{
				break;
			}
		}
		au = Tools.PlaySound("pulse1", 0.4f);
		au.pitch = 1.5f;
		p_spark.Play();
		p_sparkle.Stop();
		if (timer <= 0)
		{
			fighter.MakeHelpless();
		}
	}
	protected override IEnumerator Y(Vector2 stick)
	{
		rig.velocity = Vector2.zero;
		// The range is 5 plus spin magnitude/50, with the extra clamped to 0..5. For example, a
		// magnitude of 150 gives 8.
		float range = 5 + Mathf.Clamp(model.GetComponent<Oscillate>().Magnitude() / 50, 0, 5);
		float t = .25f;
		// The stick is not normalized, so a partial tilt gives a shorter warp.
		Vector2 warpPoint = rig.position + stick * range;
		Tools.PlaySound("pulse1", 0.4f);
		// The move itself happens in FixedUpdate through MovePosition. This loop waits until it
		// has been consumed.
		mustWarp = true;
		toWarp = warpPoint;
		warp_from = transform.position;
		warp_from = transform.position;
		while (mustWarp)
		{
			yield return 1;
		}
		// Setting warp_to lets OmenModel.WarpRtn play the warp. That routine zeroes both fields
		// when done, which ends the next loop.
		warp_to = transform.position;
		yield return 1;
		while (warp_to.magnitude > 0 && warp_from.magnitude > 0)
		{
			yield return 1;
		}
		Tools.PlaySound("pulse1", 0.4f);
		transform.localScale = Vector3.one;
		Oscillate o = model.GetComponent<Oscillate>();
		// dam is spin magnitude/1000, clamped to 0..4. For example, 2000 gives 2: a freeze of 0.12
		// s, a pulse at 3× scale, power ×0.8 and +10 damage.
		float dam = o.Magnitude() / 1000;
		dam = Mathf.Clamp(dam, 0, 4);
		
		if (dam> 0)
		{
			FFF.ScreenFreeze(0.02f + dam * 0.05f);
			Tools.PlaySound("laser0", 0.4f);
			Hit pulse = Tools.Create("Attacks/OmenPulse").GetComponent<Hit>();
			pulse.transform.forward = -Vector3.forward;
			pulse.transform.localScale *= (1 + dam);
			pulse.transform.position = transform.position;
			o.Slowdown(100000);
			pulse.parent = fighter;
			pulse.hurtParent = false;
			pulse.radialPortion = 1;
			pulse.power *= dam * 0.4f;
			pulse.damage += dam * 5;
		}
		// The fighter ends helpless whether or not a pulse fired.
		fighter.MakeHelpless();
	}
	bool mustWarp;
	Vector2 toWarp;
	/// <summary>
	/// Applies a pending warp once, inside the physics step.
	/// </summary>
	void FixedUpdate()
	{
		if (mustWarp)
		{
			rig.MovePosition(toWarp);
			mustWarp = false;
		}
	}
	protected override void CancelY()
	{
		spin_paused = false;
	}
	public Vector3 warp_from = Vector3.zero;
	public Vector3 warp_to = Vector3.zero;
	/// <summary>
	/// A release within 0.2 s runs Shoot, stepped by hand with MoveNext so it runs inside this
	/// coroutine. Holding longer fires the laser.
	/// </summary>
	protected override IEnumerator B(Vector2 stick)
	{

		float t = .2f;
		
		while (t > 0)
		{
			yield return 1;
			t -= Time.deltaTime;
			if (!Controls.ButtonHold("B", player))
			{
				var ie = Shoot(stick);
				while (ie.MoveNext())
				{
					yield return 1;
				}
				yield break;
			}
		}
		var aud = Tools.PlaySound("laser0",0.4f);
		aud.pitch += Random.Range(-0.2f, 0.2f);
		MainCameraPivot.shake = 0.1f;
		GameObject g = Tools.Create("Attacks/OmenLaser");
		// The laser is parented to the model, so it turns with the spin as it fires.
		OmenLaser ol =	g.GetComponent<OmenLaser>();
		ol.parent = fighter;
		ol.transform.position = sightLine.transform.position;
		ol.transform.forward = model.transform.forward;
		ol.transform.parent = model.transform;

		model.GetComponent<Oscillate>().Slowdown(0.025f);
		t = .4f;
		while (t> 0)
		{
			yield return 1;
			t -= Time.deltaTime;
			// For 0.4 s, laser power follows spin magnitude/600, clamped to 0..1.
			ol.power = Mathf.Clamp(model.GetComponent<Oscillate>().Magnitude() / 600, 0, 1);
		}

		// CooldownMult is 1..500, so the cooldown falls between 0.302 and 1.3 s. For example, a
		// magnitude of 500 gives a mult of 10 and a cooldown of 0.4 s.
		Bt = .3f + 1 / CooldownMult();
	}
	/// <summary>
	/// Faster spin means a larger divisor and shorter cooldowns. The clamp at 1 keeps the divisor
	/// from going below 1 at low spin.
	/// </summary>
	float CooldownMult()
	{
		Oscillate o = model.GetComponent<Oscillate>();
		float m = o.Magnitude() / 50;

		m = Mathf.Clamp(m, 1, 500);
		return m;
	}
	IEnumerator Shoot(Vector2 stick)
	{
		anim.SetAnimation("shoot");
		Debug.Log("SS");
		
		Tools.PlaySound("blast2", 0.4f);
		if (stick.magnitude == 0)
		{
			stick = fighter.direction;
		}
	
		// The shot flies along the model's 3D forward at 20 units/s. OmenShot uses the z part to
		// fake depth.
		Vector3 forw = model.transform.forward.normalized;
		rig.velocity *= 0;
		rig.gravityScale = 0;
		Hit h = Tools.Create("Attacks/OmenShot").GetComponent<Hit>();
		h.parent = fighter;
		h.transform.position = transform.position + forw * 1.5f;
		h.hurtParent = false;
		h.stayTime = 4;
		h.transform.up = forw;
		h.GetComponent<Rigidbody2D>().velocity = forw * 20;
		h.GetComponent<Rigidbody2D>().gravityScale = 0;
		h.direction = forw;
		h.GetComponent<OmenShot>().z_velocity = forw.z * 20;
		
		model.GetComponent<Oscillate>().Slowdown(0.01f);
		// For example, a mult of 10 gives 0.05 + 0.04 = 0.09 s.
		Bt = 0.05f + 0.4f / CooldownMult();
		yield break;
	}
}
