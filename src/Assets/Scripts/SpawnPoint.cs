/*
 * At Start, if spawnImmediately is set, creates the prefab Characters/Spawn/<lowercased name> for
 * the character FFF.charNames holds for playerNum, and assigns it that player.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour {

	public int playerNum = 1;
	public bool spawnImmediately = true;

	void Start() {
		if (spawnImmediately) Spawn();
	}

	void Spawn() {
		string c = FFF.charNames[playerNum];
		// A null or empty name spawns nothing.
		if (c != null && c.Length > 0 && c != string.Empty) {
			GameObject g = Instantiate(Resources.Load<GameObject>("Characters/Spawn/" + c.ToLower()), transform.position, Quaternion.identity);
			g.GetComponent<Fighter>().player = playerNum;
		}
	}
}
