/*
 * Adds a fixed velocity to the attached Rigidbody, ignoring its mass, either on Start when flagged
 * or whenever Trigger is called.
 */
using UnityEngine;

public class PhysicsPush : MonoBehaviour {
	[SerializeField]
	private Vector3 velocity;
	[SerializeField]
	private bool triggerOnStart;
	
	void Start() {
		if(triggerOnStart) Trigger();
	}
	
	public void Trigger() {
		GetComponent<Rigidbody>().AddForce(velocity, ForceMode.VelocityChange);
	}
	
	void Update() {
	}
}
