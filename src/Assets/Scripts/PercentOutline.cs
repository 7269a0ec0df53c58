/*
 * Copies the parent Text's string into this Text, coloured with the player's colour or black, so
 * it draws as a layer behind the percent.
 */
using UnityEngine;
using UnityEngine.UI;
public class PercentOutline : MonoBehaviour
{
	Text parent;
	Text tex;
	PercentBar pbParent;
	public bool setColor = true;
	void Start()
	{
		pbParent = GetComponentInParent<PercentBar>();
		Color c = CharacterColors.inst.colors[pbParent.player - 1];
		if (setColor)
		{
			GetComponent<Text>().color = c;
		}
		else
		{
			GetComponent<Text>().color = Color.black;
		}
		parent = transform.parent.GetComponent<Text>();
		GetComponent<Text>().text = parent.text;
		tex = GetComponent<Text>();
	}
	/// <summary>
	/// Runs in LateUpdate so the copy picks up text set in that frame's Update.
	/// </summary>
	void LateUpdate()
	{
		tex.text = parent.text;
	}
}
