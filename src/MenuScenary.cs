/*
 * Shows only the scene at the given map index, hiding every other one.
 */
using UnityEngine;

public class MenuScenary : MonoBehaviour {

	public GameObject[] scenes;

	void Start() {
		Init (PlayerPrefs.GetInt ("Map", 0));
	}

	public void Init(int map) {
		for (int i = 0; i < scenes.Length; i++) {
			scenes [i].active = false;
		}
		scenes [map].active = true;
	}
}
