/*
 * Plays frame-by-frame sprite animations on the SpriteRenderer fetched in Awake. Each named Set
 * holds frames, a time per frame and a loop flag. SetAnimation picks a set by name and shows its
 * first frame, Update advances frames from accumulated time, and UnsetAnimation stops advancing
 * while leaving the last sprite shown.
 */
using UnityEngine;

public class AnimSet : MonoBehaviour {

	[System.Serializable]
	public class Set {
		public Sprite[] frames;
		public string name = "";
		public float timePerFrame = .1f;
		public bool loop = true;

		public Set() {
			this.loop = true;
			this.timePerFrame = .1f;
			
		}
	}
	private Set current;

	public Set[] sets;
	public bool done;
	private SpriteRenderer sr;
	public string startAnim = "";
	private float t;
	private int currentFrame;

	public string CurrentAnimName() { return current.name; }

	private void Awake() {
		sr = GetComponent<SpriteRenderer>();
	}

	// Use this for initialization
	private void Start () {
		if (startAnim.Length > 0) {
			SetAnimation (startAnim);
		}
	}

	// Update is called once per frame
	private void Update () {
		if (current == null) {
			t = 0;
			currentFrame = 0;
			return;
		}
		t += Time.deltaTime;
		// A loop rather than an if, so a long frame catches up. With timePerFrame .1 and t at .25,
		// it advances two frames and leaves t at .05.
		while (t > current.timePerFrame) {
			t -= current.timePerFrame;
			currentFrame ++;
			// A looping set wraps to frame 0. A non-looping set holds its last frame and raises
			// done.
			if (currentFrame >= current.frames.Length) {
				if ( current.loop) {
					currentFrame = 0;
				} else {
					currentFrame = current.frames.Length - 1;
					done = true;
				}
			}
			SetSprite (current.frames [currentFrame]);
		}
	}

	public void SetAnimation(string animName) {
		// Asking again for the playing animation returns early, so callers can set it every frame
		// without restarting it.
		if (current != null && animName.Equals (current.name)) {
			return;
		}
		// An unknown name matches no set and leaves the current animation running.
		for (int i = 0; i < sets.Length; i ++) {
			if (sets [i].name.Equals (animName)) {
				current = sets [i];
				currentFrame = 0;
				done = false;
				t = 0;
				SetSprite (current.frames [0]);
				break;
			}
		}
	}

	private void SetSprite(Sprite s) {
		sr.sprite = s;
	}

	public void UnsetAnimation() {
		current = null;
		t = 0;
		currentFrame = 0;
	}
}
