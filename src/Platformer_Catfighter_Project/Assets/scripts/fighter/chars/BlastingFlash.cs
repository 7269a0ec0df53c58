/*
 * On start, waits one frame and then eases the scale quickly toward midScale until within .3. It
 * then eases toward endScale.
 */
using UnityEngine;
using System.Collections;

public class BlastingFlash : MonoBehaviour {

	public Vector3 midScale;
	public Vector3 endScale;

	private void Start() {
		StartCoroutine (BlastRtn ());
	}
	private IEnumerator BlastRtn() {
		yield return 1;
		while ((transform.localScale - midScale).magnitude > .3f) {
			yield return 1;
			transform.localScale = Vector3.Lerp (transform.localScale, midScale, Time.deltaTime * 35);
		}
		// This ends only once Lerp lands exactly on endScale. That happens when Time.deltaTime *
		// 56 reaches 1, because Lerp clamps.
		while ((transform.localScale - endScale).magnitude > .0f) {
			yield return 1;
			transform.localScale = Vector3.Lerp (transform.localScale, endScale, Time.deltaTime * 56);
		}
	}
}
