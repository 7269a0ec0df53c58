/*
 * Draws the parent Buffer's queued moves as floating rune sprites, two per row, at positions from
 * guides_row and height_per_row. Renderers are created on demand, and extras are hidden. Runes
 * sway on sine offsets and trail opposite the parent's velocity and acceleration, more strongly on
 * higher rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class Buffer_Buffer : MonoBehaviour {

	public List<SpriteRenderer> runes = new List<SpriteRenderer>();

	public Buffer parent;

	public Sprite[] rune_sprites;

	private Vector2 bend = Vector2.zero;
	private Vector2 acc = Vector2.zero;

	private Vector2 prev_velocity = Vector2.zero;

	public Vector3[] guides_row;
	public float height_per_row;

	private void Update() {
		// This is the change in velocity since last frame. Dividing by deltaTime and negating
		// gives the opposite of acceleration. A zero deltaTime, as when paused, is treated as no
		// change.
		Vector2 velocity = parent.GetComponent<Rigidbody2D> ().velocity - prev_velocity;
		prev_velocity = parent.GetComponent<Rigidbody2D> ().velocity;
		float timedelt = Time.deltaTime;
		if (timedelt <= 0) {
			velocity = Vector2.zero;
		} else {
			velocity /= Time.deltaTime;
			velocity *= -1f;
		}
		acc = Vector2.Lerp (acc, velocity, Time.deltaTime * 5f);
		bend = Vector2.Lerp (bend, -parent.GetComponent<Rigidbody2D> ().velocity, Time.deltaTime * 1f);
		if (parent != null) {
			int max = runes.Count;
			if (parent.buffer.Count > max) {
				max = parent.buffer.Count;
			}
			for (int i = 0; i < max; i ++) {
				if (i >= runes.Count) {
					runes.Add (null);
				}
				if (runes [i] == null) {
					runes [i] = new GameObject ("Rune").AddComponent<SpriteRenderer> ();
					runes [i].transform.parent = transform;
					runes [i].transform.localPosition = Vector2.zero;
				}
				if (i >= parent.buffer.Count) {
					runes [i].gameObject.SetActive (false);
					continue;
				}
				runes [i].sprite = rune_sprites [parent.buffer [i]];
				// i % 2 picks the column and i / 2 the row, so rune 5 uses guides_row[1] raised
				// two rows.
				Vector3 target = guides_row [i % 2];
				target.y += height_per_row * (i / 2);
				target += new Vector3 (Mathf.Sin(Time.timeSinceLevelLoad * 2 + i) * .05f, Mathf.Sin((Time.timeSinceLevelLoad*2 + i) * .3125f) * .08f, 0);
				int layer = i / 2;
				// Lag grows with the square of the row: row 0 gets 0, row 1 gets .01, and row 3
				// gets .09.
				float par = layer * .1f;
				par = par * par;
				target += (Vector3)((bend * .25f + acc) * par * .01f);
				// New or just-reactivated runes jump near their target with up to .5 of random
				// scatter. Others glide toward it at 5 units/s.
				if (runes[i].transform.localPosition.Equals(Vector2.zero) || !runes[i].gameObject.activeSelf) {
					runes [i].transform.localPosition = target + (Vector3)Random.insideUnitCircle * .5f;
				} else {
					runes [i].transform.localPosition = Vector2.MoveTowards (runes [i].transform.localPosition, target, Time.deltaTime * 5f);
				}
				runes [i].gameObject.SetActive (true);
			}
		}
	}
}
