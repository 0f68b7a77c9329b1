/*
 * Drives the main police car, which starts chasing the gangster car two seconds in and sets its
 * NavMesh destination to it each FixedUpdate. health is the busted meter shown on the "health"
 * slider. It drains while any police car touches the gangster and refills while none does. The
 * BustedBar touching count and away flag are shared with OtherPolice.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class PoliceCarChase : MonoBehaviour {

	public bool isPositionSet;

	public float health = 100f; // initial health for bar precentage
	float coef = 20f;

	Transform target;

	Transform point;

	GameObject pointTarget;

	Slider rangeSlider;

	NavMeshAgent agent;

	BustedBar bb;

	GameManager gm;

	int level;

	// Use this for initialization
	void Start () {
		
		isPositionSet = false;
		// Until this fires after 2 s, FixedUpdate skips the chase.
		Invoke ("PositionSetting", 2);
		level = LevelManager.level;
		agent = GetComponent<NavMeshAgent> ();
		bb = GameObject.Find ("Levels").GetComponent<BustedBar> ();
		gm = GameObject.Find ("Game Manager").GetComponent<GameManager> ();
		bb.away = true;
		// Makes a full meter drain in busted_time[level] seconds; for example, 100 / 5 gives 20
		// per second.
		coef = health / bb.busted_time [level];
		rangeSlider = GameObject.Find ("health").GetComponent<Slider> ();
		point = GameObject.FindWithTag ("gangster").GetComponent<Transform> ();
	}

	void PositionSetting(){
		isPositionSet = true;
	}

	void callInvloke(){
		Debug.Log ("Invoked");
		if (pointTarget != null) {
			Destroy(pointTarget);
		}
		if (point != null) {
			pointTarget = new GameObject("newObject");
			pointTarget.tag = "objectEmpty";
			target = pointTarget.GetComponent<Transform>();
			SphereCollider col = pointTarget.AddComponent<SphereCollider>();
			col.isTrigger = true;
			target.position = point.position;
		}
	}

	void FixedUpdate(){
		if (isPositionSet) {
			looping ();
		}
		cooldown ();
	}

	public void cooldown(){
		// Refills only while no police car touches the gangster. The check happens before adding,
		// so the value can pass 100 by one step.
		if (bb.away && health <= 100) {
			health = health + (coef * Time.deltaTime);
			rangeSlider.value = health;
		}
	}

	void looping(){
		agent.SetDestination (point.position);
	}

	void OnTriggerEnter(Collider other){
		if (other.tag == "objectEmpty") {
			Destroy(other.gameObject);
		}
		// Contact cancels any pending callInvloke call.
		if (other.tag == "gangster") {
			bb.touching++;
			bb.away = false;
			CancelInvoke("callInvloke");
		}
		Debug.Log ("Destroyed");
	}
	
	void OnTriggerStay(Collider other){
		if (other.tag == "gangster") {
			// Police audio goes to full volume on contact and back to 0.5 on exit.
			GameObject.FindWithTag ("police_audio").GetComponent<AudioSource> ().volume = 1.0f;
			if(!bb.away){
				if(health > 0){
					health = health - (coef*Time.deltaTime);
					rangeSlider.value = health;
				}else{
					// Busted is called on each stay step while health is at or below zero.
					gm.Busted();
				}
			}
		}
	}
	
	void OnTriggerExit(Collider other){
		if (other.tag == "gangster") {
			GameObject.FindWithTag ("police_audio").GetComponent<AudioSource> ().volume = 0.5f;
			bb.away = --bb.touching == 0;
		}
	}
}
