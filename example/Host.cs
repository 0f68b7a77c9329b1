// The host: plays Unity's part. Builds the five scenes with the objects and Inspector values their
// scripts use, loads scene 0, then runs one typed command a line (see README.md).
using System;
using System.Linq;
using System.Reflection;
using EVP;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Commands run against these scenes through Run; Start must run first so that the scene list
/// exists and scene 0 is built.
/// </summary>
public static class Host {

	/// <summary>
	/// Gives the price of each car index and also the number of cars. The shop and the game scene
	/// each make one car per entry, car0 to car2, so an index names the same car in both scenes.
	/// </summary>
	static readonly int[] carPrices = { 0, 500, 1500 };

	static void Main () {
		Start ();
		string line;
		// The loop stops on Application.Quit, at the end of input, or on a line reading quit. An
		// exception from a command is printed and the loop goes on to the next line.
		while (!Engine.quit && (line = Console.ReadLine ()) != null && line.Trim () != "quit") {
			try {
				Run (line);
			} catch (Exception e) {
				Console.WriteLine ("error: " + e.Message);
			}
		}
	}

	/// <summary>
	/// A fresh start of the game: no saved prefs, time running, scene 0 loaded.
	/// </summary>
	public static void Start () {
		// This is the build order. An index here is what LoadLevel(int) and loadedLevel mean, and
		// LoadLevel(string) finds the index by name, so MainMenu is 0 and the game scene is 4.
		Engine.scenes = new (string, Action)[] {
			("MainMenu", MainMenuScene), ("LevelSelection", LevelSelectionScene),
			("CarSelection", CarSelectionScene), ("Loading", LoadingScene), ("scene1", GameScene) };
		// Clears what a previous run leaves behind: saved prefs, a timeScale of 0 from a pause or
		// time-up, and the quit flag.
		PlayerPrefs.DeleteAll ();
		Time.timeScale = 1;
		Engine.quit = false;
		// LoadLevel only records the request. Frame then builds the scene and runs Awake, Start
		// and the first Update, so the menu is live before the first command.
		Application.LoadLevel (0);
		Engine.Frame ();
	}

	public static void Run (string line) {
		string[] word = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (word.Length == 0) return;
		switch (word[0]) {
		case "click":
			// A frame follows each click, so any scene load that the clicked method asks for is
			// built before the next command.
			Click (word[1], word.Length > 2 ? word[2] : null);
			Engine.Frame ();
			break;
		case "wait":
			// Converts seconds to whole frames of 0.02 s: wait 1.1 runs 55 frames and wait 0.02
			// runs one. Each frame adds frameTime times timeScale of game time, so at timeScale 0
			// frames still run but timed calls never come due.
			for (int i = (int)Math.Round (float.Parse (word[1]) / Engine.frameTime); i > 0; i--) Engine.Frame ();
			break;
		case "enter":
		case "exit":
			// Both objects must be active. Enter or Exit messages go out at once, without a frame,
			// and an entered pair gets OnTriggerStay in every running frame until it exits.
			Engine.Touch (Active (word[1]), Active (word[2]), word[0] == "enter");
			break;
		case "tilt":
			// Only x is set; scripts read it in their next frame.
			Input.acceleration = new Vector3 (float.Parse (word[1]), 0, 0);
			break;
		case "wheel":
			// Takes the first SteeringWheel even when its object is hidden. Outside the game scene
			// there is none, and First throws.
			Engine.Components<SteeringWheel> ().First ().wheelAngle = float.Parse (word[1]);
			break;
		case "show":
			Show ();
			break;
		default:
			Console.WriteLine ("unknown command: " + line);
			break;
		}
	}

	static GameObject Active (string name) {
		return GameObject.Find (name) ?? throw new ArgumentException ("no active object " + name);
	}

