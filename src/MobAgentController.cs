/*
 * Steers and punches for a ragdoll mob. Each frame it picks the nearest valid target, and during
 * randomly timed attack phases it walks its NavMeshAgent toward that target and throws alternating
 * punches by pushing the arm rigidbodies held by the root MobController. A punch makes the hand
 * harmful by retagging it for its strike window, then restores the tag when the punch ends.
 */
using UnityEngine;

public class MobAgentController : MonoBehaviour {

	private NavMeshAgent agent;
	private Transform target;

	private MobController mob;
	private bool canAttack;

	private float punchTimer;
	private bool leftHand;
	private bool attackToggle;
	private float tick;

	private void Start() {
		Transform root = transform.root;
		mob = root.GetComponent<MobController>();
		agent = GetComponent<NavMeshAgent>();
	}

	private void Update() {
		FindClosestTarget();
		// Random.Range with ints yields 1 to 29 and is redrawn every frame, so the attack phase
		// flips once tick passes that frame's draw, and never within the first second.
		if (tick > Random.Range(1, 30)) {
			attackToggle = !attackToggle;
			tick = 0;
		}
		if (attackToggle) {
			Attack();
		}
		tick += Time.deltaTime;
	}

	/// <summary>
	/// Keeps the previous target when nothing qualifies. A candidate must be under 10 units away
	/// and within 90 degrees of the torso's facing, or under 2 units away in any direction, and
	/// must belong neither to this mob's hierarchy nor to a root tagged Mob.
	/// </summary>
	void FindClosestTarget() {
		//Find all targets in the scene
		GameObject[] targets = GameObject.FindGameObjectsWithTag("Target");
		float closestDist = Mathf.Infinity;
		for (int i = 0; i < targets.Length; i++) {
			float dist = Vector3.Distance(targets[i].transform.position, mob.torsoUpper.position);
			float angle = Vector3.Angle(targets[i].transform.position - mob.torsoUpper.position, mob.torsoUpper.forward);
			if (dist < closestDist) {
				if ((dist < 10f && angle < 90f) || dist < 2f) {
					if (targets[i].transform.root != transform.root && targets[i].transform.root.tag != "Mob") {
						closestDist = dist;
						target = targets[i].transform;
					}
				}
			}
		}
	}

	void Flee() {
		if (target != null) {
			if (mob.health > 0f) {
				float dist = Vector3.Distance(target.renderer.bounds.center, mob.torsoUpper.position);
				float angle = Vector3.Angle(target.transform.position - mob.torsoUpper.position, mob.torsoUpper.forward);
				if (Vector3.Distance(agent.transform.position, mob.torsoUpper.position) < 2f) {
					//Flee in the opposite direction
					Vector3 direction = mob.torsoUpper.position - target.renderer.bounds.center;
					agent.SetDestination(transform.position + direction);
				}
				if (dist < 1f && angle < 90f) {
					Punch();
				}
			}
		}
	}

	void Attack() {
		if (target != null) {
			if (mob.health > 0f) {
				float dist = Vector3.Distance(target.renderer.bounds.center, mob.torsoUpper.position);
				float angle = Vector3.Angle(target.transform.position - mob.torsoUpper.position, mob.torsoUpper.forward);
				// The agent gets a destination only while it sits within 2 units of the upper
				// torso.
				if (Vector3.Distance(agent.transform.position, mob.torsoUpper.position) < 2f) {
					//Move towards the target
					agent.SetDestination(target.renderer.bounds.center);
				}
				if (dist < 1.5f && angle < 90f) {
					Punch();
				}
				// Beyond 10 units the target is dropped until FindClosestTarget picks one again.
				if (dist > 10f) {
					target = null;
				}
			}
		}
	}

	void Punch() {
		// The timer advances only on frames that call Punch, so a punch paused by leaving range
		// resumes mid-swing on the next call, harmful tags included.
		punchTimer += Time.deltaTime;
		if (punchTimer <= 0.2f) {
			//Backswing
			if (leftHand) {
				mob.leftArmLower.rigidbody.AddForce(-mob.torsoUpper.forward * 30f, ForceMode.VelocityChange);
				mob.leftArmLowerHand.rigidbody.AddForce(mob.torsoUpper.up + mob.torsoUpper.forward * 20f, ForceMode.VelocityChange);
			}
			else {
				mob.rightArmLower.rigidbody.AddForce(-mob.torsoUpper.forward * 30f, ForceMode.VelocityChange);
				mob.rightArmLowerHand.rigidbody.AddForce(mob.torsoUpper.up + mob.torsoUpper.forward * 20f, ForceMode.VelocityChange);
			}
		}
		// From 0.2 to 0.4 s the hand and fingers are harmful and driven toward the target's bounds
		// centre while the upper arm is pushed the opposite way; 0.4 to 0.5 s is a pause.
		if (punchTimer > 0.2f && punchTimer < 0.4f) {
			//Enable weapon collision
			if (leftHand) {
				mob.leftArmLowerHand.rigidbody.tag = "Body Part (Harmful)";
				mob.leftArmLowerFingers.rigidbody.tag = "Body Part (Harmful)";
				mob.leftArmUpper.rigidbody.AddForce(-(target.renderer.bounds.center - mob.leftArmLowerHand.position).normalized * 70f, ForceMode.VelocityChange);
				mob.leftArmLowerHand.rigidbody.AddForce((target.renderer.bounds.center - mob.leftArmLowerHand.position).normalized * 80f, ForceMode.VelocityChange);
			}
			else {
				mob.rightArmLowerHand.rigidbody.tag = "Body Part (Harmful)";
				mob.rightArmLowerFingers.rigidbody.tag = "Body Part (Harmful)";
				mob.rightArmUpper.rigidbody.AddForce(-(target.renderer.bounds.center - mob.rightArmLowerHand.position).normalized * 70f, ForceMode.VelocityChange);
				mob.rightArmLowerHand.rigidbody.AddForce((target.renderer.bounds.center - mob.rightArmLowerHand.position).normalized * 80f, ForceMode.VelocityChange);
			}
		}
		if (punchTimer >= 0.5f) {
			//Restore 'normal' collision
			punchTimer = 0f;
			// leftHand flips before the tags are restored, so the branch below resets the hand
			// that just punched: a right-hand punch leaves leftHand true and resets the right
			// side.
			leftHand = !leftHand;
			if (!leftHand) {
				mob.leftArmLowerHand.rigidbody.tag = "Body Part";
				mob.leftArmLowerFingers.rigidbody.tag = "Body Part";
			}
			else {
				mob.rightArmLowerHand.rigidbody.tag = "Body Part";
				mob.rightArmLowerFingers.rigidbody.tag = "Body Part";
			}
		}
	}
}
