/*
 * Drives Omen's visible model. It measures how much the model faces within the screen plane, fades
 * the sight line by that amount, flickers while the fighter is helpless, and plays the warp effect
 * from the warp_from and warp_to values that Omen sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OmenModel : MonoBehaviour
{
	public LineRenderer lr;
	MeshFilter mf;
	public float signalStrength;
	public Vector2 direction2D;
	Omen parent;
	MeshRenderer mr;
	Fighter fighter;
	void Awake()
	{
		// Expects its parent to carry both Fighter and Omen.
		fighter = transform.parent.GetComponent<Fighter>();
		mr = GetComponent<MeshRenderer>();
		parent = transform.parent.GetComponent<Omen>();
		mf = GetComponent<MeshFilter>();
		mf.mesh.GetVertices(baseVerts);
	}
	List<Vector3> baseVerts = new List<Vector3>();
	/// <summary>
	/// Disabling stops coroutines, so enabling restarts the warp routine.
	/// </summary>
	void OnEnable()
	{
		StopAllCoroutines();
		StartCoroutine(WarpRtn());
	}
	/// <summary>
	/// A nonzero warp_from pins the model there. Once warp_to is also set, the model jumps to
	/// random points between the two for 0.25 s. Zeroing both fields then ends the warp and
	/// releases Omen.Y.
	/// </summary>
	IEnumerator WarpRtn()
	{
		Vector3 basepos = transform.localPosition;
		while (true)
		{
			yield return 1;
			if (parent.warp_from.magnitude> 0)
			{
				transform.position = parent.warp_from;
				if (parent.warp_to.magnitude > 0)
				{
					List<Vector3> from = new List<Vector3>();
					for (int i = 0; i < baseVerts.Count; i++)
					{
						from.Add(baseVerts[i]);
					}
					List<Vector3> dests = new List<Vector3>();
					Vector3 to = transform.InverseTransformPoint(parent.warp_to - parent.warp_from);
					for (int i = 0; i < from.Count; i++)
					{
						dests.Add(from[i] + to);
					}

					float t = 0;
					while (t< 1)
					{
						yield return 1;
						t += Time.deltaTime * 4;
						transform.position = Vector3.Lerp(parent.warp_from, parent.warp_to, Random.Range(0, 1f));
					}
					parent.warp_from = Vector3.zero;
					parent.warp_to = Vector3.zero;
				}
			}
			else
			{
				transform.localPosition = basepos;
			}
		}
	}
	void Update()
	{
		
		// signalStrength is the squared in-plane length of forward: 0 when facing along z and 1
		// when edge-on. Line alpha is its square, so an in-plane length of 0.7 gives about 0.24.
		Vector3 forw = transform.forward.normalized;
		forw.z = 0;
		signalStrength = forw.magnitude;
		signalStrength *= signalStrength;
		direction2D = forw;
		lr.startColor = new Color(1, 1, 1, signalStrength * signalStrength);
		lr.endColor = new Color(1, 1, 1, signalStrength * signalStrength);
		FlickerUpdate();
	}
	void FlickerUpdate()
	{
		if (fighter.Helpless())
		{
			// sin+1 ranges over 0..2, so the model shows for the part of each cycle above 0.5.
			float f = Mathf.Sin(Time.realtimeSinceStartup * 150) + 1;
			Debug.Log(f);
			mr.enabled = f > 0.5f;
		}
		else
		{
			mr.enabled = true;
		}
	}
}