	/// <summary>
	/// Calls a public method of the first active script that declares it, as a UI button would.
	/// </summary>
	static void Click (string method, string arg) {
		// Scripts come in object creation order, then component order, so the earliest active
		// match wins. DeclaredOnly skips inherited methods, and scripts on hidden objects are
		// passed over, though a script's enabled flag is not checked.
		foreach (MonoBehaviour script in Engine.Components<MonoBehaviour> ()) {
			MethodInfo m = script.GetType ().GetMethod (method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (m != null && script.gameObject.activeInHierarchy) {
				ParameterInfo[] p = m.GetParameters ();
				// Passes at most one argument: the command's third word converted to the first
				// parameter's type, so click Clicked 3 passes the int 3.
				Engine.Call (script, method, p.Length == 0 ? null : new[] { Convert.ChangeType (arg, p[0].ParameterType) });
				return;
			}
		}
		throw new ArgumentException ("no active script has " + method);
	}

	static void Show () {
		Console.WriteLine ("scene " + Engine.scenes[Application.loadedLevel].name + " (" + Application.loadedLevel + "), timeScale " + Time.timeScale);
		foreach (GameObject g in Engine.objects.Where (o => o.activeInHierarchy)) {
			string line = "  " + g.name + " " + g.transform.position;
			if (g.GetComponent<Text> () != null) line += " text \"" + g.GetComponent<Text> ().text + "\"";
			if (g.GetComponent<Slider> () != null) line += " value " + g.GetComponent<Slider> ().value;
			// A null sprite prints nothing after the word.
			if (g.GetComponent<Image> () != null) line += " sprite " + g.GetComponent<Image> ().sprite?.name;
			VehicleController vc = g.GetComponent<VehicleController> ();
			if (vc != null) line += " steer " + vc.steerInput + " throttle " + vc.throttleInput + " brake " + vc.brakeInput + " handbrake " + vc.handbrakeInput;
			Console.WriteLine (line);
		}
		// Keys print in sorted order, since the prefs are a SortedDictionary.
		Console.WriteLine ("PlayerPrefs: " + string.Join (", ", PlayerPrefs.prefs.Select (p => p.Key + "=" + p.Value)));
	}

	/// <summary>
	/// A child of an inactive object is hidden through activeInHierarchy, whatever its own flag
	/// says.
	/// </summary>
	static GameObject Make (string name, GameObject parent = null, string tag = "Untagged", bool active = true) {
		GameObject g = new GameObject (name) { tag = tag };
		if (parent != null) g.transform.parent = parent.transform;
		g.SetActive (active);
		return g;
	}

	static T Add<T> (string name, string tag = "Untagged") where T : Component, new () {
		return Make (name, null, tag).AddComponent<T> ();
	}

	static GameObject[] Objects (params string[] names) {
		return names.Select (n => Make (n)).ToArray ();
	}

	static void MainMenuScene () {
		MainMenu menu = Add<MainMenu> ("MainMenu");
		menu.panels = Objects ("MainPanel", "SettingsPanel", "ExitPanel");
		menu.ad = menu.gameObject.AddComponent<AudioSource> ();
		menu.ac = new AudioClip { name = "click" };
		menu.sound_on = new Sprite { name = "sound_on" };
		menu.sound_off = new Sprite { name = "sound_off" };
		menu.soundButton = Add<Image> ("SoundButton").gameObject;
	}

	static void LevelSelectionScene () {
		LevelSelection selection = Add<LevelSelection> ("LevelSelection");
		selection.ad = selection.gameObject.AddComponent<AudioSource> ();
		selection.ac = new AudioClip { name = "click" };
		selection.Levels = Make ("Levels");
		// Makes ten buttons under Levels, each with a Lock child and a Highlight child that starts
		// hidden, numbered 0 to 9 like the level index.
		for (int i = 0; i < 10; i++) {
			GameObject button = Make ("LevelButton" + i, selection.Levels);
			Make ("Lock" + i, button);
			Make ("Highlight" + i, button, active: false);
		}
		selection.LevelLockedDialogue = Make ("LevelLockedDialogue", active: false);
	}

	static void CarSelectionScene () {
		CarSelection shop = Add<CarSelection> ("CarSelection");
		shop.ad = shop.gameObject.AddComponent<AudioSource> ();
		shop.ac = new AudioClip { name = "click" };
		shop.car_price = carPrices;
		shop.cars = carPrices.Select ((price, i) => Make ("car" + i)).ToArray ();
		shop.carProperties = carPrices.Select ((price, i) => Make ("car" + i + "Properties")).ToArray ();
		shop.uiBtn = Objects ("SelectButton", "UnlockButton", "NewestOwnedSign", "LockedSign");
		// All four start hidden.
		foreach (GameObject button in shop.uiBtn) button.SetActive (false);
		shop.cash_text = Add<Text> ("CashText");
		shop.purchase_price = Add<Text> ("PriceText");
	}

	static void LoadingScene () {
		Loading loading = Add<Loading> ("Loading");
		loading.loading = Enumerable.Range (0, 3).Select (i => new Sprite { name = "loading" + i }).ToArray ();
		loading.loadingimg = Add<Image> ("LoadingImage");
	}

	static void GameScene () {
		GameObject levels = Make ("Levels");
		// Holds one entry per level, indexed like Level0 to Level9.
		levels.AddComponent<BustedBar> ().busted_time = new float[] { 10, 10, 9, 9, 8, 8, 7, 7, 6, 5 };
		levels.AddComponent<LevelManager> ().levels = levels;
		// Each level's points sit 100 units further along x. For level 0, start is (100, 0, 0),
		// police_starting_point is (100, 0, -30) and end is (100, 0, 200).
		for (int i = 0; i < 10; i++) {
			GameObject level = Make ("Level" + i, levels);
			GameObject Point (string name, float x, float z, string tag = "Untagged") {
				GameObject point = Make (name, level, tag);
				point.transform.position = new Vector3 (100 * (i + 1) + x, 0, z);
				return point;
			}
			Point ("start", 0, 0, "starting");
			Point ("police_starting_point", 0, -30);
			Point ("police_2_starting_point", -10, -30);
			Point ("police_3_starting_point", 10, -30);
			Point ("police_2_target", 0, 100);
			// The goal is a trigger; a test reaches it with enter car0 end.
			Point ("end", 0, 200, "end").AddComponent<SphereCollider> ().isTrigger = true;
			// Levels 0 to 2 get Level1, 3 to 6 get Level4, and 7 to 9 get Level8. The loops below
			// give Level4 the second police car and Level8 the second and third.
			if (i < 3) level.AddComponent<Level1> ();
			else if (i < 7) level.AddComponent<Level4> ();
			else level.AddComponent<Level8> ();
		}

		GameManager gm = Add<GameManager> ("Game Manager");
		gm.message = Add<Text> ("Message").gameObject;
		// Gives the reward per level: 500, 1000, up to 5000, so finishing level 0 pays 500.
		gm.level_cash = Enumerable.Range (1, 10).Select (i => 500 * i).ToArray ();
		gm.total_cash = Add<Text> ("TotalCash");
		gm.panels = Objects ("ControlsPanel", "PausePanel", "CompletePanel", "BustedPanel", "TimeUpPanel", "LastLevelCompletePanel");
		// The order matches the Steer pref that the tests check: 0 is tilt, 1 is the wheel, 2 is
		// buttons.
		gm.steeringControls = new[] { Make ("TiltControls"), Add<SteeringWheel> ("SteeringWheel").gameObject, Make ("ButtonControls") };
		gm.RateUsDialogue = Make ("RateUsDialogue", active: false);
		gm.ad = gm.gameObject.AddComponent<AudioSource> ();
		gm.btnclick = new AudioClip { name = "click" };
		gm.levelComplete = new AudioClip { name = "levelComplete" };
		gm.levelFailed = new AudioClip { name = "levelFailed" };
		gm.Warning = new AudioClip { name = "warning" };
		gm.TimeUp1 = new AudioClip { name = "timeUp" };
		Add<Text> ("GameCash");

		// Tagged MainCamera so that Camera.main finds it.
		GameObject cam = Make ("Main Camera", tag: "MainCamera");
		cam.AddComponent<Camera> ();
		cam.AddComponent<VehicleCameraController> ();
		cam.AddComponent<AudioSource> ();

		// Every car is built active. SelectedVehicle's Awake, run with the other Awakes after this
		// build, hides all but the chosen car.
		GameObject[] cars = carPrices.Select ((price, i) => Make ("car" + i, tag: "gangster")).ToArray ();
		foreach (GameObject car in cars) {
			car.AddComponent<GangsterCar> ();
			car.AddComponent<VehicleController> ();
			car.AddComponent<VehicleAudio> ();
			car.AddComponent<SphereCollider> ();
			Make ("gangster_audio", car, "gangster_audio");
		}
		gm.gameObject.AddComponent<SelectedVehicle> ().cars = cars;

		// Only police_car1 starts active and gets the chase script. The other two start hidden and
		// each hold a reference to it.
		GameObject police1 = Police ("police_car1", true);
		police1.AddComponent<PoliceCarChase> ();
		GameObject police2 = Police ("police_car2", false);
		GameObject police3 = Police ("police_car3", false);
		police2.AddComponent<OtherPolice> ().police1 = police1;
		police3.AddComponent<OtherPolice> ().police1 = police1;
		foreach (Level4 level in Engine.Components<Level4> ()) level.police2 = police2;
		foreach (Level8 level in Engine.Components<Level8> ()) {
			level.police2 = police2;
			level.police3 = police3;
		}
		// The busted meter starts full at 100.
		Add<Slider> ("health").value = 100;
		Add<AudioSource> ("PoliceAudio", "police_audio");
		Add<AudioSource> ("ObjectiveAudio", "objective_audio");
	}

	/// <summary>
	/// Each police car gets a NavMeshAgent to move it and a collider, which is what the trigger
	/// messages pass to the other side.
	/// </summary>
	static GameObject Police (string name, bool active) {
		GameObject police = Make (name, active: active);
		police.AddComponent<NavMeshAgent> ();
		police.AddComponent<SphereCollider> ();
		return police;
	}
}
