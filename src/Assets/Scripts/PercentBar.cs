/*
 * The HUD panel for one player bobs around its home position with a sine wobble that speeds up and
 * widens with camera shake. It finds the fighter for its player number and shows a rolling damage
 * percent, lives and a portrait.
 */
using UnityEngine;
using UnityEngine.UI;
public class PercentBar : MonoBehaviour
{
	public int player = 1;
	public Image image;
	public Text text;
	Shadow textShadow;
	Fighter fighter;
	public Text lifeText;
	CanvasGroup cg;
	void Awake()
	{
		textShadow = text.GetComponent<Shadow>();
		cg = GetComponent<CanvasGroup>();
		lifeText = transform.Find("Lives").GetComponent<Text>();
		// Random phases keep the bars from bobbing in step.
		xt = Random.Range(0, 100f);
		yt = Random.Range(0, 100f);
		home = transform.localPosition;
	}
	bool imageSet;
	float percent;
	float xMag = 0.6f, yMag = 0.6f;
	float xt = 0, yt = 0;
	Vector3 home;
	void Update()
	{
		xt += Time.deltaTime * 2 + Time.deltaTime * 1.5f * MainCameraPivot.shake * 55;
		yt += Time.deltaTime * 2 + Time.deltaTime * 1 * MainCameraPivot.shake * 55;
		transform.localPosition = home + new Vector3(Mathf.Sin(xt) * xMag, Mathf.Sin(yt) * yMag, 0) * (1 + MainCameraPivot.shake * 0.1f) * (Screen.width / 500f);

		// Until a fighter with this player number exists, the panel stays hidden and the search
		// repeats every frame.
		if (fighter == null)
		{
			cg.alpha = 0;
			foreach (var p in Fighter.ALL_FIGHTERS)
			{
				if (p.player == player)
				{
					fighter = p;
					break;
				}
			}
		}
		else
		{
			cg.alpha = 1;

			// The shown percent rolls toward the real damage at 200 per second.
			percent = Tools.FloatMoveToward(percent, fighter.damage, Time.deltaTime * 200);
			text.text = "" + Mathf.FloorToInt(percent) + "%";
			// Colours are indexed by player-1, so player numbers start at 1. Lives are indexed by
			// the player number directly.
			textShadow.effectColor = CharacterColors.inst.colors[player - 1];
			
			int l = FFF.lives[player];
			// Up to 8 lives show as that many X's, and more show as a count such as "9X". Zero
			// lives shows an empty string.
			if(l > 8)
			{
				lifeText.text = "" + l + "X";
			}
			else
			{
				string a = string.Empty;
				for (int i = 0; i < l; i++)
				{
					a += "X";
				}
				lifeText.text = a;
			}
			
		}
		// The portrait is assigned once, as soon as the fighter has a sprite.
		if (!imageSet && fighter != null && fighter.Sprite() != null)
		{
			imageSet = true;
			image.sprite = fighter.Sprite().sprite;
		}
	}
}
