using UnityEngine;

public class BustedBar : MonoBehaviour {
	
	
	/// <summary>
	/// Ten entries by default; Inspector values replace this size.
	/// </summary>
	public float[] busted_time = new float[10];
	public bool away = true;
	public int touching; // police cars touching the player; away turns true when the last one leaves
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
