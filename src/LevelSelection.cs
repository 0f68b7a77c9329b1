/*
 * Runs the level-select screen. The Level pref holds the highest unlocked index, and anything
 * above it counts as locked. Clicked marks a choice or opens the locked dialogue, and Select
 * stores index in the static current_level, which LevelManager reads after build scene 2 loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelection : MonoBehaviour {

	public GameObject LevelsContainer;
	public GameObject Levels;
	public static int current_level;
	public int levelPlayed;

	public int index;
	public GameObject LevelLockedDialogue;

	public AudioSource ad;
	public AudioClip ac;

	void Start () {
		levelPlayed = PlayerPrefs.GetInt ("Level");
		Clicked (levelPlayed);
		index = levelPlayed;
		if (PlayerPrefs.GetInt ("SoundSystem") == 1) {
			ad.mute = true;
		}
	}

	public void Back(){
		ad.PlayOneShot (ac);
		Application.LoadLevel (0);
	}

	public void Clicked(int val){
		index = val;
		// For an unlocked choice, child 1 of the chosen item is shown and child 0 is hidden on it
		// and every earlier item. For example, val 2 hides child 0 on items 0 to 2 and leaves
		// later items unchanged.
		if (val <= levelPlayed) {
			//Level Already Played... just load the level...
			for (int i = 0; i < Levels.transform.childCount; i++) {
				if (i == val) {
					Levels.transform.GetChild (i).GetChild (1).gameObject.SetActive (true);
					Levels.transform.GetChild (i).GetChild (0).gameObject.SetActive (false);
				} else {
					if (i < val) {
						Levels.transform.GetChild (i).GetChild (0).gameObject.SetActive (false);
					}
					Levels.transform.GetChild (i).GetChild (1).gameObject.SetActive (false);
				}
			}
		} else {
			// Level Locked ... 
			for (int i = 0; i < Levels.transform.childCount; i++) {
				Levels.transform.GetChild (i).GetChild (1).gameObject.SetActive (false);
			}
			if(!LevelLockedDialogue.activeSelf){
				LevelLockedDialogue.SetActive(true);
			}
		}
	}

	public void Select(){
		ad.PlayOneShot (ac);
		// A locked index is ignored, so only the click sounds.
		if (index <= levelPlayed) {
			current_level = index;
			Application.LoadLevel (2);
		}
	}

	/// <summary>
	/// Closing the dialogue falls back to the highest unlocked level.
	/// </summary>
	public void Okbtn(){
		LevelLockedDialogue.SetActive (false);
		index = levelPlayed;
		Clicked (index);
	}
}
