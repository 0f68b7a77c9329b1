/*
 * Places the gangster car at the "starting" point. Half a second later it moves police_car1 and
 * police2 to their own start points; police2 is switched on in Start and must be assigned.
 */
using UnityEngine;

public class Level4 : MonoBehaviour {

	Transform starting_point;
	Transform police_starting;
	Transform police_starting2;
	Transform gangsters;
	Transform police;
	public GameObject police2;
	
	void Start () {
		starting_point = GameObject.FindWithTag ("starting").GetComponent<Transform> ();
		gangsters = GameObject.FindWithTag ("gangster").GetComponent<Transform> ();
		police = GameObject.Find ("police_car1").GetComponent<Transform> ();
		police_starting = GameObject.Find ("police_starting_point").GetComponent<Transform> ();
		police_starting2 = GameObject.Find ("police_2_starting_point").GetComponent<Transform> ();
		police2.SetActive (true);

		gangsters.position = starting_point.position;
		gangsters.rotation = starting_point.rotation;

		// Police placement is delayed for the reason Level1 gives: moving the police right away
		// caused an error.
		Invoke ("latePosition", 0.5f);
	}

	void latePosition(){
		police.position = police_starting.position;
		// police2 is moved through its Transform, since only the GameObject is held.
		police2.GetComponent<Transform> ().position = police_starting2.position;
	}

	void LateUpdate () {
		
	}
}
