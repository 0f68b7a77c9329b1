/*
 * Starts loading "scene1" in the background and meanwhile shows each loading sprite for 0.1 s.
 * After the last sprite it starts the cycle again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Loading : MonoBehaviour {

	public Sprite[] loading;
	public Image loadingimg;
	void Start () {
		Application.LoadLevelAsync ("scene1");
		StartCoroutine ("wait");
	}

	IEnumerator wait() {
		int i = 0;
		while (i < loading.Length) {
			loadingimg.sprite = loading [i];
			yield return new WaitForSeconds (0.1f);
			i++;
		}
		StartCoroutine ("wait");
	}
}
