/*
 * Holds three spin rates, in degrees per second about x, y and z. It rotates the transform by them
 * each frame unless paused, and decays each rate by about 30% of its size per second through
 * Slowdown. Magnitude returns their Euclidean length.
 */
using UnityEngine;
public class Oscillate : MonoBehaviour
{
	public float xr =45, yr=45, zr=45;
	float xt, yt, zt;
	public bool spin_paused;
	 Rigidbody2D rig;
	void Awake()
	{
		rig = GetComponentInParent<Rigidbody2D>();
	}
	void Update()
	{
		Vector3 rot = new Vector3(xr, yr, zr);
		Slowdown(Time.deltaTime * 0.3f);
		if (!spin_paused)
		{
			transform.Rotate(new Vector3(rot.x, rot.y, rot.z) * Time.deltaTime);
		}
	}
	public void Slowdown(float d)
	{
		xr = Tools.FloatMoveToward(xr, 0, Mathf.Abs(xr) * d);
		yr = Tools.FloatMoveToward(yr, 0, Mathf.Abs(yr) * d);
		zr = Tools.FloatMoveToward(zr, 0, Mathf.Abs(zr) * d);
	}
	public float Magnitude()
	{
		return Mathf.Sqrt((xr * xr )+ (yr * yr) + (zr * zr));
	}
}
