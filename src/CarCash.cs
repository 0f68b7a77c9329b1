using UnityEngine;

public class CarCash : MonoBehaviour {

	/// <summary>
	/// Filled in the Inspector; CarSelection keeps its own car_price list.
	/// </summary>
	public int[] CarPrice;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
