/*
 * Turns one InControl device per player into movement, jump, punch, grab, lift and taunt flags
 * plus a state that other components read. Awake collects the ragdoll's body parts by path and
 * sets up their physics. Start removes players beyond the chosen count or out of lives. Update
 * polls input each frame unless stunned or dead, takes a life on death and regains applyedForce.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour {
	
	/// <summary>
	/// Index into InControl.InputManager.Devices and into SceneManager's score and color arrays.
	/// </summary>
	[Range(0, 9)]
	public int player = 0;
	public string gangName = "None";
	public Color actorColor = Color.gray;
	public float force = 80;
	public Vector3 direction = Vector3.zero;
	/// <summary>
	/// Filled in Awake; PunchAndGrab and Targeting look parts up by these keys.
	/// </summary>
	public Dictionary<string, Transform> part = new Dictionary<string, Transform>();
	
	/// <summary>
	/// Seconds of jump cooldown; canJump also requires Action1 to be released between jumps.
	/// </summary>
	public float jumpReset = 0;
	public bool canJump;
	
	/// <summary>
	/// Seconds the left bumper or trigger has been held; past 0.2 the press becomes a grab, and a
	/// release within 0.2 becomes a punch.
	/// </summary>
	public float leftHandTimer = 0;
	public bool leftGrab;
	public bool leftPunch;
	public bool leftLift;
	public bool leftInputDown;

	public float rightHandTimer = 0;
	public bool rightGrab;
	public bool rightPunch;
	public bool rightLift;
	public bool rightInputDown;
	
	public bool taunt;
	
	/// <summary>
	/// Dropped to 0 while dead, stunned or falling, otherwise regained at force/8 per second: with
	/// force 80 that is 10 per second, full again after 8 seconds.
	/// </summary>
	public float applyedForce;

	
	public enum State {
		Standing,
		Running,
		Jumping,
		Falling,
		Stunned,
		Dead
	}
	
	public State state;
	
	private InControl.InputDevice controller;
	
	void Awake() {
		applyedForce = force;
		renderer.material.color = actorColor;
		tag = "Player";
		
		transform.name = "Player " + player;
		part["head"] = transform.Find("hips/chest/head");
		part["chest"] = transform.Find("hips/chest");
		part["hips"] = transform.Find("hips");
		part["stomach"] = transform.Find("hips/stomach");
		part["groin"] = transform.Find("hips/groin");
		part["leftArm"] = transform.Find("hips/chest/leftArm");
		part["leftForarm"] = transform.Find("hips/chest/leftArm/leftForarm");
		part["leftHand"] = transform.Find("hips/chest/leftArm/leftForarm/leftHand");
		part["leftThigh"] = transform.Find("hips/leftThigh");
		part["leftLeg"] = transform.Find("hips/leftThigh/leftLeg");
		part["rightArm"] = transform.Find("hips/chest/rightArm");
		part["rightForarm"] = transform.Find("hips/chest/rightArm/rightForarm");
		part["rightHand"] = transform.Find("hips/chest/rightArm/rightForarm/rightHand");
		part["rightThigh"] = transform.Find("hips/rightThigh");
		part["rightLeg"] = transform.Find("hips/rightThigh/rightLeg");
		part["ball"] = transform.Find("hips/ball");
		
		part["targetFinder"] = transform.Find("hips/chest/targetFinder");
		
		// Every path above must exist, since each value is read here; parts with a rigidbody move
		// directly under the root and become non-kinematic.
		foreach (KeyValuePair<string, Transform> entry in part) {
			if (entry.Value.rigidbody) {
				entry.Value.parent = transform;
				entry.Value.rigidbody.isKinematic = false;
			}
		}
		
		// Pairs of overlapping neighbouring parts are kept from colliding with each other.
		Physics.IgnoreCollision (part["leftForarm"].collider, part["chest"].collider);
		Physics.IgnoreCollision (part["rightForarm"].collider, part["chest"].collider);
		Physics.IgnoreCollision (part["stomach"].collider, part["chest"].collider);
		
		Physics.IgnoreCollision (part["stomach"].collider, part["hips"].collider);
		Physics.IgnoreCollision (part["stomach"].collider, part["groin"].collider);
		Physics.IgnoreCollision (part["groin"].collider, part["chest"].collider);
		Physics.IgnoreCollision (part["groin"].collider, part["hips"].collider);
		Physics.IgnoreCollision (part["groin"].collider, part["leftThigh"].collider);
		Physics.IgnoreCollision (part["groin"].collider, part["rightThigh"].collider);
	}
	
	// Use this for initialization
	void Start ()
	{	
		GameObject sceneManagerObject = GameObject.FindWithTag("Scene Manager");
		SceneManager sceneManager = sceneManagerObject.GetComponent<SceneManager>();
		// Players at or beyond totalPlayers, or with no lives left, are removed; the rest publish
		// a translucent copy of their color for their scoreboard text.
		if (player < sceneManager.totalPlayers) {
			if (sceneManager.score[player] <= 0) {
				Destroy(this.gameObject);
			} 
			sceneManager.guiTextColor[player] = new Color(actorColor.r, actorColor.g, actorColor.b, 0.8f);
		} else {
			Destroy(this.gameObject);
		}
	}
	// Update is called once per frame
	void Update () {
		// With no device at this index, the player is forced dead.
		if (InControl.InputManager.Devices.Count > player) {

			if (state != State.Stunned && state != State.Dead) {
				MovementInput();
				JumpInput();
				LeftHandInput();
				RightHandInput();
				TauntInput();
			} else {
				
				// All actions and timers are cleared and canJump is re-armed, so nothing carries
				// over when control returns.
				leftGrab = false;
				rightGrab = false;
				
				leftLift = false;
				rightLift = false;
				
				leftPunch = false;
				rightPunch = false;
				
				taunt = false;
				
				leftHandTimer = 0;
				rightHandTimer = 0;
				
				canJump = true;
				jumpReset = 0;
			}
			
		} else {
			CharacterHealth health = gameObject.GetComponent<CharacterHealth>();
			health.canDie = true;
			health.dead = true;
			health.health = 0;
			state = State.Dead;
		}
		
		if (state == State.Dead) {
			SceneManager sceneManager = GameObject.FindWithTag("Scene Manager").GetComponent<SceneManager>();
			// The tag check makes this happen once: the first dead frame takes a life, and the
			// retagging stops later dead frames from taking more.
			if (tag == "Player" && player < sceneManager.totalPlayers && sceneManager.score[player] > 0) sceneManager.score[player]--;
			tag = "Untagged";
		}
		
		if (state == State.Dead || state == State.Stunned || state == State.Falling) {
			applyedForce = 0;
		} else {
			if (applyedForce < force) {
				applyedForce += Time.deltaTime * (force/8);
			}
			if (applyedForce > force) {
				applyedForce = force;
			}
		}
		
		// Shared by both hands, so one punch blocks either hand's next punch for 0.05 seconds.
		if (punchRetriggerDelay > 0) {
			punchRetriggerDelay -= Time.deltaTime;	
		}
	}
	
	public float punchRetriggerDelay;
	
	void LeftHandInput () {
		if (InControl.InputManager.Devices [player].LeftBumper.IsPressed || InControl.InputManager.Devices [player].LeftTrigger.IsPressed) {
			leftInputDown = true;
			if (leftHandTimer > 0.2f) {
				leftGrab = true;
			} 
			leftHandTimer += Time.deltaTime;
			if (InControl.InputManager.Devices [player].Action3.IsPressed) {
				leftLift = true;
			} else {
				leftLift = false;
			}
		} 
		
		// A release after 0.2 seconds or less becomes a punch once the retrigger delay has run
		// out; any release ends grab and lift and zeroes the timer.
		if (InControl.InputManager.Devices [player].LeftBumper.IsPressed == false &&
			InControl.InputManager.Devices [player].LeftTrigger.IsPressed == false &&
			leftInputDown == true) {
			
			leftInputDown = false;
			
			if (leftHandTimer <= 0.2f && punchRetriggerDelay <= 0) {
				leftPunch = true;
				punchRetriggerDelay = 0.05f;
			}
			
			leftGrab = false;
			leftLift = false;
			leftHandTimer = 0;
		}
	}
	
	void RightHandInput () {
		if (InControl.InputManager.Devices [player].RightBumper.IsPressed || InControl.InputManager.Devices [player].RightTrigger.IsPressed) {
			rightInputDown = true;
			if (rightHandTimer > 0.2f) {
				rightGrab = true;
			} 
			
			rightHandTimer += Time.deltaTime;
			if (InControl.InputManager.Devices [player].Action3.IsPressed) {
				rightLift = true;
			} else {
				rightLift = false;
			}
		} 
		
		if (InControl.InputManager.Devices [player].RightBumper.IsPressed == false &&
			InControl.InputManager.Devices [player].RightTrigger.IsPressed == false &&
			rightInputDown == true) {
			
			rightInputDown = false;
			
			if (rightHandTimer <= 0.2f && punchRetriggerDelay <= 0) {
				punchRetriggerDelay = 0.05f;
				rightPunch = true;
			}
			
			rightGrab = false;
			rightLift = false;
			rightHandTimer = 0;
		}
	}
	
	void MovementInput () {	
		direction = Vector3.zero;
			
		if (InControl.InputManager.Devices [player].LeftStickX != 0 || InControl.InputManager.Devices [player].LeftStickY != 0) {
			// Movement is relative to the camera: forward is its view flattened onto the ground
			// and right is its perpendicular, so forward (0,0,1) gives right (1,0,0).
			Vector3 forward = Camera.main.transform.TransformDirection(Vector3.forward);
			forward.y = 0;
			forward = forward.normalized;
			
			Vector3 right = new Vector3(forward.z, 0, -forward.x);
			
			float h = InControl.InputManager.Devices [player].Direction.x;
			float v = InControl.InputManager.Devices [player].Direction.y;
			direction = h * right + v * forward;
			
			// Full diagonal input, h=1 and v=1, has length about 1.41 and is scaled down to 1;
			// shorter inputs keep their analog length.
			if (direction.sqrMagnitude > 1) {
				direction = direction.normalized;
			}
		}
	}
	
	void TauntInput () {
		if (InControl.InputManager.Devices [player].Action4.IsPressed) {
			taunt = true;
		} else {
			taunt = false;
		}
	}
	
	void JumpInput () {
		// A jump starts only after the cooldown, with Action1 released since the last jump, and
		// from Standing or Running; it then sets a 0.2 second cooldown.
		if (jumpReset <= 0) {
			if (InControl.InputManager.Devices [player].Action1.IsPressed && canJump) {
				if (state == State.Standing || state == State.Running) {
					jumpReset = 0.2f;
					canJump = false;
					state = State.Jumping;
				}		
			}
			if (InControl.InputManager.Devices [player].Action1.IsPressed == false) {
				canJump = true;
			}
		}
		if (jumpReset > 0) {
			jumpReset -= Time.deltaTime;
		}
	}
	
}
