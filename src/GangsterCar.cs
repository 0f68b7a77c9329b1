using UnityEngine;

public class GangsterCar : MonoBehaviour {

	GameManager gm;
	// Use this for initialization
	void Start () {
		gm = GameObject.Find ("Game Manager").GetComponent<GameManager>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// The goal trigger carries the "end" tag; saving must come before LevelComplete.
	/// </summary>
	public void OnTriggerEnter(Collider other){
		if (other.tag == "end") {
			Debug.Log("Level End");
			gm.SaveGameCash();
			gm.LevelComplete();
		}
	}
}
