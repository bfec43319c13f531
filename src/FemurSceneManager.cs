/*
 * A scene-wide singleton that sets up InControl with one attached device, retags objects tagged
 * Target so CharacterTargeting can rank them, and lets keys change the game's time scale. Awake
 * keeps the first instance and destroys the game object of any later one. Update advances
 * InputManager every frame, then applies the key changes and writes timeScale into Time.timeScale.
 */
using UnityEngine;
using InControl;

public class FemurSceneManager : MonoBehaviour {
	public GameObject sceneCamera;
	public GameObject[] players;
	public GameObject[] mobs;
	public GameObject[] targets;
	public bool ready;
	public PlayerController[] playerScript;

	public static FemurSceneManager Instance;

	private float timeScale = 1f;

	private void Awake()
	{
		if(Instance != null && Instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		Instance = this;

		FindTargets();

		InputManager.Setup();
		InputManager.AttachDevice(new UnityInputDevice(new FPSProfile(), 0));
	}
	
	// Update is called once per frame
	private void Update () {
		InputManager.Update();
		MenuInput();

		//times the game scale by brackets
		if(Input.GetKey(KeyCode.LeftBracket))
		{
			// Held brackets change the scale by 0.02 per rendered frame, clamped to 0..1, so going
			// from 1 to 0 takes 50 frames.
			timeScale -= 0.02f;
			if(timeScale < 0f)
			{
				timeScale = 0f;
			}
		}
		if(Input.GetKey(KeyCode.RightBracket))
		{
			timeScale += 0.02f;
			if(timeScale > 1f)
			{
				timeScale = 1f;
			}
		}
		// Written every frame, so the stored value replaces any change made to Time.timeScale
		// elsewhere.
		Time.timeScale = timeScale;
	}

	//sets target tags accordingly
	private void FindTargets()
	{
		targets = GameObject.FindGameObjectsWithTag("Target");
		// Names map to the tag strings that CharacterTargeting scores: weak points, plain body
		// parts, buttons and levers.
		foreach(GameObject target in targets)
		{
			//body parts
			switch(target.name)
			{
			//body parts -> weak points
			case "head":
			case "stomach":
			case "groin":
				target.tag = "Body Part (Weak Point)";
				break;
				
			//body parts -> standard hit areas
			case "chest":
			case "hips":
			case "leftArm":
			case "leftForarm":
			case "leftHand":
			case "leftThigh":
			case "leftLeg":
			case "rightArm":
			case "rightHand":
			case "rightForarm":
			case "rightThigh":
			case "rightLeg":
				target.tag = "Body Part";
				break;

			//specific props that make an effect
			case "button":
				target.tag = "Prop (Button)";
				break;
			case "joystick":
			case "lever":
				target.tag = "Prop (Lever)";
				break;

			//default prop
			default:
				// Other names become Prop only when the object has a non-kinematic rigidbody;
				// otherwise they keep the Target tag.
				if(target.rigidbody && !target.rigidbody.isKinematic && target.tag != "Ignore")
				{
					target.tag = "Prop";
				}
				break;
			}
		}
	}

	private void FindPlayers()
	{
		players = GameObject.FindGameObjectsWithTag("Player");
		if(players != null)
		{
			playerScript = new PlayerController[players.Length];
			for(int i = 0; i < players.Length; i++)
			{
				playerScript[i] = players[i].GetComponent<PlayerController>();
			}
		}
	}

	private void FindMobs()
	{

	}

	private void MenuInput()
	{
		// Equals and Minus step the scale by 0.1 per key press, clamped to 0..1 in the same way as
		// the brackets.
		if(Input.GetKeyDown(KeyCode.Equals))
		{
			timeScale += 0.1f;
			if(timeScale > 1f)
			{
				timeScale = 1f;
			}
		}
		if(Input.GetKeyDown(KeyCode.Minus))
		{
			timeScale -= 0.1f;
			if(timeScale < 0f)
			{
				timeScale = 0f;
			}
		}
	}
}
