/*
 * Drives an active-ragdoll character by applying impulses and torques to its body-part rigidbodies
 * each physics step, looking each part up by name in CharacterIdentity.part. FixedUpdate runs
 * GroundCheck first. Unless CharacterHealth reports dead or stunned, it then dispatches on the
 * state string that CharacterPlayer writes, and afterwards plays any pending punch and grab.
 * Standing, Walking and StandingJump rely on two helpers: Straighten pushes two parts apart along
 * a direction, and AlignToVector applies paired impulses to one part. FaceInput and the leg and
 * arm phase routines call AlignToVector once per part. Walking keeps a six-phase limb cycle in
 * walkCycleTimer and the two limb-position fields, while jumps time themselves with jumpTimer,
 * which the ground states reset to zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterPhysics : MonoBehaviour {
	public float force = 50.0f;
	/// <summary>
	/// CharacterPlayer writes this string and FixedUpdate matches it case by case; unmatched values
	/// such as "ducking" or "crawling" take the default branch, which behaves like standing.
	/// </summary>
	public string state = "other";
	public bool onGround = true;
	public float groundSpeed = 20f;
	public float jumpForce = 100f;
	public float airSpeed = 5f;
	public float walkCycleTime = 0.1f;
	/// <summary>
	/// A negative value means no walk cycle is running, and Walking then picks a start phase;
	/// Standing and both jump states set it back to -1.
	/// </summary>
	private float walkCycleTimer = -1.0f;
	/// <summary>
	/// A copy of force taken in Start, so changing force at runtime alters AlignToVector strength
	/// but not Straighten strength.
	/// </summary>
	private float applyedForce;

	/// <summary>
	/// This is a horizontal world-space direction of length at most one. It keeps its last value
	/// while the stick is centred, because CharacterPlayer writes it only when the stick moves.
	/// </summary>
	public Vector3 inputDirection;

	public bool leftGrab;
	public bool leftPunch;
	public float leftPunchTimer = 0f;
	public bool rightGrab;
	public bool rightPunch;
	public float rightPunchTimer = 0f;

	public bool taunting;

	public bool jumping;
	public bool canJump;

	public float groundCheckTimer = 0.0f; //timer for coyote time
	private Vector3 lastTargetPosition = Vector3.zero;

	public bool debugMode = false;
	public bool legDebug = false;
	public bool armDebug = false;
	public bool targetingDebug = false;

	/// <summary>
	/// Walk phases run from 0 to 5, and Walking starts the two sides three apart, which is half a
	/// cycle.
	/// </summary>
	private int leftLimbPosition = 0;
	private int rightLimbPosition = 0;

	private float jumpTimer = 0f;

	public float weakenedTimer = 0f;

	private CharacterIdentity charID;
	private CharacterHealth charHealth;
	private CharacterTargeting charTargeting;
	public Dictionary<string, Transform> part;
	// Use this for initialization
	private void Start () {
		charID = GetComponent<CharacterIdentity>();
		charHealth = GetComponent<CharacterHealth>();
		charTargeting = charID.part["targetFinder"].GetComponent<CharacterTargeting>();
		applyedForce = force;
	}
	
	private void FixedUpdate () {
		GroundCheck();
		// A dead or stunned character lets go of both grabs and skips all state, punch and grab
		// logic for this step.
		if(charHealth.dead || charHealth.stunned)
		{
			leftGrab = false;
			rightGrab = false;
		}

		if(!charHealth.dead && !charHealth.stunned)
		{
			switch(state)
			{
			case "standing":
				Standing();
				jumpTimer = 0f;
				walkCycleTimer = -1f;
				break;

			case "walking":
				Walking();
				jumpTimer = 0f;
				break;

			case "standing jump":
				StandingJump();
				walkCycleTimer = -1f;
				break;

			case "running jump":
				// A running jump uses the same routine as a standing one; any horizontal push
				// comes from the stick inside StandingJump.
				StandingJump();
				walkCycleTimer = -1f;
				break;

			// These states apply no forces here, so the body is left to the physics engine alone.
			case "falling":
				break;

			case "getting up":
				break;

			case "stunned":
				break;

			case "dead":
				break;

			default:
				Standing();
				jumpTimer = 0f;
				walkCycleTimer = -1f;
				break;
			}

			if(leftPunch)
			{
				// Punch sees the timer before it is advanced, so its first call gets 0. With a
				// 0.02 s step it runs about 25 times before the sum reaches 0.5 and the punch
				// ends.
				Punch(charID.part["leftArm"], charID.part["leftForarm"], charID.part["leftHand"], leftPunchTimer);
				leftPunchTimer += Time.deltaTime;
				if(leftPunchTimer >= 0.5f)
				{
					leftPunch = false;
					leftPunchTimer = 0f;
				}
			}

			if(rightPunch)
			{
				Punch(charID.part["rightArm"], charID.part["rightForarm"], charID.part["rightHand"], rightPunchTimer);
				rightPunchTimer += Time.deltaTime;
				if(rightPunchTimer >= 0.5f)
				{
					rightPunch = false;
					rightPunchTimer = 0f;
				}
			}

			// Grab only pushes the hand, and only while that hand has no HingeJoint;
			// CharacterPlayer destroys that joint when the bumper is released.
			if(leftGrab)
			{
				Grab(charID.part["leftHand"]);
			}
			
			if(rightGrab)
			{
				Grab(charID.part["rightHand"]);
			}
		   
		}
	}

	/// <summary>
	/// Three phases by timer: up to 0.2 s pulls the hand back and up, 0.2 to 0.4 s drives it toward
	/// the target and tags it harmful, and from 0.4 s restores the plain tag.
	/// </summary>
	private void Punch(Transform arm, Transform forarm, Transform hand, float timer)
	{
		if(timer <= 0.2f)
		{
			// In the windup, the forearm is pushed back against the chest's forward, and the hand
			// receives up + 20 × forward, because only the forward term is scaled.
			forarm.rigidbody.AddForce(-charID.part["chest"].forward * 30f, ForceMode.Impulse);
			hand.rigidbody.AddForce(charID.part["chest"].up + charID.part["chest"].forward * 20f, ForceMode.Impulse);
		}
		if(timer > 0.2f && timer < 0.4f)
		{
			// Setting the tag through the rigidbody changes the hand's GameObject tag, the same
			// tag that CharacterTargeting reads on other characters' parts.
			hand.rigidbody.tag = "Body Part (Harmful)";

			if(charTargeting.punchTarget != null)
			{
				// In the strike, the forearm is pushed away from the centre of the target's
				// renderer bounds with 80 units of impulse, and the hand is pushed toward it with
				// 100.
				forarm.rigidbody.AddForce(-(charTargeting.punchTarget.renderer.bounds.center - hand.position).normalized * 80f, ForceMode.Impulse);
				hand.rigidbody.AddForce((charTargeting.punchTarget.renderer.bounds.center - hand.position).normalized * 100f, ForceMode.Impulse);
			}
			else
			{
				forarm.rigidbody.AddForce(-charID.part["chest"].forward * 80f, ForceMode.Impulse);
				hand.rigidbody.AddForce(charID.part["chest"].forward * 100f, ForceMode.Impulse);
			}
		}
		// The caller clears the punch once the timer reaches 0.5 s, so the plain tag comes back
		// in the last steps before that.
		if(timer >= 0.4f)
		{
			hand.rigidbody.tag = "Body Part";
		}
	}

	private void Grab(Transform hand)
	{
		if(hand.GetComponent<HingeJoint>() == null)
		{
			if(charTargeting.grabTarget != null)
			{
				// This is an impulse of 2 per physics step, far below a punch's 100, aimed at the
				// grab target's bounds centre or, with no target, along the chest's forward.
				hand.rigidbody.AddForce((charTargeting.grabTarget.renderer.bounds.center - hand.position).normalized * 2f, ForceMode.Impulse);
			}
			else
			{
				hand.rigidbody.AddForce(charID.part["chest"].forward * 2f, ForceMode.Impulse);
			}
		}
	}

	private void Standing()
	{
		Vector3 dir = inputDirection;

		// Freezing the ball's rotation keeps it from rolling while the character stands; Walking
		// unfreezes it.
		charID.part["ball"].rigidbody.freezeRotation = true;

		// A weakened character gets half the upward chest push, for example 25 instead of 50 with
		// the default force.
		if(!charHealth.weakened)
		{
			Straighten(charID.part["chest"], charID.part["ball"], Vector3.up, applyedForce, false);
		}
		else
		{
			Straighten(charID.part["chest"], charID.part["ball"], Vector3.up, applyedForce / 2f, false);
		}
		// Each thigh is pushed up and its lower leg down by the same amount, holding the pair
		// apart vertically.
		Straighten(charID.part["leftThigh"], charID.part["leftLeg"], Vector3.up, applyedForce, false);
		Straighten(charID.part["rightThigh"], charID.part["rightLeg"], Vector3.up, applyedForce, false);

		FaceInput(dir);
	}

	private void Walking()
	{
		// The facing vector is the input plus one unit down, so input (1,0,0) becomes (1,-1,0).
		Vector3 dir = inputDirection + Vector3.down;
		//if the cycle hasnt started, starts them at a random phase of the cycle
		if(walkCycleTimer < 0)
		{
			// Random.Range with int bounds returns 0 or 1, so either side may lead; both branches
			// start the legs half a cycle apart.
			if(Random.Range(0, 2) == 1)
			{
				leftLimbPosition = 0;
				rightLimbPosition = 3;
				walkCycleTimer = 0f;
			}
			else
			{
				leftLimbPosition = 3;
				rightLimbPosition = 0;
				walkCycleTimer = 0f;
			}
		}

		charID.part["ball"].rigidbody.freezeRotation = false;

		//rolls according to your inputdirection
		charID.part["ball"].rigidbody.AddTorque(new Vector3(inputDirection.z * groundSpeed, 0f, -inputDirection.x * groundSpeed), ForceMode.Impulse);
		// Angular speed is capped at groundSpeed rad/s. For example, input (0,0,1) with
		// groundSpeed 20 adds torque (20,0,0) each step, but the spin cannot pass 20 rad/s.
		charID.part["ball"].rigidbody.maxAngularVelocity = groundSpeed;

		Straighten(charID.part["chest"], charID.part["ball"], Vector3.up, applyedForce, false);

		FaceInput(dir);

		//determines time spent between walk cycle shifts
		if(walkCycleTimer < walkCycleTime)
		{
			walkCycleTimer += Time.deltaTime;
		}
		else
		{
			// The phase advances once the timer has summed past walkCycleTime, and both sides move
			// together. With 0.1 s and a 0.02 s step, that is six steps per phase, and a full
			// cycle takes about 0.72 s.
			walkCycleTimer = 0f;
			leftLimbPosition += 1;
			rightLimbPosition += 1;
		}

		//restarts walk cycle rotation
		if(leftLimbPosition >= 6)
		{
			leftLimbPosition = 0;
		}
		if(rightLimbPosition >= 6)
		{
			rightLimbPosition = 0;
		}

		//moves legs and arms according to lift/reach position
		MoveLeg(charID.part["chest"], charID.part["leftThigh"], charID.part["leftLeg"], leftLimbPosition, legDebug);
		MoveLeg(charID.part["chest"], charID.part["rightThigh"], charID.part["rightLeg"], rightLimbPosition, legDebug);

		// The legs draw debug rays under legDebug and the right arm under armDebug, while the left
		// arm is always passed false.
		MoveArm(charID.part["chest"], charID.part["leftArm"], charID.part["leftForarm"], charID.part["leftHand"], leftLimbPosition, false);
		MoveArm(charID.part["chest"], charID.part["rightArm"], charID.part["rightForarm"], charID.part["rightHand"], rightLimbPosition, armDebug);

	}

	private void StandingJump()
	{
		Vector3 dir = Vector3.zero;
		// dir stays zero unless the stick is moved, so a jump from a centred stick gets no air
		// steering after the launch phase.
		if(InControl.InputManager.Devices[charID.player].LeftStickX || InControl.InputManager.Devices[charID.player].LeftStickY)
		{
			dir = inputDirection;
		}

		//move chest upwards and tuck legs inwards for one frame at the beginning to shift character into jump
		//point character toward last direction of input
		Straighten(charID.part["chest"], charID.part["ball"], Vector3.up, applyedForce, false);

		// During launch, every step until jumpTimer reaches 0.1 s adds an upward chest impulse of
		// jumpForce and folds the legs; with a 0.02 s step that is about five impulses of 100.
		if(jumpTimer < 0.1f)
		{
			charID.part["ball"].rigidbody.freezeRotation = true;
			jumping = true;
			// During launch, the facing and air-steer vector is the input plus one unit up.
			dir = inputDirection + Vector3.up;
			charID.part["chest"].rigidbody.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);

			AlignToVector(charID.part["leftThigh"], -charID.part["leftThigh"].up, charID.part["chest"].forward, force, false);
			AlignToVector(charID.part["leftLeg"], charID.part["leftLeg"].up, charID.part["chest"].forward, force, false);
			AlignToVector(charID.part["rightThigh"], -charID.part["rightThigh"].up, charID.part["chest"].forward, force, false);
			AlignToVector(charID.part["rightLeg"], charID.part["rightLeg"].up, charID.part["chest"].forward, force, false);
		}

		// After launch, jumping is cleared, and each step the thighs and lower legs get opposite
		// torque impulses about the chest's right axis.
		if(jumpTimer >= 0.1f)
		{
			charID.part["ball"].rigidbody.freezeRotation = true;
			if(dir.x != 0 || dir.z != 0)
			{
				dir = inputDirection + Vector3.down;
			}
			else
			{
				dir = Vector3.zero;
			}

			jumping = false;

			//move legs back and forth for a real natural flapping
			charID.part["leftThigh"].rigidbody.AddTorque(-charID.part["chest"].right, ForceMode.Impulse);
			charID.part["leftLeg"].rigidbody.AddTorque(charID.part["chest"].right, ForceMode.Impulse);
			charID.part["rightThigh"].rigidbody.AddTorque(-charID.part["chest"].right, ForceMode.Impulse);
			charID.part["rightLeg"].rigidbody.AddTorque(charID.part["chest"].right, ForceMode.Impulse);
		}

		//move around in air a little
		if(dir.x != 0 || dir.z != 0)
		{
			// Air steering applies only when dir has a horizontal part. For example, input (0,0,1)
			// after launch gives dir (0,-1,1), and with airSpeed 5 the chest receives impulse
			// (0,-5,5).
			charID.part["chest"].rigidbody.AddForce(dir * airSpeed, ForceMode.Impulse);
		}

		FaceInput(dir);

		// The timer is advanced last, so the first call runs the launch branch with 0.
		jumpTimer += Time.deltaTime;
	}

	private void FaceInput(Vector3 direction)
	{
		// With a grab target, the head aims at it while the chest and hips still follow the
		// movement direction; in both branches the chest and hips use ten times the head's
		// strength.
		if(charTargeting.grabTarget != null)
		{
			AlignToVector(charID.part["head"], charID.part["head"].forward, charTargeting.grabTarget.transform.position - charID.part["head"].position, force, false);
			AlignToVector(charID.part["chest"], charID.part["chest"].forward, direction, force * 10, false);
			AlignToVector(charID.part["hips"], charID.part["hips"].forward, direction, force * 10, false);
		}
		else
		{
			AlignToVector(charID.part["head"], charID.part["head"].forward, direction, force, false);
			AlignToVector(charID.part["chest"], charID.part["chest"].forward, direction, force * 10, false);
			AlignToVector(charID.part["hips"], charID.part["hips"].forward, direction, force * 10, false);
		}
	}

	private void AlignToVector(Transform part, Vector3 axis, Vector3 direction, float force, bool showDebug)
	{
		// The debug view draws a grey line along the axis through the part, a green ray from the
		// axis tip along the direction, and a red ray from the opposite tip the other way, each
		// ray a quarter unit long.
		if(debugMode && showDebug)
		{
			Debug.DrawRay(part.position + (axis), (direction.normalized/4), Color.green);
			Debug.DrawLine(part.position + (axis), part.position + (-axis), Color.gray);
			Debug.DrawRay(part.position + (-axis), -(direction.normalized/4), Color.red);
		}
		part.rigidbody.AddForceAtPosition(-axis, direction.normalized * force, ForceMode.Impulse);
		part.rigidbody.AddForceAtPosition(axis, -direction.normalized * force, ForceMode.Impulse);
	}

	private void Straighten(Transform partA, Transform partB, Vector3 direction, float force, bool showDebug)
	{
		if(debugMode && showDebug)
		{
			Debug.DrawRay(partA.position, (direction.normalized/2), Color.green);
			Debug.DrawRay(partB.position, -(direction.normalized/2), Color.red);
		}
		// Equal and opposite impulses push partA along direction and partB against it, for example
		// the chest up and the ball down by force each step.
		partA.rigidbody.AddForce(direction * force, ForceMode.Impulse);
		partB.rigidbody.AddForce(-direction * force, ForceMode.Impulse);
	}

	/// <summary>
	/// Phases 0 and 1 act the same, as do 2 and 3. Phase 4 aligns thigh and leg with the chest's up
	/// and pushes the leg down, and phase 5 aligns them with the chest's forward and lifts the
	/// chest. Values outside 0 to 5 apply nothing.
	/// </summary>
	private void MoveLeg(Transform chest, Transform thigh, Transform leg, int position, bool showDebug)
	{
		switch(position)
		{
		case 0: //extended backwards
			AlignToVector(thigh, -thigh.up, chest.forward, force, showDebug);
			AlignToVector(leg, leg.up, chest.forward, force, showDebug);
			break;

		case 1: //extended backwards, moving forwards, 25% completion of movement forwards
			AlignToVector(thigh, -thigh.up, chest.forward, force, showDebug);
			AlignToVector(leg, leg.up, chest.forward, force, showDebug);
			break;

		case 2: //45%-95% completion of movement and forwards
		case 3:
			AlignToVector(thigh, -thigh.up, chest.forward, force, showDebug);
			AlignToVector(leg, -leg.up, chest.forward, force, showDebug);
			break;

		case 4: //lifts foot to get it out of sinkhole
			AlignToVector(thigh, thigh.up, chest.up, force, showDebug);
			AlignToVector(leg, leg.up, chest.up, force, showDebug);
			// The downward impulse on the lower leg is applyedForce/10, which is 5 with the
			// default force.
			leg.rigidbody.AddForce(Vector3.down * applyedForce/10, ForceMode.Impulse);
			break;

		case 5: //moves foot forward to more backwards position, pushes off
			AlignToVector(thigh, thigh.up, chest.forward, force, showDebug);
			AlignToVector(leg, leg.up, chest.forward, force, showDebug);
			// The upward chest impulse is applyedForce/2.5, which is 20 with the default force.
			chest.rigidbody.AddForce(Vector3.up * applyedForce/2.5f, ForceMode.Impulse);
			break;
		}
	}

	/// <summary>
	/// Every call first pulls the chest toward its own forward, whatever the phase. The phases then
	/// differ in target direction and in the colour written to the upper and lower arm materials.
	/// </summary>
	public void MoveArm(Transform chest, Transform arm, Transform forarm, Transform hand, int position, bool showDebug)
	{
		AlignToVector(chest, chest.up, chest.forward, force, showDebug);
		switch(position)
		{
		case 0: //extended backwards
			arm.renderer.material.color = Color.red;
			forarm.renderer.material.color = Color.red;
			AlignToVector(arm, arm.up, chest.forward, force, showDebug);
			AlignToVector(forarm, forarm.up, chest.forward, force, showDebug);
			break;
			
		case 1: //extended backwards, moving forwards, 25% completion of movement forwards
			arm.renderer.material.color = Color.green;
			forarm.renderer.material.color = Color.green;
			AlignToVector(arm, arm.up, chest.forward, force, showDebug);
			AlignToVector(forarm, forarm.up, -chest.forward, force, showDebug);
			break;
			
		case 2: //45%-95% completion of movement and forwards
			arm.renderer.material.color = Color.blue;
			forarm.renderer.material.color = Color.blue;
			AlignToVector(arm, arm.up, -chest.forward, force, showDebug);
			AlignToVector(forarm, forarm.up, -chest.forward, force, showDebug);
			break;
			
		case 3: 
			arm.renderer.material.color = Color.cyan;
			forarm.renderer.material.color = Color.cyan;
			AlignToVector(arm, arm.up, -chest.forward, force, showDebug);
			AlignToVector(forarm, forarm.up, -chest.forward, force, showDebug);
			break;
			
		case 4:
			arm.renderer.material.color = Color.yellow;
			forarm.renderer.material.color = Color.yellow;
			AlignToVector(arm, arm.up, -chest.up, force, showDebug);
			AlignToVector(forarm, forarm.up, -chest.up, force, showDebug);
			break;
			
		case 5:
			arm.renderer.material.color = Color.magenta;
			forarm.renderer.material.color = Color.magenta;
			AlignToVector(arm, arm.up, chest.forward, force, showDebug);
			AlignToVector(forarm, forarm.up, chest.up, force, showDebug);
			break;
		}
	}
	//checks if a character can still jump and be considered on the ground
	public void GroundCheck()
	{
		// Jumping stays allowed until 0.5 s of off-ground time has been summed; nothing in this
		// method resets the timer or sets canJump back to true.
		if(!onGround)
		{
			groundCheckTimer += Time.deltaTime;
			if(groundCheckTimer >= 0.5f)
			{
				canJump = false;
			}
		}
	}
}
