using UnityEngine;

/// <summary>
/// Only an empty Start, so attaching this changes no behaviour.
/// </summary>
public class Exit : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
}
