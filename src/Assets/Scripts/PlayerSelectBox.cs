/*
 * The character-select slot for one joystick player. While connected, it checks which
 * CharSelectBox its finger is over. On A it selects that character, or in help mode opens
 * MoveSetGuide for it. B or X backs out of a selection. The portrait slides in from off-screen
 * right whenever the highlighted name changes. Each box adds itself to allPlayers in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PlayerSelectBox : MonoBehaviour
{
	public int playerNum = 1;
	public static List<PlayerSelectBox> allPlayers;
	public bool selected;
	public string charString = string.Empty;
	public Text charNameText;
	public GameObject connectedObject;
	public GameObject unconnectedObject;
	public Image charImage;
	public Text pText1;
	public Text pText2;
	public GameObject finger;
	Vector2 desiredImagePos;
	string prevString = string.Empty;
	public bool Connected()
	{
		return JoystickManager.PlayerActive(playerNum);
	}
	void Awake()
	{
		allPlayers = new List<PlayerSelectBox>();
	}
	void Start()
	{
		Tools.PlaySound("Voice/ChooseChar", 0.4f);
		allPlayers.Add(this);
		connectedObject.SetActive(false);
		pText1.text = "P" + playerNum;
		pText2.text = pText1.text;
		charImage.sprite = null;
		charImage.enabled = false;
		desiredImagePos = charImage.transform.localPosition;
		charImage.transform.localPosition = new Vector3(Screen.width, 0);
	}
	Vector2 highlightedImagePos;
	void LateUpdate()
	{
		if (!Connected())
		{
			connectedObject.SetActive(false);
			unconnectedObject.SetActive(true);
			return;
		}
		connectedObject.SetActive(true);
		unconnectedObject.SetActive(false);
		Hand h = finger.transform.parent.GetComponent<Hand>();
		h.playerNum = playerNum;
		// While the Hand is still nested in this box, it is moved up to the box's parent as the
		// last sibling, so it draws over the other boxes.
		if(h.transform.parent.parent == transform)
		{
			h.transform.parent = transform.parent;
			h.transform.SetAsLastSibling();
		}
		charImage.enabled = Connected();
		if (!selected)
		{
			finger.transform.parent.gameObject.SetActive(true);
			Vector2 fPos = finger.transform.position;
			charString = string.Empty;
			CharSelectBox selBox = null;
			// charString is cleared every frame, so the name is empty when no box is under the
			// finger. The first overlapping box wins.
			foreach (var p in CharSelectBox.allChars)
			{
				BoxCollider2D f = p.Col();
				if (f.OverlapPoint(fPos))
				{
					p.highlighting = true;
					charString = p.charName;
					highlightedImagePos = p.charSprite.transform.localPosition;
					desiredImagePos = highlightedImagePos;
					selBox = p;
					break;
				}
			}
			Text t = h.transform.Find("Text").GetComponent<Text>();
			if (h.help)
			{
				t.text = "?";
			}
			else
			{
				t.text = "P" + playerNum;
			}
			if (Controls.ButtonDown("A", playerNum))
			{
				// A name is required. Help mode opens the guide with the lowercase name instead of
				// selecting.
				if(charString != string.Empty && charString.Length> 0)
				{
					if (h.help)
					{
						MoveSetGuide.inst.Do(charString.ToLower(), playerNum);
					}
					else
					{
						if (selBox != null)
						{
							selBox.selectTimer = 0.7f;
						}
						selected = true;
						desiredImagePos = highlightedImagePos;
						Tools.PlaySound("Voice/" + charString, 1);
					}
				}
			}
			if (h.help)
			{
				// Help mode turns off only when the guide is not open.
				if (Controls.ButtonDown("B", playerNum) || Controls.ButtonDown("X", playerNum))
				{
					if (!MoveSetGuide.inst.Active())
					{
						h.help = false;
					}
				}
			}
		}
		else
		{
			
			finger.transform.parent.gameObject.SetActive(false);
			// Once selected, the finger is hidden, and B or X deselects.
			if (Controls.ButtonDown("B", playerNum) || Controls.ButtonDown("X", playerNum))
			{
				finger.transform.parent.gameObject.SetActive(true);
				selected = false;
			}
		}
		// On a change, the portrait snaps off-screen and the sprite loads from Characters/ plus
		// the lowercase name, so each new highlight slides in. An empty name keeps the old sprite,
		// which slides out.
		if (charString != prevString)
		{
			prevString = charString;
			charImage.transform.localPosition = new Vector3(Screen.width, 0);
			if (charString.Length > 0 && charString != string.Empty)
			{
				charImage.sprite = Resources.Load<Sprite>("Characters/" + charString.ToLower());
			}
		}
		if (charString != string.Empty && charString.Length > 0)
		{
			charImage.transform.localPosition = Vector3.Lerp(charImage.transform.localPosition, desiredImagePos, Time.deltaTime * 36);
		}
		else
		{
			charImage.transform.localPosition = Vector3.Lerp(charImage.transform.localPosition, new Vector3(Screen.width, 0), Time.deltaTime * 36);
		}
		charNameText.text = charString;
		
		// The name stays half transparent until it is confirmed.
		if (!selected)
		{
			charNameText.color =  new Color(1, 1, 1, 0.5f);
		}
		else
		{
			charNameText.color = new Color(1, 1, 1, 1);
		}
	}
}
