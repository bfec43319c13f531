/*
 * Drives one hand of a ragdoll player. Holding that side's bumper or trigger past a short delay
 * makes the hand grab, and releasing it sooner throws a punch. Update reads the input of the root
 * PlayerController's device and sets the grabbing and punching flags. FixedUpdate turns those
 * flags into impulses on the arm bodies, for reaching, climbing and a three-phase punch. While
 * grabbing, OnCollisionEnter attaches a locked HingeJoint to whatever the hand touches. The grip
 * ends when the button is released, when the player is unconscious or dead, or when the joint
 * breaks.
 */
using UnityEngine;
using InControl;

public class Grab : MonoBehaviour {

	/// <summary>
	/// Found at the root in Start, and every other method reads it.
	/// </summary>
	private PlayerController player;
	private bool unconscious;
	private bool grabbing;
	private bool punching;
	private bool holdingSomething;
	/// <summary>
	/// Seconds the current press has lasted, reset on release; a 0.15 s tap ends with 0.15 &lt;=
	/// 0.2 and punches, while a 0.3 s hold passes 0.2 and grabs.
	/// </summary>
	private float buttonTimer;
	private float delay = 0.2f;
	/// <summary>
	/// Seconds since the punch began, counted in FixedUpdate: up to 0.2 is the wind-up, 0.2 to 0.4
	/// the strike, and from 0.5 the reset.
	/// </summary>
	private float punchTimer;
	/// <summary>
	/// Chosen during the wind-up and cleared when the punch ends.
	/// </summary>
	private Transform target;


	void Start () {	
		Transform root = transform.root;
		player = root.GetComponent<PlayerController>();	
	}

	void Update () {
		// In any other state the else branch drops the grip every frame.
		if (player.playerState != PlayerController.state.unconscious && player.playerState != PlayerController.state.dead){
			// The object's name picks which hand's buttons this instance reads; on any other
			// segment neither branch runs and input is ignored.
			if (gameObject.transform.name == "left_arm_lower_hand" || gameObject.transform.name == "left_arm_lower_fingers"){	
				if (InputManager.Devices[player.playerNumber].LeftBumper || InputManager.Devices[player.playerNumber].LeftTrigger){
					buttonTimer += Time.deltaTime;
					if (buttonTimer > delay){
						grabbing = true;
					}
				}

				// WasReleased is true only on the frame of release, so each press is judged once.
				if (InputManager.Devices[player.playerNumber].LeftBumper.WasReleased || InputManager.Devices[player.playerNumber].LeftTrigger.WasReleased){
					if (buttonTimer <= delay){
						punching = true;
					}else {			
						grabbing = false;
						holdingSomething = false;
						// Removing the joint frees the hand from what it held.
						Destroy(GetComponent<HingeJoint>());
					}
					// Resetting here makes the next press time from zero.
					buttonTimer = 0;
				}
			}

			if (gameObject.transform.name == "right_arm_lower_hand" || gameObject.transform.name == "right_arm_lower_fingers"){	

				if (InputManager.Devices[player.playerNumber].RightBumper || InputManager.Devices[player.playerNumber].RightTrigger){
					buttonTimer += Time.deltaTime;
					if (buttonTimer > delay){
						grabbing = true;
					}
				}

				if (InputManager.Devices[player.playerNumber].RightBumper.WasReleased || InputManager.Devices[player.playerNumber].RightTrigger.WasReleased){
					if (buttonTimer <= delay){
						punching = true;
					}else {
						grabbing = false;
						holdingSomething = false;
						Destroy(GetComponent<HingeJoint>());
					}
					buttonTimer = 0;
				}
			}
		}else {
			grabbing = false;
			holdingSomething = false;
			Destroy(GetComponent<HingeJoint>());
		}
	}

