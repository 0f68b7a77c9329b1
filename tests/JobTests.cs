// Each job of the game driven through the host's scenes, then the rules those jobs rest on.
using System;
using System.IO;
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Tests share static state: Engine's objects, PlayerPrefs, Time.timeScale and static fields such
/// as LevelSelection.current_level. That is why the assembly attribute above turns off parallel
/// test runs.
/// </summary>
public class JobTests {

	/// <summary>
	/// Unlike Host's Main loop, nothing catches an exception here, so a bad command fails the test.
	/// </summary>
	static void Run (params string[] lines) {
		foreach (string line in lines) Host.Run (line);
	}

	/// <summary>
	/// A fresh start of the game, on the main menu, with these prefs saved.
	/// </summary>
	static void Start (params (string key, int value)[] prefs) {
		// Host.Start has already built the main menu and run its first frame, so these prefs are
		// seen only by scenes loaded later. WithSoundOffEverySceneStartsMutedOrOff checks the menu
		// only after coming back to it.
		Host.Start ();
		foreach (var pref in prefs) PlayerPrefs.SetInt (pref.key, pref.value);
	}

	/// <summary>
	/// From the main menu through level and car selection into the level, with the shown car.
	/// </summary>
	static void Play (int level) {
		// Each click is followed by one frame. Play on the menu loads LevelSelection, Clicked and
		// Select pick the level and open CarSelection, and the lowercase select opens Loading. The
		// one frame of wait 0.02 then lets Loading switch to the game scene. The level must
		// already be unlocked.
		Run ("click BtnEvents Play", "click Clicked " + level, "click Select", "click select", "wait 0.02");
	}

	/// <summary>
	/// Find only sees active objects, so a hidden object and a missing object both give false.
	/// </summary>
	static bool Shown (string name) { return GameObject.Find (name) != null; }

	static string Text (string name) { return GameObject.Find (name).GetComponent<Text> ().text; }

	static float Health () { return GameObject.Find ("health").GetComponent<Slider> ().value; }

	static Vector3 Position (string name) { return GameObject.Find (name).transform.position; }

	static AudioSource Source (string name) { return GameObject.Find (name).GetComponent<AudioSource> (); }

	/// <summary>
	/// Which of the game's sound makers are on: the car's VehicleAudio and the police, camera and
	/// objective AudioSources.
	/// </summary>
	static string Sounding () {
		// The order of the flags matches the order of the names joined below.
		bool[] on = { Car ().GetComponent<VehicleAudio> ().enabled, Source ("PoliceAudio").enabled, Source ("Main Camera").enabled, Source ("ObjectiveAudio").enabled };
		return string.Join (" ", new[] { "car", "police", "camera", "objective" }.Where ((name, i) => on[i]));
	}

	/// <summary>
	/// Find needs the car to be active, so this only works for the car that SelectedVehicle kept.
	/// </summary>
	static VehicleController Car (string name = "car0") { return GameObject.Find (name).GetComponent<VehicleController> (); }

