/*
 * Each frame, counts the connected selection boxes and how many of them have picked a character.
 * When at least two are connected and all have picked, it grows the press-start prompt. A Start
 * press from any picked player then hands the chosen names to FFF.charNames and deactivates this
 * object.
 */
using UnityEngine;


public class CharSelect : MonoBehaviour {
	public GameObject pressStart;
	public static CharSelect inst;
	string[] inputs = {"A", "B", "X", "Y", "Start"};


	void Start() {
		inst = this;
		// A y scale of 0 hides the prompt, and Update lerps it open or shut.
		pressStart.transform.localScale = new Vector3 (1, 0, 1);
	}

	void Update() {
		int amt = 0;
		int selected = 0;
		bool start = false;
		// Indexed by playerNum, so player numbers must stay below 5.
		string[] chars = new string[5];
		foreach (PlayerSelectBox p in PlayerSelectBox.allPlayers) {
			if (p.Connected()) {
				amt ++;
				if (p.selected) {
					selected ++;
					chars [p.playerNum] = p.charString;
					if (Controls.ButtonDown ("Start", p.playerNum)) {
						start = true;
					}
				}
			}
		}
		if (amt >= 2 && amt == selected) {
			pressStart.transform.localScale = Vector3.Lerp (pressStart.transform.localScale, new Vector3 (1f, 1f, 1f), Time.deltaTime * 20f);
			if (start) {
				FFF.charNames = chars;
				Tools.PlaySound ("charge0", .4f);
				gameObject.SetActive (false);
			}
		} else {
			pressStart.transform.localScale = Vector3.Lerp (pressStart.transform.localScale, new Vector3(1,0,1), Time.deltaTime * 20f);
		}
	}
}
