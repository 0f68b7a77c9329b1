// Each job of the game driven through the host's scenes, then the rules those jobs rest on.
using System;
using System.IO;
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class JobTests {

	static void Run (params string[] lines) {
		foreach (string line in lines) Host.Run (line);
	}

	/// <summary>
	/// A fresh start of the game, on the main menu, with these prefs saved.
	/// </summary>
	static void Start (params (string key, int value)[] prefs) {
		Host.Start ();
		foreach (var pref in prefs) PlayerPrefs.SetInt (pref.key, pref.value);
	}

	/// <summary>
	/// From the main menu through level and car selection into the level, with the shown car.
	/// </summary>
	static void Play (int level) {
		Run ("click BtnEvents Play", "click Clicked " + level, "click Select", "click select", "wait 0.02");
	}

	static bool Shown (string name) { return GameObject.Find (name) != null; }

	static string Text (string name) { return GameObject.Find (name).GetComponent<Text> ().text; }

	static float Health () { return GameObject.Find ("health").GetComponent<Slider> ().value; }

	static Vector3 Position (string name) { return GameObject.Find (name).transform.position; }

	static AudioSource Source (string name) { return GameObject.Find (name).GetComponent<AudioSource> (); }

	static VehicleController Car (string name = "car0") { return GameObject.Find (name).GetComponent<VehicleController> (); }

	[Fact]
	public void MenusLeadThroughLoadingIntoTheChosenLevel () {
		Start ();
		Run ("click BtnEvents Play", "click Select", "click select");
		Assert.Equal (3, Application.loadedLevel);
		Assert.Equal ("loading0", GameObject.Find ("LoadingImage").GetComponent<Image> ().sprite.name);
		Run ("wait 0.02");
		Assert.Equal (4, Application.loadedLevel);
		Assert.True (Shown ("Level0") && !Shown ("Level1"));
		Assert.Equal (Position ("start"), Position ("car0"));
	}

	[Fact]
	public void CarBoughtAndSelectedInTheShopIsTheOneDriven () {
		Start ();
		Play (0);
		Run ("enter car0 end", "click btnEvents Home", "click BtnEvents Play", "click Select", "click Next", "click Unlock", "click select", "wait 0.02");
		Assert.True (Shown ("car1") && !Shown ("car0") && !Shown ("car2"));
		Assert.Equal (Position ("start"), Position ("car1"));
		Run ("click btnEvents Buttons", "click btnSteerInput 1");
		Assert.Equal (1, Car ("car1").steerInput);
	}
}
