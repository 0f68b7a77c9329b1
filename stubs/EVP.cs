// Stand-in for the vehicle physics package (namespace EVP): no physics, the components only hold
// what the scripts set.
using UnityEngine;

namespace EVP {

	public class VehicleController : MonoBehaviour {
		public float steerInput, throttleInput, brakeInput, handbrakeInput;
	}

	public class VehicleCameraController : MonoBehaviour {
		public Transform target;
	}

	public class VehicleAudio : MonoBehaviour { }
}
