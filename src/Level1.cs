using UnityEngine;

/// <summary>
/// Places the player car and one police car at their start points for this level.
/// </summary>
public class Level1 : MonoBehaviour {

	Transform starting_point;
	Transform police_starting;
	Transform gangsters;
	Transform police;


	void Start () {
		// get starting point for gangster's car
		starting_point = GameObject.FindWithTag ("starting").GetComponent<Transform> ();
		// get refrence to the gangster's car
		gangsters = GameObject.FindWithTag ("gangster").GetComponent<Transform> ();
		// get refrence to police
		police = GameObject.Find ("police_car1").GetComponent<Transform> ();
		police_starting = GameObject.Find ("police_starting_point").GetComponent<Transform> ();

		// set gangster's car position and rotation at certain point
		gangsters.position = starting_point.position;
		gangsters.rotation = starting_point.rotation;

		// call function after 1/2 second to set position of the
		// police or it generates error..
		Invoke ("latePosition", 0.5f);
	}

	void latePosition(){
		police.position = police_starting.position;
	}

	void LateUpdate () {
		
	}
}
