/*
 * Shortcuts over Unity calls: loading and instantiating from Resources, one-shot sounds on
 * temporary objects, vector math, and alpha changes that keep a colour's RGB.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Tools {

	public static GameObject Create(string path) {
		return Object.Instantiate(Resources.Load<GameObject>(path));
	}

	public static AudioClip GetClip(string name) {
		return Resources.Load<AudioClip>(name);
	}

	public static AudioSource PlaySound(string name, float volume = 1) {
		return PlaySound(GetClip(name), volume);
	}

	public static AudioSource PlaySound(AudioClip clip, float volume) {
		GameObject g = new GameObject("Sound " + clip.name);
		AudioSource a = g.AddComponent<AudioSource>();
		a.clip = clip;
		a.volume = volume;
		a.Play();
		// The sound object is destroyed once the clip's length has passed.
		Object.Destroy(g, clip.length);
		return a;
	}

	public static float FloatMoveToward(float from, float to, float step) {
		return Mathf.MoveTowards(from, to, step);
	}

	public static Vector2 Project(Vector2 vector, Vector2 onto) {
		// Projects vector onto the line of onto: (2, 3) onto (1, 0) gives (2, 0). A zero onto
		// gives NaN components.
		return onto * Vector2.Dot(vector, onto) / onto.sqrMagnitude;
	}

	public static float AngleFromTo(Vector2 a, Vector2 b) {
		return Vector2.SignedAngle(a, b);
	}

	public static void SetAlpha(Graphic g, float alpha) {
		Color c = g.color;
		c.a = alpha;
		g.color = c;
	}

	public static void SetAlpha(this TextMesh tm, float alpha) {
		Color c = tm.color;
		c.a = alpha;
		tm.color = c;
	}

	public static void MoveAlphaToward(Graphic g, float alpha, float step) {
		SetAlpha(g, Mathf.MoveTowards(g.color.a, alpha, step));
	}
}
