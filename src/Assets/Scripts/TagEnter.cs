/*
 * Edits a player's name tag of at most six characters with an on-screen keyboard. Once the
 * player's Hand is found in Hand.allHands the tag is shown. While that hand is over this object's
 * collider, the keyboard scales up and its letter buttons are enabled. A click by that hand
 * appends the button's character or deletes the last one, and the tag is written back to FFF.tags.
 * Otherwise the keyboard shrinks away and its buttons are disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TagEnter : MonoBehaviour {
	public int playerNum;
	public GameObject holder;
	public Text tag;
	public List<MenuButton> letters;
	public MenuButton backSpace;

	Hand h;

	Collider2D col;
	MenuButton mb;

	string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ!? .=-1234567890";

	string t = string.Empty;
	int max_chars = 6;

	void Start() {
		mb = GetComponent<MenuButton>();
		col = GetComponent<Collider2D>();
		t = FFF.tags[playerNum];

		for (int i = 0; i < letters.Count; i++) {
			// Button i types chars[i], so letters may hold at most as many buttons as chars has
			// characters.
			letters[i].GetComponentInChildren<Text>().text = string.Empty + chars[i];
		}
	}

	void Update() {
		bool a = false;
		if (JoystickManager.PlayerActive(playerNum)) {
			// The search runs only while h is unset; the last active hand with this player number
			// wins, and nothing is shown on the searching frame.
			if (h == null) {
				foreach (Hand hh in Hand.allHands) {
					if (!hh.isActiveAndEnabled) continue;
					if (hh.playerNum == playerNum) h = hh;
				}
			}
			else {
				tag.text = t;
				if (col.OverlapPoint(h.transform.position)) a = true;
			}
		}
		else {
			tag.text = string.Empty;
		}

		if (a) {
			h.no_rotate = true;
			// The Lerp factor 100 × deltaTime is 1.67 at 60 fps and clamps to 1, so the keyboard
			// effectively snaps open.
			holder.transform.localScale = Vector3.Lerp(holder.transform.localScale, new Vector3(1, 1, 1), Time.deltaTime * 100);

			int jj = 0;
			foreach (MenuButton m in letters) {
				m.enabled = true;
				if (m.click && m.clicking.Contains(h)) {
					// Once the tag is full, further letter clicks are ignored.
					if (t.Length < max_chars) t += chars[jj];
				}

				jj++;
			}
			if (backSpace.click && backSpace.clicking.Contains(h)) {
				if (t.Length > 0) {
					t = t.Substring(0, t.Length - 1);
				}
			}

			FFF.tags[playerNum] = t;
		}
		else {
			holder.transform.localScale = Vector3.Lerp(holder.transform.localScale, Vector3.zero, Time.deltaTime * 100);
			foreach (MenuButton m in letters) {
				m.enabled = false;
			}
		}
	}
}
