/*
 * Every time_betweem seconds, spawns a glow copy of this TextMesh. The copy is taken from a pool
 * of inactive copies or newly instantiated, tinted with a random entry of colors and tilted within
 * ±rotate. Over time_per seconds it slides from one side of the text to the mirrored side, fading
 * in then out. It is then deactivated and returned to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextFireGlow : MonoBehaviour {
	public float time_betweem = 0.2f;
	public float radius = 3;
	public float time_per = 0.6f;
	public float rotate;
	
	public Color[] colors;
	
	List<TextMesh> available = new List<TextMesh>();
	
	void Start() {
		StartCoroutine(Rtn());
	}

	IEnumerator Rtn() {
		while (true) {
			yield return new WaitForSeconds(time_betweem);
			StartCoroutine(NewGlowRtn());
		}
	}

	IEnumerator NewGlowRtn() {
		TextMesh tm = null;
		if (available.Count > 0) {
			tm = available[0];
			available.RemoveAt(0);
		}
		else {
			tm = Instantiate(this.gameObject).GetComponent<TextMesh>();
			// The copied component is removed so the copy only displays and does not spawn glows
			// of its own.
			Destroy(tm.GetComponent<TextFireGlow>());
		}
		tm.transform.localRotation = transform.localRotation;
		tm.transform.Rotate(Vector3.forward * Random.Range(-rotate, rotate));
		tm.color = colors[Random.Range(0, colors.Length)];
		Color c = tm.color;
		tm.SetAlpha(0);
		tm.gameObject.SetActive(true);
		// The offset is a unit direction times radius plus horizontal jitter up to ±12 radius,
		// e.g. ±36 for radius 3. The glow sits 0.5 further along z than the text.
		Vector3 v = (Vector3)Random.insideUnitCircle.normalized * radius + new Vector3(Random.Range(-radius * 12, radius * 12), 0, 0);
		Vector3 pos = transform.position + new Vector3(0, 0, 0.5f);

		tm.transform.position = pos + -v;

		float total = time_per;
		float t = 0;
		while (t < total) {
			yield return 1;
			t += Time.deltaTime;
			float f = t / total;
			tm.transform.position = Vector3.Lerp(pos - v, pos + v, f);

			// Alpha follows a triangle: 0 at the ends, full at the midpoint; f 0.25 gives half the
			// tint's alpha.
			f = (f - 0.5f) * 2;
			f = Mathf.Abs(f);

			tm.SetAlpha((1 - f) * c.a);
		}
		tm.gameObject.SetActive(false);
		available.Add(tm);
	}
}
