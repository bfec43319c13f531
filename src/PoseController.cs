/*
 * Shapes a ragdoll by pushing on its rigidbodies with velocity changes and accelerations.
 * PlayerController calls these every physics step with part transforms and a strength. Nothing is
 * stored between calls.
 */
using UnityEngine;

public class PoseController {
	
	public PoseController() {

	}
	
	/// <summary>
	/// Equal and opposite pushes stretch the pair apart along direction. With up and force 100,
	/// partA gains 100 units per second upward on each call.
	/// </summary>
	public void Straighten(Transform partA, Transform partB, Vector3 direction, float force) {
		partA.rigidbody.AddForce(direction * force, ForceMode.VelocityChange);
		partB.rigidbody.AddForce(-direction * force, ForceMode.VelocityChange);
	}
	
	/// <summary>
	/// Two opposite forces form a couple with torque proportional to forward × direction. This
	/// turns the forward axis toward direction without any net push; a zero direction does nothing.
	/// </summary>
	public void PointAtVector(Transform part, Vector3 direction) {
		part.rigidbody.AddForceAtPosition(direction * 50f, part.forward, ForceMode.VelocityChange);
		part.rigidbody.AddForceAtPosition(-direction * 50f, -part.forward, ForceMode.VelocityChange);
	}
	
	/// <summary>
	/// Poses 0–1 swing the limb about its right axis, and 2–3 swing it back while pushing the lower
	/// segment forward along the torso. Pose 4 spins both segments and pushes the upper up and the
	/// lower down. Pose 5 swings back while pushing the lower segment backward. Other positions
	/// apply nothing.
	/// </summary>
	public void MoveLimb(Transform torsoUpper, Transform limbUpper, Transform limbLower, int position) {
		int force = 50;
		switch (position) {
		case 0:
			limbUpper.rigidbody.AddTorque(limbUpper.right * force, ForceMode.Acceleration);
			limbLower.rigidbody.AddTorque(limbLower.right * force, ForceMode.Acceleration);
			break;
		case 1:
			limbUpper.rigidbody.AddTorque(limbUpper.right * force, ForceMode.Acceleration);
			limbLower.rigidbody.AddTorque(limbLower.right * force, ForceMode.Acceleration);
			break;
		case 2:
			limbUpper.rigidbody.AddTorque(-limbUpper.right * force, ForceMode.Acceleration);
			limbLower.rigidbody.AddTorque(-limbLower.right * force, ForceMode.Acceleration);
			limbLower.rigidbody.AddForce(torsoUpper.forward * 2.5f, ForceMode.VelocityChange);
			break;
		case 3:
			limbUpper.rigidbody.AddTorque(-limbUpper.right * force, ForceMode.Acceleration);
			limbLower.rigidbody.AddTorque(-limbLower.right * force, ForceMode.Acceleration);
			limbLower.rigidbody.AddForce(torsoUpper.forward * 2.5f, ForceMode.VelocityChange);
			break;
		case 4:
			limbUpper.rigidbody.AddTorque(limbUpper.right, ForceMode.VelocityChange);
			limbLower.rigidbody.AddTorque(limbLower.right, ForceMode.VelocityChange);
			limbUpper.rigidbody.AddForce(torsoUpper.up * 2.5f, ForceMode.VelocityChange);
			limbLower.rigidbody.AddForce(-torsoUpper.up * 2.5f, ForceMode.VelocityChange);
			break;
		case 5:
			limbUpper.rigidbody.AddTorque(-limbUpper.right * force, ForceMode.Acceleration);
			limbLower.rigidbody.AddTorque(-limbLower.right * force, ForceMode.Acceleration);
			limbLower.rigidbody.AddForce(-torsoUpper.forward * 2.5f, ForceMode.VelocityChange);
			break;
		}
	}
}