	/// <summary>
	/// Forces are applied here in fixed physics steps, driven by flags that Update sets.
	/// </summary>
	void FixedUpdate () {
	
		if (gameObject.transform.name == "left_arm_lower_hand" || gameObject.transform.name == "left_arm_lower_fingers"){
			if (grabbing){		
				// Climbing: the hand is pushed along the torso's up while the ball is pushed the
				// opposite way, and Action3 doubles the impulse from 10 to 20.
				if (holdingSomething && player.onGround){
					if (InputManager.Devices[player.playerNumber].Action3.IsPressed){
						player.leftArmLowerHand.rigidbody.AddForce(player.torsoUpper.up * 20, ForceMode.Impulse);
						player.ball.rigidbody.AddForce(-player.torsoUpper.up * 20, ForceMode.Impulse);
					}else {
						player.leftArmLowerHand.rigidbody.AddForce(player.torsoUpper.up * 10, ForceMode.Impulse);
						player.ball.rigidbody.AddForce(-player.torsoUpper.up * 10, ForceMode.Impulse);
					}
				}
				// Opposite impulses on the upper arm and the hand stretch the arm out in front.
				player.leftArmUpper.rigidbody.AddForce(-player.torsoUpper.forward * 5, ForceMode.Impulse);
				player.leftArmLowerHand.rigidbody.AddForce(player.torsoUpper.forward * 5, ForceMode.Impulse);
			}

			if (punching){			
				punchTimer += Time.deltaTime;
				if (punchTimer <= 0.2f){
					player.leftArmLower.rigidbody.AddForce(-player.torsoUpper.forward * 30, ForceMode.Impulse);
					// Multiplication binds first, so the hand gets torso up plus 20 times torso
					// forward.
					player.leftArmLowerHand.rigidbody.AddForce(player.torsoUpper.up + player.torsoUpper.forward * 20, ForceMode.Impulse);						
					// This re-runs each wind-up step and picks the nearest Target-tagged object.
					// It must sit on another root, not one tagged NotPlayer, and lie within 90
					// degrees of torso forward. If none qualifies, target keeps its value, which
					// is null after a finished punch.
					GameObject[] targets = GameObject.FindGameObjectsWithTag("Target");
					float dist = Mathf.Infinity;
					for (int i = 0; i < targets.Length; i++){						
						float currentDistance = Vector3.Distance(targets[i].transform.position, player.torsoUpper.position);
						if (currentDistance < dist && targets[i].transform.root != transform.root && targets[i].transform.root.tag != "NotPlayer"){
							float angle = Vector3.Angle((targets[i].transform.position - player.torsoUpper.position), player.torsoUpper.forward);
							if (angle < 90){
								dist = currentDistance;
								target = targets[i].transform;
							}
						}
					}
				}

				// The hand and fingers are tagged harmful only during the strike window.
				if (punchTimer > 0.2f && punchTimer < 0.4f){
					player.leftArmLowerHand.rigidbody.tag = "Body Part (Harmful)";
					player.leftArmLowerFingers.rigidbody.tag = "Body Part (Harmful)";

					float dist = Mathf.Infinity;

					if (target != null){
						// The distance uses the target's renderer bounds centre, so the target
						// needs a renderer.
						dist = Vector3.Distance(target.renderer.bounds.center, player.torsoUpper.position);
					}

					// A target within 2 units draws the hand 100 toward its centre, with the upper
					// arm pushed 90 the other way; otherwise the strike goes straight forward, 60
					// and 50.
					if (target != null && dist < 2) {
						player.leftArmUpper.rigidbody.AddForce(-(target.renderer.bounds.center - player.leftArmLowerHand.position).normalized * 90, ForceMode.Impulse);
						player.leftArmLowerHand.rigidbody.AddForce((target.renderer.bounds.center - player.leftArmLowerHand.position).normalized * 100, ForceMode.Impulse);
					}else {
						player.leftArmUpper.rigidbody.AddForce(-player.torsoUpper.forward * 50, ForceMode.Impulse);
						player.leftArmLowerHand.rigidbody.AddForce(player.torsoUpper.forward * 60, ForceMode.Impulse);
					}
				}

				// Between 0.4 and 0.5 no force is applied, so the arm falls back before the tags
				// reset.
				if (punchTimer >= 0.5f){
					punching = false;
					punchTimer = 0;
					player.leftArmLowerHand.rigidbody.tag = "Untagged";
					player.leftArmLowerFingers.rigidbody.tag = "Untagged";
					target = null;
				}
			}
		}

		// This mirrors the left-hand block using the right arm's bodies.
		if (gameObject.transform.name == "right_arm_lower_hand" || gameObject.transform.name == "right_arm_lower_fingers"){			
			if (grabbing){		
				if (holdingSomething && player.onGround){
					if (InputManager.Devices[player.playerNumber].Action3.IsPressed){
						player.rightArmLowerHand.rigidbody.AddForce(player.torsoUpper.up * 20, ForceMode.Impulse);
						player.ball.rigidbody.AddForce(-player.torsoUpper.up * 20, ForceMode.Impulse);
					}else {
						player.rightArmLowerHand.rigidbody.AddForce(player.torsoUpper.up * 10, ForceMode.Impulse);
						player.ball.rigidbody.AddForce(-player.torsoUpper.up * 10, ForceMode.Impulse);
					}
				}
				player.rightArmUpper.rigidbody.AddForce(-player.torsoUpper.forward * 5, ForceMode.Impulse);
				player.rightArmLowerHand.rigidbody.AddForce(player.torsoUpper.forward * 5, ForceMode.Impulse);
			}

			if (punching){			
				punchTimer += Time.deltaTime;
				if (punchTimer <= 0.2f){
					player.rightArmLower.rigidbody.AddForce(-player.torsoUpper.forward * 30, ForceMode.Impulse);
					player.rightArmLowerHand.rigidbody.AddForce(player.torsoUpper.up + player.torsoUpper.forward * 20, ForceMode.Impulse);						
					GameObject[] targets = GameObject.FindGameObjectsWithTag("Target");
					float dist = Mathf.Infinity;
					for (int i = 0; i < targets.Length; i++){						
						float currentDistance = Vector3.Distance(targets[i].transform.position, player.torsoUpper.position);
						if (currentDistance < dist && targets[i].transform.root != transform.root && targets[i].transform.root.tag != "NotPlayer"){
							float angle = Vector3.Angle((targets[i].transform.position - player.torsoUpper.position), player.torsoUpper.forward);
							if (angle < 90){
								dist = currentDistance;
								target = targets[i].transform;
							}
						}
					}
				}

				if (punchTimer > 0.2f && punchTimer < 0.4f){
					player.rightArmLowerHand.rigidbody.tag = "Body Part (Harmful)";
					player.rightArmLowerFingers.rigidbody.tag = "Body Part (Harmful)";

					float dist = Mathf.Infinity;

					if (target != null){
						dist = Vector3.Distance(target.renderer.bounds.center, player.torsoUpper.position);
					}

					if (target != null && dist < 2) {
						player.rightArmUpper.rigidbody.AddForce(-(target.renderer.bounds.center - player.rightArmLowerHand.position).normalized * 90, ForceMode.Impulse);
						player.rightArmLowerHand.rigidbody.AddForce((target.renderer.bounds.center - player.rightArmLowerHand.position).normalized * 100, ForceMode.Impulse);
					}else {
						player.rightArmUpper.rigidbody.AddForce(-player.torsoUpper.forward * 50, ForceMode.Impulse);
						player.rightArmLowerHand.rigidbody.AddForce(player.torsoUpper.forward * 60, ForceMode.Impulse);
					}
				}

				if (punchTimer >= 0.5f){
					punching = false;
					punchTimer = 0;
					player.rightArmLowerHand.rigidbody.tag = "Untagged";
					player.rightArmLowerFingers.rigidbody.tag = "Untagged";
					target = null;
				}
			}
		}
	}

	/// <summary>
	/// A grip forms only on contact with another root, only while grabbing, and only when nothing
	/// is held yet. Limits of 0 to 0 lock the hinge, so it acts as a rigid grip. A null
	/// connectedBody anchors the hand to the world. A pull past 150 snaps the joint and calls
	/// OnJointBreak.
	/// </summary>
	void OnCollisionEnter (Collision collision) {
		if (transform.root != collision.transform.root){
			if (grabbing){
				if (!holdingSomething){
					holdingSomething = true;
					HingeJoint joint = gameObject.AddComponent<HingeJoint>();

					JointLimits limits = joint.limits;
					limits.min = 0;
					limits.max = 0;
					joint.limits = limits;
					joint.useLimits = true;

					if (collision.rigidbody){
						Debug.Log("Attaching to Rigidbody");
						joint.connectedBody = collision.rigidbody;
						joint.breakForce = 150;
					}else {
						Debug.Log("Attaching to World");
						joint.connectedBody = null;
						joint.breakForce = 150;
					}
				}
			}
		}
	}

	/// <summary>
	/// A grip that snaps lets go, so the hand stops climbing and can grip again.
	/// </summary>
	void OnJointBreak (float breakForce) {
		holdingSomething = false;
	}
}
