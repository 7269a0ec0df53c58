/*
 * While the character select is active, eases this panel back to its starting position and hides
 * the finger's parent. Otherwise it eases the panel to the origin, shows the finger, and
 * highlights the first stage box whose collider contains the finger. If any controller presses A,
 * it sets FFF.FIGHT and loads that box's scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StageSelect : MonoBehaviour {

	public GameObject finger;
	public Text highlightText;

	Vector3 home;

	void Start() {
		home = transform.position;
	}

	void Update() {
		if (CharSelect.inst.gameObject.activeSelf) {
			finger.transform.parent.gameObject.SetActive(false);
			// Lerp at 12 × deltaTime covers about a fifth of the remaining gap per frame at 60
			// fps, giving an easing slide.
			transform.position = Vector3.Lerp(transform.position, home, Time.deltaTime * 12);
			return;
		}
		else {
			finger.transform.parent.gameObject.SetActive(true);
			transform.position = Vector3.Lerp(transform.position, Vector3.zero, Time.deltaTime * 12);
		}

		// Cleared every frame, so the name disappears when no box is under the finger.
		highlightText.text = string.Empty;

		foreach(StageSelectBox s in StageSelectBox.allStages) {
			if (s.GetComponent<BoxCollider2D>().OverlapPoint(finger.transform.position)) {
				s.highlighting = true;
				highlightText.text = s.displayName;
				if (Controls.ButtonDownAny("A")) {
					FFF.FIGHT = true;
					LoadingScreen.LoadScene(s.stageName);
					Tools.PlaySound("go1",0.4f);
					Tools.PlaySound("charge0", 0.4f);
				}
				break;
			}
		}
	}
}
