/*
 * Drives the main menu, with three panels: 0 main, 1 settings, 2 exit confirmation. The sound
 * toggle and the steering choice are stored in PlayerPrefs (SoundSystem, Steer), and the level
 * scene reads them when it starts. Every button first plays the click clip, which is why muting
 * sets ad.mute.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {
	public GameObject[] panels;
	public GameObject[] steeringControls;

	public AudioSource ad;
	public AudioClip ac;
	public Sprite sound_on;
	public Sprite sound_off;
	public GameObject soundButton;

	void Awake(){
	}

	void Start () {
		activatingPanels (0);

		// A SoundSystem of 1 means sound off, and the button sprite is set to match the stored
		// state.
		if (PlayerPrefs.GetInt ("SoundSystem") == 1) {
			soundButton.GetComponent<Image>().sprite = sound_off;
			ad.mute = true;
		}
		else{
			soundButton.GetComponent<Image>().sprite = sound_on;
		}
	}

	/// <summary>
	/// Shows exactly panel val and hides the others.
	/// </summary>
	void activatingPanels(int val){
		for (int i = 0; i < panels.Length; i++) {
			if(i == val){
				panels[val].SetActive(true);
			}else{
				panels[i].SetActive(false);
			}
		}
	}

	public void BtnEvents(string name){
		ad.PlayOneShot (ac);
		if (name == "Play") {
			// Loads build scene 1.
			Application.LoadLevel (1);
		} 
	else if (name == "RateUs") {
		Application.OpenURL (ConsoliAds.Instance.RateUsURL());
		} 
	else if (name == "MoreApp") {
			Application.OpenURL (ConsoliAds.Instance.MoreFunURL());
		} 
		else if (name == "Game1") {
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game1");
		} 
		else if (name == "Game2") {
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game2");
		} 
		else if (name == "Game3") {
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game3");
		} 
		else if (name == "Settings") {
			activatingPanels (1);
		}
		else if (name == "Exit") {
			activatingPanels (2);
		}
		else if (name == "Yes") {
			Application.Quit();
		}
		else if (name == "No") {
			activatingPanels (0);
		}
		else if (name == "Cross") {
			activatingPanels (0);
		}
		/* Controller Selection */
		else if (name == "Tilt") {
			SteerControlsSet(0);
		}else if (name == "Steering") {
			SteerControlsSet(1);
		}
		else if (name == "Buttons") {
			SteerControlsSet(2);
		}
		/* End of Controller Selection */

		else if (name == "Sounds") {
			// Flips SoundSystem between 0 and 1 and keeps the sprite and the mute flag in step;
			// any other stored value leaves it unchanged.
			if(PlayerPrefs.GetInt("SoundSystem") == 0){
				PlayerPrefs.SetInt("SoundSystem",1);
				soundButton.GetComponent<Image>().sprite = sound_off;
				ad.mute = true;
			}else if(PlayerPrefs.GetInt("SoundSystem") == 1){
				PlayerPrefs.SetInt("SoundSystem",0);
				soundButton.GetComponent<Image>().sprite = sound_on;
				ad.mute = false;
			}
		}
	}


	// For Available all steering options set...
	public void SteerControlsSet(int val){
		// Only stores the choice and returns to the main panel; GameManager shows the matching
		// control when a level starts.
		PlayerPrefs.SetInt ("Steer",val);
		activatingPanels (0);
	}
}
