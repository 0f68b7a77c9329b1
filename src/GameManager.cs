/*
 * Runs one level of play. Start reads the saved sound setting (SoundSystem 1 means muted) and
 * silences the tagged audio sources if it is set. It also aims the vehicle camera at the gangster
 * car, turning the camera on a second later, and reads the level index from LevelManager.level.
 * Update turns the chosen steering scheme into vc.steerInput each frame. Other scripts end the
 * level through LevelComplete, Busted or TimeUp, and UI buttons route through btnEvents by name.
 * Progress and settings are kept in PlayerPrefs under the keys PlayerScore, Level, Steer,
 * SoundSystem and RateUs.
 */
using UnityEngine;
using UnityEngine.UI;
using EVP;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Scratch copy of the stored PlayerScore, re-read from PlayerPrefs each time it is used.
	/// </summary>
	int saved_cash;

	Text cash_text;

	public GameObject message;

	Text newmessage;

	/// <summary>
	/// Indexes level_cash and picks the final-level case (9) in LevelComplete.
	/// </summary>
	int level;

	/// <summary>
	/// Cash reward per level index, so level 0 to 9 each need an entry; a larger level index would
	/// throw.
	/// </summary>
	public int [] level_cash = new int [10];

	public Text total_cash;

	/// <summary>
	/// Only one of these is shown at a time: 0 during play, 1 paused, 2 level complete, 3 busted, 4
	/// time up, 5 final level complete.
	/// </summary>
	public GameObject[] panels;

	public VehicleController vc;

	/// <summary>
	/// The index matches the Steer setting: 0 tilt, 1 wheel (read through its SteeringWheel in
	/// Update), 2 buttons.
	/// </summary>
	public GameObject[] steeringControls;

	public GameObject RateUsDialogue;

	public AudioSource ad;

	public AudioClip btnclick;

	public AudioClip levelComplete;

	public AudioClip levelFailed;

	public AudioClip Warning;

	public AudioClip TimeUp1;

	/// <summary>
	/// The gangster car found at Start; Busted and TimeUp deactivate it through this reference.
	/// </summary>
	public GameObject dummy;

	void Awake(){
	}

	/// <summary>
	/// Invoked one second after Start, once the camera target has been set.
	/// </summary>
	void camActive(){
		Camera.main.GetComponent<VehicleCameraController>().enabled = true;
	}

	void Start () {

		dummy = GameObject.FindWithTag("gangster");

		// Each tagged object looked up here must exist in the scene, or the GetComponent call on
		// null throws.
		if(PlayerPrefs.GetInt("SoundSystem") == 1){
			ad.mute = true;
			GameObject.FindWithTag("police_audio").GetComponent<AudioSource>().mute = true;
			GameObject.FindWithTag("gangster").GetComponent<EVP.VehicleAudio>().enabled = false;
			GameObject.FindWithTag("objective_audio").GetComponent<AudioSource>().enabled = false;
			GameObject.FindWithTag("gangster_audio").SetActive(false);
			Camera.main.GetComponent<AudioSource>().enabled = false;
		}
		// Pause and TimeUp set time to 0, and "Next" reloads the scene without restoring it, so it
		// is reset here.
		Time.timeScale = 1;
		// The camera controller stays off while it is retargeted; camActive turns it back on after
		// 1 s.
		Camera.main.GetComponent<VehicleCameraController>().enabled = false;
		// Find the camera controller and set its target to the gangster's car

		Camera.main.GetComponent<VehicleCameraController> ().target =
			GameObject.FindWithTag("gangster").GetComponent<Transform> ();
		Invoke ("camActive", 1f);

		// get the level...
		level = LevelManager.level;

		// get text refrence because it may have been updated through the level
		cash_text = GameObject.Find("GameCash").GetComponent<Text>();
		newmessage = message.GetComponent<Text>();
		// Needs cash_text, found just above, to be set first.
		ShowGameCash ();

		// Deactivate message panel...
		message.SetActive (false);

		// Activate Panel 0 which is controls panel...
		activatingPanels (0);

		// Re-applies the saved scheme, which writes Steer back and shows the matching control.
		SteerControlsSet (PlayerPrefs.GetInt("Steer"));
	}

	/// <summary>
	/// Steer 1 reads the on-screen wheel and 0 uses the device's sideways tilt. For 2 (buttons),
	/// nothing is set here, so btnSteerInput's value stands.
	/// </summary>
	void Update(){
		if(PlayerPrefs.GetInt("Steer") == 1){
			vc.steerInput = steeringControls[1].GetComponent<SteeringWheel>().GetClampedValue();
		}else if(PlayerPrefs.GetInt("Steer") == 0){
			vc.steerInput = Input.acceleration.x;
		}
	}


	/// <summary>
	/// Adds this level's reward to the stored total, for example 500 saved plus level_cash[3] = 200
	/// gives 700. Each call adds again, so call it once per win.
	/// </summary>
	public void SaveGameCash(){
		saved_cash = PlayerPrefs.GetInt ("PlayerScore"); // get previously saved cash

		PlayerPrefs.SetInt ("PlayerScore", saved_cash + level_cash[level]);
	}

	/// <summary>
	/// Shows only the stored total, so cash saved later appears after the next call.
	/// </summary>
	public void ShowGameCash(){
		saved_cash = PlayerPrefs.GetInt ("PlayerScore"); // get previously saved cash
		cash_text.text = "" + saved_cash;
	}


	public void LevelComplete(){

		if (PlayerPrefs.GetInt ("ShowAdd") == 0) {
			PlayerPrefs.SetInt ("ShowAdd", 1);
		}

		if(PlayerPrefs.GetInt("SoundSystem") == 0){
			GameObject.FindWithTag("gangster").SetActive(false);
			GameObject.FindWithTag("police_audio").GetComponent<AudioSource>().enabled = false;
			Camera.main.GetComponent<AudioSource>().enabled = false;
		}

		ad.clip = levelComplete;
		ad.loop = false;
		GameObject.FindWithTag("MainCamera").GetComponent<AudioSource>().enabled = true;
		ad.Play ();
		// Unlocks the next level only when this is the highest unlocked one and not the last. For
		// example, Level 3 while playing 3 becomes 4, but replaying level 1 leaves it at 3.
		if (PlayerPrefs.GetInt ("Level") == level && level < 9) {
			PlayerPrefs.SetInt ("Level", PlayerPrefs.GetInt("Level")+1);
		}
		// Shows this level's reward, not the running total.
		total_cash.text = "$"+level_cash [level];
		if (level == 9) {
			activatingPanels (5);
		} else
			activatingPanels (2);
		

		// The rating dialogue is offered only after levels 2 and 6, and only until RateUs has been
		// set to 1.
		if (level == 2 || level == 6) {
			if (PlayerPrefs.GetInt ("RateUs") == 0) {
				//Show Rate US Dialogue
				RateUsDialogue.SetActive (true);
			}
		} else {
			RateUsDialogue.SetActive(false);
		}



	}


	/// <summary>
	/// The police scripts call this from OnTriggerStay while the meter is at or below zero, so it
	/// can run on consecutive physics steps. Unlike TimeUp, it leaves Time.timeScale unchanged.
	/// </summary>
	public void Busted(){

		if (PlayerPrefs.GetInt ("ShowAdd") == 0) {
			PlayerPrefs.SetInt ("ShowAdd", 1);
		}

		if(PlayerPrefs.GetInt("SoundSystem") == 0){
			dummy.SetActive(false);
			GameObject.FindWithTag("police_audio").GetComponent<AudioSource>().enabled = false;
			GameObject.FindWithTag("MainCamera").GetComponent<AudioSource>().enabled = false;
		}

		ad.clip = levelFailed;
		ad.loop = false;
		GameObject.FindWithTag("MainCamera").GetComponent<AudioSource>().enabled = true;
		ad.Play();
		message.SetActive (true);
		// The message object is hidden at Start and shown only here.
		newmessage.text = "Busted";
		activatingPanels (3);


		if (level == 2 || level == 6) {
			if (PlayerPrefs.GetInt ("RateUs") == 0) {
				//Show Rate US Dialogue
				RateUsDialogue.SetActive (true);
			}
		} else {
			RateUsDialogue.SetActive(false);
		}


	}


	public void TimeUp(){

		if (PlayerPrefs.GetInt ("ShowAdd") == 0) {
			PlayerPrefs.SetInt ("ShowAdd", 1);
		}

		if(PlayerPrefs.GetInt("SoundSystem") == 0){
			GameObject.FindWithTag("police_audio").GetComponent<AudioSource>().enabled = false;
			dummy.SetActive(false);
		}

		ad.clip = levelFailed;
		ad.loop = false;
		Camera.main.GetComponent<AudioSource>().enabled = true;
		ad.Play();
		// Freezes play; Restart, Home and the next scene's Start restore it to 1.
		Time.timeScale = 0;
		activatingPanels (4);




		if (level == 2 || level == 6) {
			if (PlayerPrefs.GetInt ("RateUs") == 0) {
				//Show Rate US Dialogue
				RateUsDialogue.SetActive (true);
			}
		} else {
			RateUsDialogue.SetActive(false);
		}
	}


	/// <summary>
	/// The name comes from the pressed UI button, and a name with no branch only plays the click.
	/// Pause mutes the car, police and camera audio, and it enables the objective audio only when
	/// sound is on. Resume and PauseExit reverse this.
	/// </summary>
	public void btnEvents(string name){
		ad.PlayOneShot (btnclick);
		if (name == "Pause") {
			Time.timeScale = 0;
			activatingPanels (1);
			GameObject.FindWithTag("gangster").GetComponent<VehicleAudio>().enabled = false;
			GameObject.FindWithTag("police_audio").GetComponent<AudioSource>().enabled = false;
			GameObject.FindWithTag("MainCamera").GetComponent<AudioSource>().enabled = false;

			if(PlayerPrefs.GetInt("SoundSystem") == 0)
				GameObject.FindWithTag("objective_audio").GetComponent<AudioSource>().enabled = true;
		} 
		else if (name == "Resume") {
			Time.timeScale = 1;
			activatingPanels (0);
			if(PlayerPrefs.GetInt("SoundSystem") == 0){
				GameObject.FindWithTag("gangster").GetComponent<VehicleAudio>().enabled = true;
				GameObject.FindWithTag("police_audio").GetComponent<AudioSource>().enabled = true;
				GameObject.FindWithTag("MainCamera").GetComponent<AudioSource>().enabled = true;
			}
			GameObject.FindWithTag("objective_audio").GetComponent<AudioSource>().enabled = false;
		} 
		else if (name == "Next") {
			// Bumps the static level index and reloads this scene, so LevelManager.Start then
			// activates the next level.
			LevelSelection.current_level++;
			Application.LoadLevel (Application.loadedLevel);
		} 
		else if (name == "Restart") {
			Time.timeScale = 1;

			Application.LoadLevel (Application.loadedLevel);
		} 
		else if (name == "Home") {
			Time.timeScale = 1;

			Application.LoadLevel (0);
		} 
		else if (name == "RateUs") {
			Application.OpenURL (ConsoliAds.Instance.RateUsURL());
			// Setting RateUs to 1 keeps the rating dialogue hidden in later levels.
			PlayerPrefs.SetInt ("RateUs",1); // now never show...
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
		else if (name == "Dismiss") {
			RateUsDialogue.SetActive (false); // Hide Dialogue...
		}
		else if (name == "LikeIt") {
			PlayerPrefs.SetInt ("RateUs",1);
			RateUsDialogue.SetActive (false); // Hide Dialogue...
			Application.OpenURL (ConsoliAds.Instance.RateUsURL());
		}
		else if (name == "PauseExit") {
			Time.timeScale = 1;
			activatingPanels (0);
			if(PlayerPrefs.GetInt("SoundSystem") == 0){
				GameObject.FindWithTag("gangster").GetComponent<VehicleAudio>().enabled = true;
				GameObject.FindWithTag("police_audio").GetComponent<AudioSource>().enabled = true;
				GameObject.FindWithTag("MainCamera").GetComponent<AudioSource>().enabled = true;
			}
			GameObject.FindWithTag("objective_audio").GetComponent<AudioSource>().enabled = false;
		}
		else if (name == "Tilt") {
			// The buttons map to the same indices as steeringControls: Tilt 0, Steering 1, Buttons
			// 2.
			SteerControlsSet(0);
		}
		else if (name == "Steering") {
			SteerControlsSet(1);
		}
		else if (name == "Buttons") {
			SteerControlsSet(2);
		}

	}


	/// <summary>
	/// Activates panel val and deactivates the rest; a val outside the array hides them all.
	/// </summary>
	public void activatingPanels(int val){
		for (int i = 0; i < panels.Length; i++) {
			if(i == val){
				panels[val].SetActive(true);
			}else{
				panels[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Persists the choice first, because Update reads Steer every frame to decide where steering
	/// comes from.
	/// </summary>
	public void SteerControlsSet(int val){
		PlayerPrefs.SetInt ("Steer",val);	
		//Activate the object depending upon the selected settings
		for (int i = 0; i < steeringControls.Length; i++) {
			if(i == val){
				steeringControls[i].SetActive(true);
			}else{
				steeringControls[i].SetActive(false);
			}
		}
		
	}

	/// <summary>
	/// Passed straight through as the throttle input for on-screen pedal buttons.
	/// </summary>
	public void inputControls(int val){
		vc.throttleInput = val;
	}

	/// <summary>
	/// Replaces the vehicle that Update and the input methods drive.
	/// </summary>
	public void SetSelectedVehicle(VehicleController vcon){
		vc = vcon;
	}

	public void btnSteerInput(int val){
		vc.steerInput = val;
	}

	/// <summary>
	/// One value drives both the handbrake and the normal brake.
	/// </summary>
	public void HandBrake(int val){
		vc.handbrakeInput = val;
		vc.brakeInput = val;
	}
}
