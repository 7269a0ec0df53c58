/*
 * Fakes depth for Omen's shot. It moves the shot along z by z_velocity, blends its particle colour
 * and scale by its distance from the play plane, and enables the collider only within Z_THRESHOLD.
 */
using UnityEngine;

public class OmenShot : MonoBehaviour
{
	public float z_velocity;
	public static readonly float Z_THRESHOLD = 3;
	ParticleSystem ps;
	Collider2D col;
	Vector3 base_scale;
	void Awake()
	{
		ps = GetComponent<ParticleSystem>();
		base_scale = transform.localScale;
		col = GetComponent<Collider2D>();
	}
	Color c = Color.white;
	float scale = 1;
	static Color halfc = new Color(1, 1, 1, 0.5f);
	void Update()
	{
		Vector3 pos = transform.position;
		pos.z += z_velocity * Time.deltaTime;
		transform.position = pos;
		float m = Mathf.Abs(pos.z);
		// Within 3 the shot stays normal. From 3 to 6 it goes half alpha, and its scale heads for
		// 2..3 behind (negative z) or 1..0.5 in front. For example, z = -4.5 gives an mval of 0.5
		// and a target of 2.5. Beyond 6 it fades clear and heads for scale 4 or 0.
		if (m < Z_THRESHOLD)
		{
			c = Color.Lerp(c, Color.white, Time.deltaTime * 2);
			scale = Mathf.Lerp(scale, 1,Time.deltaTime);
		}
		else if (m < Z_THRESHOLD * 2)
		{
			c = Color.Lerp(c, halfc, Time.deltaTime * 2);
			float mval = (m - Z_THRESHOLD) ;
			mval /= Z_THRESHOLD;
			if (pos.z < 0)
			{
				scale = Mathf.Lerp(scale, 2 + mval * 1, Time.deltaTime);
			}
			else
			{
				scale = Mathf.Lerp(scale, 1 - mval * 0.5f, Time.deltaTime);
			}
		}
		else
		{
			c = Color.Lerp(c, Color.clear, Time.deltaTime * 2);
			if (pos.z < 0)
			{
				scale = Mathf.Lerp(scale, 4, Time.deltaTime);
			}
			else
			{
				scale = Mathf.Lerp(scale, 0, Time.deltaTime);
			}

		}
		var main = ps.main;
		main.startColor = c;
		transform.localScale = base_scale * scale;
		col.enabled =  m < Z_THRESHOLD;
	}
}
