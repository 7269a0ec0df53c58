/*
 * A short laser skips its first frame, then for 0.35 s casts a 0.4-radius circle along its forward
 * each frame. It spawns one explosion hitbox per fighter touched, other than its owner. After that
 * it stops its particles and destroys itself once they have died out.
 */
using System.Collections.Generic;
using UnityEngine;
public class OmenLaser : MonoBehaviour
{
	ParticleSystem ps;
	List<CanHit> ch;
	bool b;
	public Fighter parent;
	public ParticleSystem effect;
	float threshold = 0.2f;
	void Awake()
	{
		ps = GetComponentInChildren<ParticleSystem>();
		ch = new List<CanHit>();
	}

	float t = .35f;
	float range = 20;
	public float power = 0.5f;
	void Update()
	{
		if (!b)
		{
			b = true;
			return;

		}
		t -= Time.deltaTime;
		if (t < 0)
		{
			ps.Stop();
			if (ps.particleCount == 0)
			{
				
				Destroy(gameObject);
			}
		}
		else
		{
			// The beam is 20 long, shortened so its z reach equals OmenShot.Z_THRESHOLD. For
			// example, a z of 10 is scaled by 3/10.
			Vector3 of = transform.forward.normalized;
			of *= 20;
			float m = Mathf.Abs(of.z);
			float a = m - OmenShot.Z_THRESHOLD;
			if (a> 0)
			{
				Vector3 l = of * (1 - ( a) / m);
				of = l;
			}
			Zap(of);
		}
	}
	/// <summary>
	/// Zap takes a Vector2, so z is dropped. The ch list makes each fighter take at most one
	/// explosion from this laser. power raises the explosion power by up to double.
	/// </summary>
	void Zap(Vector2 v)
	{
		RaycastHit2D[] hit = Physics2D.CircleCastAll(transform.position, 0.4f, v, v.magnitude);
		foreach (RaycastHit2D p in hit)
		{
			Fighter f = p.collider.GetComponent<Fighter>();

			if (f == parent || f == null)
			{
				continue;
			}
			if (ch.Contains(f))
			{
				continue;
			}
			ch.Add(f);
			Hit h = Tools.Create("Hitboxes/Omen Laser Explosion").GetComponent<Hit>();
			h.transform.position = p.point;
			h.direction = v.normalized;
			h.power *= (1 + power);
			h.parent = parent;
			h.hurtParent = false;
		}
	}
}