	[Fact]
	public void MainMenuOpensItsPanelsAndPlayLoadsLevelSelection () {
		Start ();
		Assert.True (Shown ("MainPanel") && !Shown ("SettingsPanel") && !Shown ("ExitPanel"));
		Run ("click BtnEvents Settings");
		Assert.True (Shown ("SettingsPanel") && !Shown ("MainPanel"));
		Run ("click BtnEvents Cross");
		Assert.True (Shown ("MainPanel") && !Shown ("SettingsPanel"));
		Run ("click BtnEvents Exit");
		Assert.True (Shown ("ExitPanel") && !Shown ("MainPanel"));
		Run ("click BtnEvents No");
		Assert.True (Shown ("MainPanel") && !Shown ("ExitPanel"));
		Run ("click BtnEvents Exit", "click BtnEvents Yes");
		Assert.True (Engine.quit);
		Run ("click BtnEvents Play");
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void SoundsFlipsTheStoredSwitchAndTheButton () {
		Start ();
		Assert.Equal ("sound_on", GameObject.Find ("SoundButton").GetComponent<Image> ().sprite.name);
		Run ("click BtnEvents Sounds");
		Assert.Equal (1, PlayerPrefs.GetInt ("SoundSystem"));
		Assert.Equal ("sound_off", GameObject.Find ("SoundButton").GetComponent<Image> ().sprite.name);
		Assert.True (Source ("MainMenu").mute);
		Run ("click BtnEvents Sounds");
		Assert.Equal (0, PlayerPrefs.GetInt ("SoundSystem"));
		Assert.Equal ("sound_on", GameObject.Find ("SoundButton").GetComponent<Image> ().sprite.name);
		Assert.False (Source ("MainMenu").mute);
	}

	[Fact]
	public void SteeringModeChosenInTheMenuDrivesTheCar () {
		Start ();
		Run ("click BtnEvents Buttons");
		Assert.Equal (2, PlayerPrefs.GetInt ("Steer"));
		Run ("click BtnEvents Tilt");
		Assert.Equal (0, PlayerPrefs.GetInt ("Steer"));
		Run ("click BtnEvents Steering");
		Assert.Equal (1, PlayerPrefs.GetInt ("Steer"));
		Play (0);
		Assert.True (Shown ("SteeringWheel") && !Shown ("TiltControls") && !Shown ("ButtonControls"));
		Run ("wheel 100", "wait 0.02");
		// 100 over the wheel's maximum of 200 gives 0.5.
		Assert.Equal (0.5f, Car ().steerInput);
		Run ("click inputControls 1", "click HandBrake 1");
		Assert.Equal (1, Car ().throttleInput);
		Assert.Equal (1, Car ().handbrakeInput);
		Assert.Equal (1, Car ().brakeInput);
	}

	static string Game (int n) { return "https://play.google.com/store/apps/details?id=com.example.game" + n; }

	[Fact]
	public void StoreLinksOpenAndRatingIsRemembered () {
		// Console output is captured to collect every OpenURL line. The real writer is restored
		// before the asserts, so a failed assert doesn't leave the output redirected.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter ();
		Console.SetOut (output);
		Start (("Level", 2));
		Run ("click BtnEvents MoreApp", "click BtnEvents Game1", "click BtnEvents Game2", "click BtnEvents Game3", "click BtnEvents RateUs");
		Play (2);
		// With Level 2 unlocked and RateUs 0, completing level 2 brings up the rating dialogue.
		Run ("click btnEvents Game1", "enter car0 end");
		bool asked = Shown ("RateUsDialogue");
		Run ("click btnEvents Dismiss");
		bool dismissed = !Shown ("RateUsDialogue") && PlayerPrefs.GetInt ("RateUs") == 0;
		// Dismiss left RateUs at 0, so completing the level again asks again.
		Run ("click btnEvents Restart", "enter car0 end");
		asked = asked && Shown ("RateUsDialogue");
		Run ("click btnEvents LikeIt");
		bool liked = !Shown ("RateUsDialogue") && PlayerPrefs.GetInt ("RateUs") == 1;
		// RateUs is reset so that the in-game RateUs button shows that it stores 1 again.
		PlayerPrefs.SetInt ("RateUs", 0);
		Run ("click btnEvents RateUs");
		Console.SetOut (console);
		Assert.True (asked && dismissed && liked);
		Assert.Equal (1, PlayerPrefs.GetInt ("RateUs"));
		string rate = ConsoliAds.Instance.RateUsURL ();
		string[] expected = { ConsoliAds.Instance.MoreFunURL (), Game (1), Game (2), Game (3), rate, Game (1), rate, rate };
		// Substring(8) cuts off the eight characters of the prefix, and Trim drops a trailing
		// carriage return. Dismiss opens no link, while LikeIt and both RateUs buttons each open
		// the rating link.
		Assert.Equal (expected, output.ToString ().Split ('\n').Where (l => l.StartsWith ("OpenURL ")).Select (l => l.Substring (8).Trim ()));
	}

	[Fact]
	public void LevelSelectionHighlightsAndSelectsUnlockedLevels () {
		Start (("Level", 3));
		Run ("click BtnEvents Play", "click Back");
		Assert.Equal (0, Application.loadedLevel);
		Run ("click BtnEvents Play");
		// With Level 3, levels 0 to 3 are open: the highlight sits on the newest one and only
		// locks from 4 up show.
		Assert.True (Shown ("Highlight3") && !Shown ("Lock0") && !Shown ("Lock3") && Shown ("Lock4"));
		Run ("click Clicked 1");
		Assert.True (Shown ("Highlight1") && !Shown ("Highlight3"));
		Run ("click Select");
		Assert.Equal (2, Application.loadedLevel);
		Assert.Equal (1, LevelSelection.current_level);
	}

	[Fact]
	public void CarShopShowsCashAndPriceAndSellsTheNextCar () {
		// Car0 costs 0 and car1 costs 500, so buying car1 leaves 1500 - 500 = 1000 and stores Car
		// 1.
		Start (("PlayerScore", 1500));
		Run ("click BtnEvents Play", "click Select");
		Assert.Equal ("1500", Text ("CashText"));
		Assert.Equal ("0", Text ("PriceText"));
		Assert.True (Shown ("car0") && !Shown ("car1"));
		Run ("click Next");
		Assert.True (Shown ("car1") && Shown ("car1Properties") && !Shown ("car0") && !Shown ("car0Properties"));
		Assert.Equal ("500", Text ("PriceText"));
		Run ("click Unlock");
		Assert.Equal (1000, PlayerPrefs.GetInt ("PlayerScore"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Car"));
		Assert.Equal ("1000", Text ("CashText"));
		Assert.True (Shown ("SelectButton") && !Shown ("UnlockButton") && !Shown ("LockedSign"));
		Run ("click Prev");
		// Car0 is owned, so it can be selected, but it is no longer the newest owned car.
		Assert.True (Shown ("SelectButton") && !Shown ("NewestOwnedSign"));
		Run ("click Back");
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void CarBoughtAndSelectedInTheShopIsTheOneDriven () {
		Start ();
		Play (0);
		// Level 0 pays 500 from a start of 0, exactly car1's price. The later clicks buy car1,
		// select it and load the level.
		Run ("enter car0 end", "click btnEvents Home", "click BtnEvents Play", "click Select", "click Next", "click Unlock", "click select", "wait 0.02");
		Assert.True (Shown ("car1") && !Shown ("car0") && !Shown ("car2"));
		Assert.Equal (Position ("start"), Position ("car1"));
		Run ("click btnEvents Buttons", "click btnSteerInput 1");
		Assert.Equal (1, Car ("car1").steerInput);
	}

	[Fact]
	public void MenusLeadThroughLoadingIntoTheChosenLevel () {
		Start ();
		Run ("click BtnEvents Play", "click Select", "click select");
		// The select click only reaches Loading, scene 3. The following frame loads the game,
		// scene 4.
		Assert.Equal (3, Application.loadedLevel);
		Assert.Equal ("loading0", GameObject.Find ("LoadingImage").GetComponent<Image> ().sprite.name);
		Run ("wait 0.02");
		Assert.Equal (4, Application.loadedLevel);
		Assert.True (Shown ("Level0") && !Shown ("Level1"));
		Assert.Equal (Position ("start"), Position ("car0"));
	}

	[Theory]
	[InlineData (3, "2")]
	[InlineData (7, "2 3")]
	public void LevelStartPlacesTheCarsAndSetsUpTheScreen (int level, string police) {
		// Level makes the level playable, Steer 2 picks button controls, and PlayerScore is what
		// GameCash shows.
		Start (("Level", level), ("PlayerScore", 1200), ("Steer", 2));
		Play (level);
		Assert.True (Shown ("Level" + level) && !Shown ("Level0") && !Shown ("Message"));
		Assert.Equal (level == 7, Shown ("police_car3"));
		Assert.Equal (Position ("start"), Position ("car0"));
		VehicleCameraController view = Camera.main.GetComponent<VehicleCameraController> ();
		Assert.Same (GameObject.Find ("car0").transform, view.target);
		Assert.False (view.enabled);
		Assert.Equal ("1200", Text ("GameCash"));
		Assert.True (Shown ("ControlsPanel") && Shown ("ButtonControls") && !Shown ("TiltControls") && !Shown ("SteeringWheel"));
		// 1.1 s is 55 frames. By then the camera is enabled and police_car1 is on its starting
		// point. The other police cars have left theirs, moving forward along z by at most 3 units
		// and sideways by at most 1.
		Run ("wait 1.1");
		Assert.True (view.enabled);
		Assert.Equal (Position ("police_starting_point"), Position ("police_car1"));
		foreach (string n in police.Split (' ')) {
			Vector3 at = Position ("police_car" + n), start = Position ("police_" + n + "_starting_point");
			Assert.InRange (at.x - start.x, -1, 1);
			Assert.InRange (at.z - start.z, 0, 3);
		}
	}

	[Fact]
	public void PoliceChaseAndTouchDrainTheBustedMeterToBusted () {
		Start ();
		Play (0);
		Run ("wait 1");
		Vector3 placed = Position ("police_car1");
		Run ("wait 1.5");
		Assert.True (Position ("police_car1").z > placed.z + 1);
		// The ranges fit level 0's busted_time of 10, a drain of about 100 / 10 = 10 a second.
		// After 9.8 s about 2 is left, and 0.4 s more empties the meter.
		Run ("enter police_car1 car0", "wait 9.8");
		Assert.InRange (Health (), 0.1f, 3);
		Assert.False (Shown ("BustedPanel"));
		Run ("wait 0.4");
		Assert.True (Shown ("BustedPanel"));
		Assert.Equal ("Busted", Text ("Message"));
		// With sound on the car is switched off; a later Busted or TimeUp still runs.
		GameManager gm = GameObject.Find ("Game Manager").GetComponent<GameManager> ();
		// Busted and TimeUp are called directly after the busted state; the TimeUp panel still
		// appears.
		gm.Busted ();
		gm.TimeUp ();
		Assert.True (Shown ("TimeUpPanel"));
	}

	[Fact]
	public void ReachingTheGoalPaysAndUnlocksTheNextLevel () {
		Start (("PlayerScore", 100));
		Play (0);
		Run ("enter car0 end");
		// 100 + level_cash[0] of 500 = 600, and Level goes from 0 to 1.
		Assert.Equal (600, PlayerPrefs.GetInt ("PlayerScore"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Level"));
		Assert.Equal ("$500", Text ("TotalCash"));
		Assert.True (Shown ("CompletePanel") && !Shown ("ControlsPanel"));
	}

	[Fact]
	public void TimeUpFreezesTheGame () {
		Start ();
		Play (0);
		// TimeUp sets timeScale to 0, so the frames of wait 3 add no game time. police_car1 never
		// reaches the starting point it holds after 1.1 s of play.
		Run ("click TimeUp", "wait 3");
		Assert.Equal (0, Time.timeScale);
		Assert.True (Shown ("TimeUpPanel") && !Shown ("ControlsPanel"));
		Assert.NotEqual (Position ("police_starting_point"), Position ("police_car1"));
	}

	[Fact]
	public void PauseFreezesAndResumeOrExitGoesBackToPlay () {
		Start ();
		Play (0);
		Run ("click btnEvents Pause");
		Assert.Equal (0, Time.timeScale);
		Assert.True (Shown ("PausePanel") && !Shown ("ControlsPanel"));
		// While paused, only the objective source stays on.
		Assert.Equal ("objective", Sounding ());
		Run ("click btnEvents Resume");
		Assert.Equal (1, Time.timeScale);
		Assert.True (Shown ("ControlsPanel") && !Shown ("PausePanel"));
		Assert.Equal ("car police camera", Sounding ());
		// PauseExit leaves the game in the same state as Resume.
		Run ("click btnEvents Pause", "click btnEvents PauseExit");
		Assert.Equal (1, Time.timeScale);
		Assert.True (Shown ("ControlsPanel") && !Shown ("PausePanel"));
		Assert.Equal ("car police camera", Sounding ());
	}

	[Fact]
	public void AfterALevelNextRestartAndHome () {
		Start ();
		Play (0);
		Run ("enter car0 end", "click btnEvents Next");
		Assert.True (Shown ("Level1") && !Shown ("Level0"));
		Assert.Equal (Position ("start"), Position ("car0"));
		// Restart from the time-up screen sets timeScale back to 1 and replays the same level.
		Run ("click TimeUp", "click btnEvents Restart");
		Assert.Equal (1, Time.timeScale);
		Assert.True (Shown ("Level1") && Shown ("ControlsPanel"));
		Run ("click TimeUp", "click btnEvents Home");
		Assert.Equal (1, Time.timeScale);
		Assert.Equal (0, Application.loadedLevel);
	}

	/// <summary>
	/// The shop's buttons: SelectButton for owned cars, NewestOwnedSign for the newest one,
	/// UnlockButton for the next car when affordable, LockedSign for every car not owned.
	/// </summary>
	[Theory]
	[InlineData (1, 0, "", "SelectButton NewestOwnedSign")]
	[InlineData (1, 1500, "Next Next", "SelectButton")]
	[InlineData (0, 500, "Next", "UnlockButton LockedSign")]
	[InlineData (0, 499, "Next", "LockedSign")]
	[InlineData (0, 5000, "Prev", "LockedSign")]
	public void ShopButtonsShowEachCarsState (int car, int cash, string clicks, string shown) {
		// Rows give the owned-car pref, the cash, and the clicks from car0. A cash of 499 is one
		// short of car1's 500. Prev wraps to car2, which is not the next car, so 5000 cash still
		// shows only LockedSign.
		Start (("Car", car), ("PlayerScore", cash));
		Run ("click BtnEvents Play", "click Select");
		foreach (string click in clicks.Split (' ', StringSplitOptions.RemoveEmptyEntries)) Run ("click " + click);
		Assert.Equal (shown, string.Join (" ", new[] { "SelectButton", "UnlockButton", "NewestOwnedSign", "LockedSign" }.Where (Shown)));
	}

	[Fact]
	public void NextAndPrevWrapRoundTheCars () {
		Start ();
		// Prev from car0 wraps to the last car, car2, which costs 1500.
		Run ("click BtnEvents Play", "click Select", "click Prev");
		Assert.True (Shown ("car2") && !Shown ("car0"));
		Assert.Equal ("1500", Text ("PriceText"));
		Run ("click Next");
		Assert.True (Shown ("car0") && !Shown ("car2"));
		Assert.Equal ("0", Text ("PriceText"));
	}

	[Fact]
	public void LockedLevelOpensTheDialogueAndCannotBeSelected () {
		Start (("Level", 2));
		// Level 5 is locked, so the dialogue shows, the highlight leaves level 2, and Select stays
		// on scene 1. Okbtn puts the highlight back, and Select then takes level 2.
		Run ("click BtnEvents Play", "click Clicked 5");
		Assert.True (Shown ("LevelLockedDialogue") && !Shown ("Highlight2"));
		Run ("click Select");
		Assert.Equal (1, Application.loadedLevel);
		Run ("click Okbtn");
		Assert.True (!Shown ("LevelLockedDialogue") && Shown ("Highlight2"));
		Run ("click Select");
		Assert.Equal (2, LevelSelection.current_level);
	}

	/// <summary>
	/// Finishing the older level 1 leaves Level at 3. The last level, 9, shows
	/// LastLevelCompletePanel and keeps Level at 9. The newest level, 6, unlocks 7.
	/// </summary>
	[Theory]
	[InlineData (3, 1, 0, 3, "CompletePanel", false)]
	[InlineData (9, 9, 0, 9, "LastLevelCompletePanel", false)]
	[InlineData (6, 6, 1, 7, "CompletePanel", false)]
	public void LevelCompleteUnlocksOnlyFromTheNewestAndAsksForRatingUntilRated (int unlocked, int level, int rated, int unlockedAfter, string panel, bool rateDialogue) {
		Start (("Level", unlocked), ("RateUs", rated));
		Play (level);
		Run ("enter car0 end");
		Assert.Equal (unlockedAfter, PlayerPrefs.GetInt ("Level"));
		Assert.True (Shown (panel));
		Assert.Equal (rateDialogue, Shown ("RateUsDialogue"));
	}

	/// <summary>
	/// The ranges fit a drain of 100 over busted_time per second from police_car1, plus 5 a second
	/// from the other police. Level 3's busted_time is 9, about 11.1 a second. The first car
	/// leaving brings the meter back up at about 10 a second.
	/// </summary>
	[Fact]
	public void PartingRefillsTheMeterAndOtherPoliceDrainFiveASecond () {
		Start (("Level", 3));
		Play (0);
		Run ("enter police_car1 car0", "wait 3", "exit police_car1 car0");
		float drained = Health ();
		Assert.InRange (drained, 69, 71);
		Run ("wait 1");
		Assert.InRange (Health (), drained + 9, drained + 11);
		Run ("click btnEvents Home");
		Play (3);
		Run ("enter police_car2 car0", "wait 2");
		// The meter then goes 90, then 90 - 16.1 ≈ 73.9 with both cars, then about 62.8 with
		// police_car1 alone, then about 57.8 with police_car2 alone.
		Assert.InRange (Health (), 89, 91);
		// Either car parting leaves the other draining.
		Run ("enter police_car1 car0", "wait 1", "exit police_car2 car0", "wait 1");
		Assert.InRange (Health (), 61, 64);
		Run ("enter police_car2 car0", "exit police_car1 car0", "wait 1");
		Assert.InRange (Health (), 56, 59);
	}

	[Fact]
	public void SteerInputFollowsTiltWheelOrButtonsByMode () {
		Start (("Steer", 1));
		Play (0);
		// Tilt passes acceleration x straight through, giving 0.3. The wheel at -500 / 200 = -2.5
		// is clamped to -1. In button mode the tilt and the wheel are ignored.
		Run ("click btnEvents Tilt", "tilt 0.3", "wait 0.02");
		Assert.Equal (0.3f, Car ().steerInput);
		Run ("click btnEvents Steering", "wheel -500", "wait 0.02");
		Assert.Equal (-1, Car ().steerInput);
		Run ("click btnEvents Buttons", "click btnSteerInput 1", "tilt 0.6", "wheel 50", "wait 0.1");
		Assert.Equal (1, Car ().steerInput);
		Assert.True (Shown ("ButtonControls") && !Shown ("SteeringWheel") && !Shown ("TiltControls"));
	}

	[Fact]
	public void WithSoundOffEverySceneStartsMutedOrOff () {
		// SoundSystem 1 is the off state that the Sounds button stores.
		Start (("SoundSystem", 1));
		Run ("click BtnEvents Play");
		Assert.True (Source ("LevelSelection").mute);
		Run ("click Back");
		Assert.True (Source ("MainMenu").mute);
		Assert.Equal ("sound_off", GameObject.Find ("SoundButton").GetComponent<Image> ().sprite.name);
		Run ("click BtnEvents Play", "click Select");
		Assert.True (Source ("CarSelection").mute);
		Run ("click select", "wait 0.02");
		Assert.True (Source ("Game Manager").mute && Source ("PoliceAudio").mute);
		Assert.False (Source ("ObjectiveAudio").enabled || Source ("Main Camera").enabled || Car ().GetComponent<VehicleAudio> ().enabled);
		Assert.False (Shown ("gangster_audio"));
	}
}
