/*
 * Keeps every stage box in a static list. Each Update shows the Highlight child if highlighting
 * was set since the last Update, then clears the flag. While selectTimer is positive the highlight
 * is also forced on in alternate twelfths of a second, making it blink.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageSelectBox : MonoBehaviour {
	public static List<StageSelectBox> allStages;

	public string stageName = "Main";
	public string displayName = "South Atlantic";
	public GameObject highlight;

	BoxCollider2D col;

	public bool highlighting;

	public float selectTimer;

	public BoxCollider2D Col() {
		return col;
	}
	void Awake() {
		highlight = transform.Find("Highlight").gameObject;
		// Each Awake makes a new empty list and boxes add themselves in Start, so boxes loaded
		// together share the last list made.
		allStages = new List<StageSelectBox>();
		col = GetComponent<BoxCollider2D>();
	}

	void Start() {
		allStages.Add(this);
	}

	void Update() {
		highlight.SetActive(highlighting);
		highlighting = false;
		if (selectTimer > 0) {
			// selectTimer 0.5 gives 6 (even, forced on); 0.45 gives 5 (odd, left as set above).
			int t = Mathf.FloorToInt(selectTimer * 12);
			if (t % 2 == 0) {
				highlight.SetActive(true);
			}

			selectTimer -= Time.deltaTime;
		}
	}

}
