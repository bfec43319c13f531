/*
 * Turns the Player's action flags into impulses on the ragdoll's arms and chest each physics step,
 * aiming at targets chosen by the Targeting component on the targetFinder part. A held grab pushes
 * the hand toward its target; once a hinge joint is on the hand, it lifts instead. Dropping the
 * grab destroys those joints. A punch runs on its own timer through wind-up, strike and recovery,
 * then clears Player's punch flag itself.
 */
using UnityEngine;

public class PunchAndGrab : MonoBehaviour {
	
	private Player player;
	private Targeting targeting;
	
	/// <summary>
	/// Seconds into the current punch for each hand, advanced each physics step only while the
	/// matching punch flag is set.
	/// </summary>
	private float leftTimer;
	private float rightTimer;
	
	void Start () {
		player = gameObject.GetComponent<Player>();
		targeting = player.part["targetFinder"].GetComponent<Targeting>();
	}
	
	void FixedUpdate () {
		if (player.leftGrab) {
			Grab (player.part["leftHand"]);
		}
		
		if (player.rightGrab) {
			Grab (player.part["rightHand"]);
		}
		
		// LetGo runs on every step without a grab, so any hinge joint on a free hand is removed.
		if (player.leftGrab == false) {
			LetGo(player.part["leftHand"]);
		}
		
		if (player.rightGrab == false) {
			LetGo(player.part["rightHand"]);
		}
		
		if (player.taunt) {
			Taunt();
		}
		
		if (player.leftPunch) {
			leftTimer += Time.deltaTime;
			Punch(player.part["leftArm"], player.part["leftForarm"], player.part["leftHand"], leftTimer);
		}
		
		if (player.rightPunch) {
			rightTimer += Time.deltaTime;
			Punch(player.part["rightArm"], player.part["rightForarm"], player.part["rightHand"], rightTimer);
		}	
	}
	
	void Punch (Transform arm, Transform forarm, Transform hand, float timer) {
		// Wind-up, up to 0.2 seconds: the forearm is pulled back against the chest's facing and
		// the hand is pushed up and forward.
		if (timer <= 0.2f) {
			forarm.rigidbody.AddForce(-player.part["chest"].forward*30, ForceMode.Impulse);
			hand.rigidbody.AddForce(player.part["chest"].up+player.part["chest"].forward*20, ForceMode.Impulse);
		}
		
		// Strike, between 0.2 and 0.4: the hand is tagged harmful and driven at the punch target's
		// bounds center, or at a point ahead of and above the chest, while arm and forearm are
		// pushed the other way; from 0.4 to 0.6 no force is added.
		if (timer > 0.2f && timer < 0.4f) {
			hand.rigidbody.tag = "Body Part (Harmful)";
			Vector3 punch;
			if (targeting.punchTarget != null) {
				punch = (targeting.punchTarget.renderer.bounds.center - hand.position).normalized;
			} else {
				punch = (player.part["chest"].position + player.part["chest"].forward + player.part["chest"].up/2 - hand.position).normalized;
			}
			forarm.rigidbody.AddForce(-punch*30, ForceMode.Impulse);
			arm.rigidbody.AddForce(-punch*30, ForceMode.Impulse);
			hand.rigidbody.AddForce(punch*80, ForceMode.Impulse);
		}
		
		// Recovery ends at 0.6: the tag is restored, and the hand's name picks which flag and
		// timer to reset.
		if (timer >= 0.6f) {
			hand.rigidbody.tag = "Body Part";
			
			if (hand.name == "leftHand") {
				player.leftPunch = false;
				leftTimer = 0;
			}
			
			if (hand.name == "rightHand") {
				player.rightPunch = false;
				rightTimer = 0;
			}
		}
	}
	
	void Grab (Transform hand) {
		// Without a hinge joint, the hand reaches toward the grab target, or straight ahead of the
		// chest when there is none.
		if (hand.GetComponent<HingeJoint>() == null) {
			if (targeting.grabTarget != null) {
				hand.rigidbody.AddForce ((targeting.grabTarget.renderer.bounds.center - hand.position).normalized*4, ForceMode.Impulse);
			} else {
				hand.rigidbody.AddForce (player.part["chest"].forward*2, ForceMode.Impulse);
			}
		} 
		
		// With a joint, lifting pushes the hand up and the chest down: one hand lifting gets 20,
		// and with both lifting each hand gets 40, 80 on the chest in all.
		if (hand.GetComponent<HingeJoint>() != null) {
			if (hand.name == "leftHand") {
				if (player.leftLift == true && player.rightLift == false) {
					hand.rigidbody.AddForce (Vector3.up*20, ForceMode.Impulse);
					player.part["chest"].rigidbody.AddForce (-Vector3.up*20, ForceMode.Impulse);
				}
				
				if (player.leftLift == true && player.rightLift == true) {
					hand.rigidbody.AddForce (Vector3.up*40, ForceMode.Impulse);
					player.part["chest"].rigidbody.AddForce (-Vector3.up*40, ForceMode.Impulse);
				}
			}
			if (hand.name == "rightHand") {
				if (player.leftLift == false && player.rightLift == true) {
					hand.rigidbody.AddForce (Vector3.up*20, ForceMode.Impulse);
					player.part["chest"].rigidbody.AddForce (-Vector3.up*20, ForceMode.Impulse);
				}
				
				if (player.leftLift == true && player.rightLift == true) {
					hand.rigidbody.AddForce (Vector3.up*40, ForceMode.Impulse);
					player.part["chest"].rigidbody.AddForce (-Vector3.up*40, ForceMode.Impulse);
				}
			}
		}
	}
	
	void Taunt () {
		// Hands busy punching or grabbing sit out; with both hands free, the chest's sideways
		// pushes cancel and only 4 units downward remain.
		if (player.taunt) {
			if (player.leftPunch == false && player.leftGrab == false) {
				player.part["leftHand"].rigidbody.AddForce(player.part["chest"].up*4, ForceMode.Impulse);
				player.part["leftForarm"].rigidbody.AddForce (-player.part["chest"].right*2, ForceMode.Impulse);
				player.part["chest"].rigidbody.AddForce (player.part["chest"].right*2, ForceMode.Impulse);
				player.part["chest"].rigidbody.AddForce (-Vector3.up*2, ForceMode.Impulse);
			}
			
			if (player.rightPunch == false && player.rightGrab == false) {
				player.part["rightHand"].rigidbody.AddForce(player.part["chest"].up*4, ForceMode.Impulse);
				player.part["rightForarm"].rigidbody.AddForce(player.part["chest"].right*2, ForceMode.Impulse);
				player.part["chest"].rigidbody.AddForce(-player.part["chest"].right*2, ForceMode.Impulse);
				player.part["chest"].rigidbody.AddForce(-Vector3.up*2, ForceMode.Impulse);
			}
		}
	}
	
	void LetGo (Transform hand) {
		HingeJoint[] joints = hand.GetComponents<HingeJoint>();
		foreach (HingeJoint joint in joints) {
			Destroy (joint);
		}
	}
}
