/*
 * Drives one ragdoll player. Each frame, Update reads this player's gamepad from InControl, turns
 * the stick into a camera-relative direction, regenerates health and picks a state. FixedUpdate
 * then applies physics forces for that state through PoseController. CollisionCheck receives
 * contacts tagged "Enter", "Stay" or "Exit"; it subtracts impact damage, can knock the player out,
 * and sets onGround, which Update reads on the next frame. The two loops share startJump for the
 * jump impulse and jointForce for how hard the posture forces hold the body upright.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour {

	/// <summary>
	/// Awake reads this once, so it only matters if set before the object wakes; it then switches
	/// the ball's rigidbody to cone friction.
	/// </summary>
	public bool frictionModel;

	private PoseController poseController;
	private CollisionController collisionController;

	/// <summary>
	/// Indexes InControl.InputManager.Devices in both update loops, so at least playerNumber + 1
	/// devices must exist. It also picks the colour and names the object.
	/// </summary>
	public int playerNumber;
	public state playerState;

	private Color playerColour = Color.grey;

	/// <summary>
	/// Awake copies the inspector value into maxHealth. Update then regenerates health up to that
	/// cap, and CollisionCheck clamps it at 0 after damage.
	/// </summary>
	public float health = 100f;
	private float maxHealth;
	/// <summary>
	/// Seconds since damage was last shown. The bar is visible while this is below 3, so starting
	/// at 3 keeps it hidden until the first hit.
	/// </summary>
	private float healthTimer = 3f;

	public GameObject healthBarPrefab;
	private GameObject healthBar;

	public float movementSpeed = 30f;
	public float movementThreshold = 0.5f;
	public float jumpStrength = 500f;
	/// <summary>
	/// Sets the strength of the Straighten forces. It is zeroed while falling or unconscious and
	/// climbs back at 50 per second, so the default 100 takes 2 seconds to restore.
	/// </summary>
	public float jointForce = 100f;
	private bool startJump;
	/// <summary>
	/// Counts airborne time before maxFallTime. Once it passes 0.2 s, a standing or running player
	/// switches to the matching jump state even without a jump press.
	/// </summary>
	private float noGroundTimer = 0f;

	private float maxJointForce;

	public bool onGround, inWater, killingBlow;
	private float jumpTimer = 0f;
	/// <summary>
	/// Reset by ground contact in CollisionCheck; once it exceeds maxFallTime, the player goes
	/// limp.
	/// </summary>
	private float fallTimer = 0f;
	public float maxFallTime = 1f;

	/// <summary>
	/// Seconds left unconscious; Update counts it down and then moves the player to falling.
	/// </summary>
	public float knockoutTimer;

	/// <summary>
	/// Camera-relative movement from the left stick, never longer than 1; FixedUpdate uses it to
	/// aim the body and move.
	/// </summary>
	public Vector3 direction;

	public bool showColliders;
	private bool debugToggle;
	private int colourPicker;
	public AudioClip hurtSound;

	/// <summary>
	/// Awake fills these from children under "skin". Transform.Find returns null for a missing
	/// path, and later rigidbody, collider and renderer accesses expect every one to exist.
	/// </summary>
	[HideInInspector]
	public Transform skin;
	[HideInInspector]
	public Transform ball;
	[HideInInspector]
	public Transform head;
	[HideInInspector]
	public Transform torsoUpper;
	[HideInInspector]
	public Transform torsoLower;
	[HideInInspector]
	public Transform leftArmUpper;
	[HideInInspector]
	public Transform leftArmLower;
	[HideInInspector]
	public Transform leftArmLowerHand;
	[HideInInspector]
	public Transform leftArmLowerFingers;
	[HideInInspector]
	public Transform rightArmUpper;
	[HideInInspector]
	public Transform rightArmLower;
	[HideInInspector]
	public Transform rightArmLowerHand;
	[HideInInspector]
	public Transform rightArmLowerFingers;
	[HideInInspector]
	public Transform leftLegUpper;
	[HideInInspector]
	public Transform leftLegLower;
	[HideInInspector]
	public Transform rightLegUpper;
	[HideInInspector]
	public Transform rightLegLower;

	/// <summary>
	/// Both leg counters step through MoveLimb poses 0–5 each time walkCycleTimer runs out. They
	/// are kept three poses apart so the legs alternate.
	/// </summary>
	private float walkCycleTimer = 0f;
	private int leftLimbPosition = 0;
	private int rightLimbPosition = 0;

	/// <summary>
	/// FixedUpdate applies forces only for standing, running, standingJump, runningJump and
	/// falling. Dead stops all of Update's logic.
	/// </summary>
	public enum state {
		standing,
		walking,
		running,
		crouching,
		crawling,
		standingJump,
		runningJump,
		falling,
		swimming,
		unconscious,
		dead
	}

	private float deadTimer = 0f;

	// Use this for initialization
	void Awake() {
		//controllers
		poseController = new PoseController();
		//controllers

		//skin
		skin = transform.Find("skin");
		//skin

		//body
		ball = transform.Find("skin/ball");
		head = transform.Find("skin/head");
		torsoUpper = transform.Find("skin/torso_upper");
		torsoLower = transform.Find("skin/torso_lower");
		leftArmUpper = transform.Find("skin/left_arm_upper");
		leftArmLower = transform.Find("skin/left_arm_lower");
		leftArmLowerHand = transform.Find("skin/left_arm_lower_hand");
		leftArmLowerFingers = transform.Find("skin/left_arm_lower_fingers");
		rightArmUpper = transform.Find("skin/right_arm_upper");
		rightArmLower = transform.Find("skin/right_arm_lower");
		rightArmLowerHand = transform.Find("skin/right_arm_lower_hand");
		rightArmLowerFingers = transform.Find("skin/right_arm_lower_fingers");
		leftLegUpper = transform.Find("skin/left_leg_upper");
		leftLegLower = transform.Find("skin/left_leg_lower");
		rightLegUpper = transform.Find("skin/right_leg_upper");
		rightLegLower = transform.Find("skin/right_leg_lower");
		//body

		//settings
		skin.renderer.material.color = playerColour;
		// Unity's default angular velocity cap is low. Raising it to movementSpeed (30 by default)
		// lets the running torque spin the ball faster.
		ball.rigidbody.maxAngularVelocity = movementSpeed;
		
		// Stops the rolling ball from colliding with the player's own lower torso and legs.
		Physics.IgnoreCollision(ball.collider, torsoLower.collider);
		Physics.IgnoreCollision(ball.collider, leftLegUpper.collider);
		Physics.IgnoreCollision(ball.collider, leftLegLower.collider);
		Physics.IgnoreCollision(ball.collider, rightLegUpper.collider);
		Physics.IgnoreCollision(ball.collider, rightLegLower.collider);
		if (frictionModel) {
			ball.rigidbody.useConeFriction = true;
		}
		maxHealth = health;
		// Places the bar half a unit above the head's centre; UpdateHealthBar keeps it there while
		// it is visible.
		healthBar = Instantiate(healthBarPrefab, head.renderer.bounds.center + Vector3.up / 2, Quaternion.identity) as GameObject;
		maxJointForce = jointForce;
		transform.name = "Player " + playerNumber;
		// Must come after the part lookups, because it recolours every part.
		SetPlayerColour(playerNumber);
		//settings
	}

	void Update() {
		UpdateHealthBar();

		// Regenerates 4 health per second; at 60 fps that is about 0.067 per frame. Reaching full
		// health retags the head as "Target".
		if (health > 0f && playerState != state.dead) {
			health += Time.deltaTime * 4;
			if (health >= maxHealth) {
				health = maxHealth;
				head.tag = "Target";
			}
		}
		else {
			// Zero health does not kill. Health is reset to 1 and the player is knocked out for 10
			// seconds, after which regeneration resumes.
			if (playerState != state.dead) {
				health = 1f;
				playerState = state.unconscious;
				knockoutTimer = 10f;
			}
		}

		if (playerState != state.dead) {
			if (playerState != state.unconscious) {
				// Stiffness recovers only outside the falling state; any overshoot past the cap is
				// clamped.
				if (jointForce < maxJointForce && playerState != state.falling) {
					jointForce += Time.deltaTime * 50f;
				}
				else if (jointForce >= maxJointForce) {
					jointForce = maxJointForce;
				}

				// Flattening the camera's forward onto the ground keeps camera pitch from changing
				// speed. v3_Right is that vector turned 90 degrees, e.g. forward (0,0,1) gives
				// right (1,0,0). A camera looking straight down flattens to zero, which gives no
				// movement.
				Vector3 v3_Forward = Camera.main.transform.TransformDirection(Vector3.forward);
				v3_Forward.y = 0;
				v3_Forward = v3_Forward.normalized;

				Vector3 v3_Right = new Vector3(v3_Forward.z, 0, -v3_Forward.x);

				float h = InControl.InputManager.Devices[playerNumber].LeftStickX;
				float v = InControl.InputManager.Devices[playerNumber].LeftStickY;

				// A full diagonal stick gives a length of about 1.41; normalizing keeps diagonal
				// movement no faster than straight movement.
				direction = h * v3_Right + v * v3_Forward;
				if (direction.sqrMagnitude > 1f) {
					direction = direction.normalized;
				}

				// Touching ground ends a jump, returning to the state it came from.
				if (onGround) {
					if (playerState == state.standingJump) {
						playerState = state.standing;
					}
					if (playerState == state.runningJump) {
						playerState = state.running;
					}

					// Both axes inside ±movementThreshold (0.5 by default) means standing. This
					// also restarts the walk cycle and randomly picks which leg leads, three poses
					// ahead of the other.
					if (InControl.InputManager.Devices[playerNumber].LeftStickX < movementThreshold &&
					    InControl.InputManager.Devices[playerNumber].LeftStickX > -movementThreshold &&
					    InControl.InputManager.Devices[playerNumber].LeftStickY < movementThreshold &&
					    InControl.InputManager.Devices[playerNumber].LeftStickY > -movementThreshold) {

						walkCycleTimer = 0f;
						if (Random.Range(0, 2) == 0) {
							leftLimbPosition = 0;
							rightLimbPosition = 3;
						}
						else {
							leftLimbPosition = 3;
							rightLimbPosition = 0;
						}
						playerState = state.standing;
					}
					else {
						playerState = state.running;
					}

					// startJump is consumed by FixedUpdate, which applies the impulse once
					// whichever frame rate Update runs at; until then each Update keeps the jump.
					if (InControl.InputManager.Devices[playerNumber].Action1.WasPressed || startJump) {
						startJump = true;
						// Only these two jump states can follow, because the state was just set to
						// standing or running above.
						if (playerState == state.standing) {
							playerState = state.standingJump;
						}
						if (playerState == state.running) {
							playerState = state.runningJump;
						}
					}
				}
				else {
					if (inWater) {
					}
					else {

						// After maxFallTime (1 s by default) the player goes limp. Before that,
						// noGroundTimer only advances while this branch runs.
						fallTimer += Time.deltaTime;
						if (fallTimer > maxFallTime) {
							playerState = state.falling;
							jointForce = 0f;
						}
						else {
							noGroundTimer += Time.deltaTime;
							if (noGroundTimer > 0.2f) {
								if (playerState == state.standing) {
									playerState = state.standingJump;
								}
								if (playerState == state.running) {
									playerState = state.runningJump;
								}
							}
						}
					}
				}
			}
			else {
				// Waking leads to falling rather than standing, so the player lands limp.
				// Stiffness returns only once ground contact moves it back to standing or running.
				jointForce = 0f;
				knockoutTimer -= Time.deltaTime;
				if (knockoutTimer <= 0f) {
					knockoutTimer = 0f;
					playerState = state.falling;
				}
			}
		}
	}

	/// <summary>
	/// Time.deltaTime here is the fixed step. States without a case, including unconscious and
	/// dead, get no added forces, and the ball keeps its last freezeRotation setting.
	/// </summary>
	void FixedUpdate() {
		Vector3 upAxis = Vector3.up;
		switch(playerState) {
		// Pulls torso and leg segments apart vertically to hold them upright and turns head and
		// torso toward direction. Freezing the ball stops the player rolling.
		case state.standing:
			poseController.Straighten(torsoUpper, torsoLower, upAxis, jointForce);
			poseController.Straighten(leftLegUpper, leftLegLower, upAxis, jointForce);
			poseController.Straighten(rightLegUpper, rightLegLower, upAxis, jointForce);
			poseController.PointAtVector(head, direction);
			poseController.PointAtVector(torsoUpper, direction);
			poseController.PointAtVector(torsoLower, direction);
			ball.rigidbody.freezeRotation = true;
			break;
		case state.running:
			poseController.Straighten(torsoUpper, torsoLower, upAxis, jointForce);
			poseController.PointAtVector(head, direction);
			poseController.PointAtVector(torsoUpper, direction);
			poseController.PointAtVector(torsoLower, direction);

			// Every 0.1 s both legs advance one pose, so the six poses make a stride of about 0.6
			// s.
			if (walkCycleTimer > 0f) {
				walkCycleTimer -= Time.deltaTime;
			}
			else {
				walkCycleTimer = 0.1f;
				leftLimbPosition++;
				rightLimbPosition++;
			}
			if (leftLimbPosition >= 6) {
				leftLimbPosition = 0;
			}
			if (rightLimbPosition >= 6) {
				rightLimbPosition = 0;
			}
			poseController.MoveLimb(torsoUpper, leftLegUpper, leftLegLower, leftLimbPosition);
			poseController.MoveLimb(torsoUpper, rightLegUpper, rightLegLower, rightLimbPosition);

			ball.rigidbody.freezeRotation = false;
			// Torque about the axis perpendicular to direction rolls the ball along it. For
			// example, direction (0,0,1) gives torque (30,0,0), which rolls the ball toward +z.
			ball.rigidbody.AddTorque(new Vector3(direction.z, 0f, -direction.x) * movementSpeed, ForceMode.VelocityChange);
			break;
		case state.standingJump:
			// The impulse fires once, on the first physics step with startJump set, and is then
			// cleared.
			if (startJump) {
				torsoUpper.rigidbody.AddForce(torsoUpper.up * jumpStrength, ForceMode.VelocityChange);
				startJump = false;
			}

			poseController.Straighten(torsoUpper, torsoLower, upAxis, jointForce);
			poseController.PointAtVector(head, direction);
			poseController.PointAtVector(torsoUpper, direction);
			poseController.PointAtVector(torsoLower, direction);

			// Spinning the upper and lower segments opposite ways about the torso's right axis
			// tucks the legs.
			leftLegUpper.rigidbody.AddTorque(-torsoUpper.right, ForceMode.VelocityChange);
			leftLegLower.rigidbody.AddTorque( torsoUpper.right, ForceMode.VelocityChange);
			rightLegUpper.rigidbody.AddTorque(-torsoUpper.right, ForceMode.VelocityChange);
			rightLegLower.rigidbody.AddTorque( torsoUpper.right, ForceMode.VelocityChange);

			ball.rigidbody.freezeRotation = true;

			// Any nonzero stick value steers, even inside the movement dead zone. Each physics
			// step adds up to 5 units per second.
			if (InControl.InputManager.Devices[playerNumber].LeftStickX != 0f ||
			    InControl.InputManager.Devices[playerNumber].LeftStickY != 0f) {
				torsoUpper.rigidbody.AddForce(direction * 5f, ForceMode.VelocityChange);
			}
			break;
		case state.runningJump:
			if (startJump) {
				torsoUpper.rigidbody.AddForce(torsoUpper.up * jumpStrength, ForceMode.VelocityChange);
				startJump = false;
			}

			poseController.Straighten(torsoUpper, torsoLower, upAxis, jointForce);
			poseController.PointAtVector(head, direction);
			poseController.PointAtVector(torsoUpper, direction);
			poseController.PointAtVector(torsoLower, direction);
			ball.rigidbody.freezeRotation = true;

			// Unlike the standing jump, this always pushes along direction, and the stride runs
			// slower at 0.15 s per pose.
			torsoUpper.rigidbody.AddForce(direction * 5f, ForceMode.VelocityChange);

			if (walkCycleTimer > 0f) {
				walkCycleTimer -= Time.deltaTime;
			}
			else {
				walkCycleTimer = 0.15f;
				leftLimbPosition++;
				rightLimbPosition++;
			}
			if (leftLimbPosition >= 6) {
				leftLimbPosition = 0;
			}
			if (rightLimbPosition >= 6) {
				rightLimbPosition = 0;
			}
			poseController.MoveLimb(torsoUpper, leftLegUpper, leftLegLower, leftLimbPosition);
			poseController.MoveLimb(torsoUpper, rightLegUpper, rightLegLower, rightLimbPosition);

			break;
		case state.falling:
			// Only steering remains, with the head turned at half strength.
			if (InControl.InputManager.Devices[playerNumber].LeftStickX != 0f ||
			    InControl.InputManager.Devices[playerNumber].LeftStickY != 0f) {
				poseController.PointAtVector(head, direction / 2);
				torsoUpper.rigidbody.AddForce(direction * 5f, ForceMode.VelocityChange);
			}
			break;
		}
	}

	/// <summary>
	/// Contacts with the player's own hierarchy, or with no contact points, are ignored. Any other
	/// type string only computes the force.
	/// </summary>
	public void CollisionCheck(string collisionType, Collision collision) {
		if (collision.transform.root.gameObject != transform.root.gameObject && collision.contacts.Length != 0) {
			// Force is the relative velocity along the contact normal times the other body's mass
			// over 100, using mass 10 for bodies without a rigidbody. For example, mass 50 at 20
			// along the normal gives 10.
			float speed = collision.relativeVelocity.magnitude;
			float mass;
			float force = 0f;
			if (collision.rigidbody) {
				mass = collision.rigidbody.mass;
				force = Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity) * collision.rigidbody.mass / 100f;

				// For example, a 5 kg harmful part at 12 along the normal gives force 0.6 × 10 = 6
				// and speed 24.
				if (collision.rigidbody.tag == "Body Part (Harmful)") {
					speed *= 2f;
					force *= 10f;
				}
			}
			else {
				mass = 10f;
				force = Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity) * mass / 100f;
			}

			// The hit part on this player decides the damage threshold and whether the contact
			// counts as ground.
			Transform collider = collision.contacts[0].thisCollider.transform;
			switch(collisionType) {
			case "Enter":
				// Head hits count from speed 10 with doubled damage. Force 10 or more after
				// doubling knocks the player out for Mathf.Round(force / 6) seconds, e.g. 18 gives
				// 3.
				if (speed >= 10f && collider == head) {
					if (playerState == state.falling || playerState == state.unconscious) {
						force *= 2f;
					}
					else {
						force *= 2f;
					}
					health -= force;
					if (health < 0) {
						health = 0;
					}
					StartCoroutine(ShowDamage(collider));
					if (force >= 10f) {
						knockoutTimer = Mathf.Round(force / 6f);
						playerState = state.unconscious;
					}
				}
				// Other parts need speed 15 and take double damage only while already falling or
				// unconscious. Ball hits do not show the bar.
				if (speed >= 15f && collider != head) {
					if (playerState == state.falling || playerState == state.unconscious) {
						force *= 2f;
					}
					health -= force;
					if (health < 0) {
						health = 0;
					}
					if (collider != ball) {
						StartCoroutine(ShowDamage(collider));
					}
					if (force >= 15f) {
						knockoutTimer = Mathf.Round(force / 6f);
						playerState = state.unconscious;
					}
				}

				// A ball or lower-leg contact grounds the player and resets both air timers.
				// "Stay" repeats this each physics step, and "Exit" clears only onGround.
				if (collider == ball ||
				    collider == leftLegLower ||
				    collider == rightLegLower) {
					onGround = true;
					fallTimer = 0f;
					noGroundTimer = 0f;
				}
				break;
			case "Stay":
				if (collider == ball ||
				    collider == leftLegLower ||
				    collider == rightLegLower) {
					onGround = true;
					fallTimer = 0f;
					noGroundTimer = 0f;
				}
				break;
			case "Exit":
				if (collider == ball ||
				    collider == leftLegLower ||
				    collider == rightLegLower) {
					onGround = false;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Its effect is resetting healthTimer, which makes UpdateHealthBar show the bar for the next 3
	/// seconds.
	/// </summary>
	IEnumerator ShowDamage(Transform part) {
		healthTimer = 0f;
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// Numbers 0–7 pick a preset; any other number keeps the current colour. Reading
	/// renderer.material gives each object its own material copy, so players are coloured
	/// independently.
	/// </summary>
	private void SetPlayerColour(int number) {
		switch (number) {
		case 0:
			playerColour = new Color(0.49f, 0.24f, 0.24f);
			break;
		case 1:
			playerColour = new Color(0.49f, 0.43f, 0.24f);
			break;
		case 2:
			playerColour = new Color(0.37f, 0.49f, 0.24f);
			break;
		case 3:
			playerColour = new Color(0.24f, 0.49f, 0.49f);
			break;
		case 4:
			playerColour = new Color(0.24f, 0.49f, 0.3f);
			break;
		case 5:
			playerColour = new Color(0.24f, 0.31f, 0.49f);
			break;
		case 6:
			playerColour = new Color(0.36f, 0.24f, 0.49f);
			break;
		case 7:
			playerColour = new Color(0.49f, 0.24f, 0.43f);
			break;
		}
		skin.renderer.material.color = playerColour;
		
		head.renderer.material.color = playerColour;
		torsoUpper.renderer.material.color = playerColour;
		torsoLower.renderer.material.color = playerColour;
		leftArmUpper.renderer.material.color = playerColour;
		leftArmLower.renderer.material.color = playerColour;
		leftArmLowerHand.renderer.material.color = playerColour;
		leftArmLowerFingers.renderer.material.color = playerColour;
		rightArmUpper.renderer.material.color = playerColour;
		rightArmLower.renderer.material.color = playerColour;
		rightArmLowerHand.renderer.material.color = playerColour;
		rightArmLowerFingers.renderer.material.color = playerColour;
		leftLegUpper.renderer.material.color = playerColour;
		leftLegLower.renderer.material.color = playerColour;
		rightLegUpper.renderer.material.color = playerColour;
		rightLegLower.renderer.material.color = playerColour;
	}

	/// <summary>
	/// While visible, the bar follows the head and its width is health / 200, e.g. 100 gives 0.5
	/// and 50 gives 0.25. Colour shifts from green at 100 to red at 0. The timer only advances
	/// while the bar is shown.
	/// </summary>
	private void UpdateHealthBar() {
		if (healthTimer < 3f) {
			healthBar.renderer.enabled = true;
			healthBar.transform.position = head.renderer.bounds.center + Vector3.up / 2;
			healthBar.transform.localEulerAngles = new Vector3(0, 0, 0);
			Vector3 newScale = new Vector3(health / 200f, 0.05f, 1);
			if (newScale.x < 0f || newScale.x > 1f) {
				newScale = new Vector3(0, 0.05f, 1);
			}
			healthBar.transform.localScale = newScale;
			healthBar.renderer.material.color = new Color(1 - (health / 100f), (health / 100f), 0f, 0.25f);
			healthTimer += Time.deltaTime;
		}
		else {
			healthBar.renderer.enabled = false;
		}
	}
}
