/*
 * Plays the go1 sound at volume 0.4 and pitch 0.6, then loads the Title scene through
 * LoadingScreen.
 */
using UnityEngine;

public class QuitToTitleButton : MonoBehaviour  {
	public void Quit() {
		var a = Tools.PlaySound("go1", 0.4f);
		a.pitch = 0.6f;
		LoadingScreen.LoadScene("Title");
	}
}
