// Replacement for the on-screen steering wheel control: the host turns it as a drag would, and it
// answers its angle over its maximum angle, clamped to -1..1.
using System;
using UnityEngine;

public class SteeringWheel : MonoBehaviour {

	public float maximumSteeringAngle = 200f;
	public float wheelAngle;

	public float GetClampedValue () {
		return Math.Clamp (wheelAngle / maximumSteeringAngle, -1f, 1f);
	}
}
