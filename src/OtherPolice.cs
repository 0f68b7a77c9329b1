/*
 * Moves an extra police car toward police_2_target and feeds the same busted meter as police1's
 * PoliceCarChase. Contact with the gangster raises the shared BustedBar touching count. While
 * touching, it drains pcc.health at 5 per second and calls Busted once the meter reaches zero.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class OtherPolice : MonoBehaviour {

	public float health = 100f; // initial health for bar precentage

	Transform target;

	NavMeshAgent agents;

	BustedBar bb;

	GameManager gm;

	public GameObject police1;

	PoliceCarChase pcc;

	Slider rangeSlider;

	// Use this for initialization
	void Start () {
		agents = GetComponent<NavMeshAgent> ();
		target = GameObject.Find ("police_2_target").GetComponent<Transform> ();
		gm = GameObject.Find ("Game Manager").GetComponent<GameManager> ();
		bb = GameObject.Find ("Levels").GetComponent<BustedBar> ();
		bb.away = true;
		pcc =  police1.GetComponent<PoliceCarChase>();
		rangeSlider = GameObject.Find ("health").GetComponent<Slider> ();
	}
	
	// Update is called once per frame
	void Update () {
		agents.SetDestination (target.position);
		// Keeps the shared meter refilling from here as well, on top of PoliceCarChase's own
		// FixedUpdate.
		pcc.cooldown ();
	}

	void OnTriggerEnter(Collider other){
		if (other.tag == "objectEmpty") {
			Destroy(other.gameObject);
		}
		if (other.tag == "gangster") {
			bb.touching++;
			bb.away = false;
		}
	}

	void OnTriggerStay(Collider other){
		if (other.tag == "gangster" && !bb.away) {
			if(pcc.health > 0){
				pcc.health = pcc.health - (5*Time.deltaTime);
				rangeSlider.value = pcc.health;
			}else{
				Debug.Log("Busted");
				gm.Busted();
			}
		}
	}
	
	void OnTriggerExit(Collider other){
		if (other.tag == "gangster") {
			// away becomes true only when the last touching car leaves. For example, with two cars
			// touching the count is 2, one leaving makes it 1, and away stays false.
			bb.away = --bb.touching == 0;
		}
	}
}
