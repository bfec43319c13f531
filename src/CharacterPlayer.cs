/*
 * Turns one controller's input into commands for CharacterPhysics. Each GetInput call refreshes
 * CharacterTargeting's targets, maps the left stick to a camera-relative direction, picks the
 * movement state string and turns the bumpers into punches or grabs. It only writes fields that
 * CharacterPhysics reads on its physics step, and while the character is dead or stunned it does
 * nothing beyond the target refresh.
 */
using UnityEngine;
using InControl;

//gets user inputs specific to a character
public class CharacterPlayer : MonoBehaviour {
	private CharacterIdentity charID;
	private CharacterHealth charHealth;
	private CharacterPhysics charPhysics;
	private CharacterTargeting charTargeting;

	private Vector3 direction;
	private float leftGrabTimer = 0f;
	private float rightGrabTimer = 0f;

	// Use this for initialization
	private void Start () {
		charID = GetComponent<CharacterIdentity>();
		charHealth = GetComponent<CharacterHealth>();
		charPhysics = GetComponent<CharacterPhysics>();
		charTargeting = charID.part["targetFinder"].GetComponent<CharacterTargeting>();
	}
	
	public void GetInput()
	{
		// Targets are refreshed first so that punches and grabs started by this input aim at the
		// current candidates.
		charTargeting.FindTargets();

		direction = Vector3.zero;

		if(!charHealth.dead && !charHealth.stunned)
		{
			if(InputManager.Devices[charID.player].LeftStickX != 0 || InputManager.Devices[charID.player].LeftStickY != 0)
			{
				//get direction of stick relative to camera's perspective
				Vector3 forward = Camera.main.transform.TransformDirection(Vector3.forward);
				// Forward is flattened and renormalised, and right is forward turned a quarter
				// turn clockwise seen from above. A camera facing +z gives right +x, so stick
				// (1,1) maps to (1,0,1), which is then normalised to length one.
				forward.y = 0;
				forward = forward.normalized;
				Vector3 right = new Vector3(forward.z, 0, -forward.x);
	
				float h = InputManager.Devices[charID.player].LeftStickX;
				float v = InputManager.Devices[charID.player].LeftStickY;
		
				direction = h * right + v * forward;
				if(direction.sqrMagnitude > 1f)
				{
					direction = direction.normalized;
				}
				charPhysics.inputDirection = direction;
			}

			// The state is rewritten only on the ground, so a jump state set earlier persists
			// while airborne.
			if(charPhysics.onGround)
			{
				if(direction.x == 0 && direction.z == 0)
				{
					charPhysics.state = "standing";
				}
				else
				{
					charPhysics.state = "walking";
				}

				//ducking
				if(InputManager.Devices[charID.player].Action3) //X button
				{
					switch(charPhysics.state)
					{
					case "standing":
						charPhysics.state = "ducking";
						break;
					case "walking":
					case "running":
						charPhysics.state = "crawling";
						break;
					}
				}
			}
			
			if(charPhysics.canJump)
			{
				if(InputManager.Devices[charID.player].Action1) //A button
				{
					switch(charPhysics.state)
					{
					case "standing":
						charPhysics.jumping = true;
						charPhysics.state = "standing jump";
						break;
					case "walking":
					case "running":
						charPhysics.jumping = true;
						charPhysics.state = "running jump";
						break;
					}
				}
			}
			//taunting
			if(InputManager.Devices[charID.player].Action4) //Y button
			{
				charPhysics.taunting = true;
			}

			//grabbing
			if(InputManager.Devices[charID.player].RightBumper) //Right trigger, or right control
			{
				// Holding for longer than 0.2 s turns the press into a grab, and releasing before
				// then makes it a punch instead: a 0.1 s tap punches, while a 0.5 s hold grabs and
				// then simply lets go.
				rightGrabTimer += Time.deltaTime;
				if(rightGrabTimer > 0.2f)
				{
					charPhysics.rightGrab = true;
				}
			}
			if(InputManager.Devices[charID.player].RightBumper.WasReleased) //Right trigger, or right control
			{
				if(rightGrabTimer <= 0.2f)
				{
					charPhysics.rightPunch = true;
				}
				// Every release clears the grab, resets the hold timer and destroys any HingeJoint
				// on that hand.
				charPhysics.rightGrab = false;
				rightGrabTimer = 0f;

				print("destroying joint");
				HingeJoint joint = charID.part["rightHand"].GetComponent<HingeJoint>();
				if(joint != null)
				{
					Destroy(joint);
				}
			}
			
			if(InputManager.Devices[charID.player].LeftBumper) //Left trigger, or left control
			{
				leftGrabTimer += Time.deltaTime;
				if(leftGrabTimer > 0.2f)
				{
					charPhysics.leftGrab = true;
				}
			}
			if(InputManager.Devices[charID.player].LeftBumper.WasReleased) //Left trigger, or left control
			{
				if(leftGrabTimer <= 0.2f)
				{
					charPhysics.leftPunch = true;
				}
				charPhysics.leftGrab = false;
				leftGrabTimer = 0f;

				print("destroying joint");
				HingeJoint joint = charID.part["leftHand"].GetComponent<HingeJoint>();
				if(joint != null)
				{
					Destroy(joint);
				}
			}
		}
	}
}
