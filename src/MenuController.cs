/*
 * Drives a menu of 3D button objects that works either as the main menu or, when mainMenu is
 * false, as an in-game pause menu toggled by escape or any of four Start buttons. While the menu
 * is shown, Update reads the keyboard, four gamepad sticks and the mouse to move the selection,
 * recolours and scales the buttons, and on confirm runs the Actions entry at the selected button's
 * index. The pause menu freezes the game through Time.timeScale while visible and restores it once
 * hidden. Scene changes load only after a fade to black finishes.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class MenuController : MonoBehaviour {

	public enum Actions {ResumeGame, RestartLevel, ExitToMainMenu, ExitToDesktop, StoryMode, BattleMode, Options};

	public GameObject[] buttons;
	/// <summary>
	/// This array runs parallel to buttons: actions[i] is what confirming buttons[i] does, so it
	/// needs at least as many entries as buttons.
	/// </summary>
	public Actions[] actions;

	public Color defaultColor = new Color(0.5f, 0.5f, 0.5f);
	public Color highlightColor = new Color(1.0f, 1.0f, 1.0f);

	public int selection;
	/// <summary>
	/// Holds the previous frame's selection, so the select sound plays only when the highlight
	/// actually moves.
	/// </summary>
	private int lastSelection;

	public bool mainMenu;

	/// <summary>
	/// Seconds of real time during which stick and arrow input is ignored after a move, so holding
	/// a direction steps about one button per 0.1 s rather than one per frame.
	/// </summary>
	private float inputDelay = 0.1f;
	private bool acceptInput = true;
	private double lastInputTime;

	private bool menuShown;

	public AudioClip audioAccept;
	public AudioClip audioSelect;

	public LayerMask layerMask;

	private void Start() {
		if (!mainMenu) {
			Screen.showCursor = false;
			// HideMenuRenderer returns whether the menu renderer ends up enabled, so menuShown
			// becomes false here and true in the main-menu branch.
			menuShown = HideMenuRenderer(true);
		}
		else {
			Screen.showCursor = true;
			menuShown = HideMenuRenderer(false);
		}
		CameraFade.StartAlphaFade(Color.black, true, 1.0f, 0.5f);
	}

	private void Update() {
		if (!mainMenu) {
			if (Input.GetKeyDown("escape") || Input.GetButtonDown("Start_1") || Input.GetButtonDown("Start_2") || Input.GetButtonDown("Start_3") || Input.GetButtonDown("Start_4")) {
				//Invert the current render status of the menu 
				menuShown = HideMenuRenderer();
				audio.PlayOneShot(audioAccept, 0.5f);
			}
		}

		if (menuShown) {
			if (acceptInput) {
				if (!mainMenu) {
					// This is re-applied every frame while the menu is shown; the input delay
					// below uses unscaled realtimeSinceStartup, so it still expires while time is
					// frozen.
					Time.timeScale = 0.0f;
				}
				if (Input.GetKey("down") || Input.GetAxis("L_YAxis_1") < 0 || Input.GetAxis("L_YAxis_2") < 0 || Input.GetAxis("L_YAxis_3") < 0 || Input.GetAxis("L_YAxis_4") < 0) {
					selection++;
					// Selection wraps around: with 3 buttons, moving down from 2 gives 0, and
					// moving up from 0 gives 2.
					if (selection >= buttons.Length) {
						selection = 0;
					}
					acceptInput = false;
					lastInputTime = Time.realtimeSinceStartup;
				}
				else if (Input.GetKey("up") || Input.GetAxis("L_YAxis_1") > 0 || Input.GetAxis("L_YAxis_2") > 0 || Input.GetAxis("L_YAxis_3") > 0 || Input.GetAxis("L_YAxis_4") > 0) {
					selection--;
					if (selection < 0) {
						selection = buttons.Length - 1;
					}
					acceptInput = false;
					lastInputTime = Time.realtimeSinceStartup;
				}
			}
			else {
				double timeNow = Time.realtimeSinceStartup;
				if (timeNow > lastInputTime + inputDelay) {
					acceptInput = true;
				}
			}

			// This runs every frame while the menu is shown, so hovering over a button selects it
			// before the sound and highlight code below.
			Transform hitTransform = MouseCheck();

			if (selection != lastSelection) {
				audio.PlayOneShot(audioSelect, 0.5f);
			}
			lastSelection = selection;

			for (int i = 0; i < buttons.Length; i++) {
				if (selection == i) {
					buttons[i].transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
					buttons[i].renderer.material.SetColor("_Emission", highlightColor);
					buttons[i].renderer.material.SetColor("_Color", highlightColor);
				}
				else {
					buttons[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					buttons[i].renderer.material.SetColor("_Emission", defaultColor);
					buttons[i].renderer.material.SetColor("_Color", defaultColor);
				}
			}

			// A mouse click confirms only when the ray hits the button that is already selected;
			// keys and gamepad buttons confirm whatever is selected.
			if (Input.GetKey("enter") || Input.GetKey("return") || Input.GetButton("A_1") || Input.GetButton("A_2") || Input.GetButton("A_3") || Input.GetButton("A_4") || (Input.GetMouseButtonDown(0) && hitTransform == buttons[selection].transform)) {
				audio.PlayOneShot(audioAccept, 0.5f);
				switch (actions[selection]) {
					case Actions.ResumeGame:
						menuShown = HideMenuRenderer(true);
						break;
					case Actions.RestartLevel:
						menuShown = HideMenuRenderer(true);
						// The level loads only in the fade's completion callback. The menu is
						// hidden first, so menuShown is false and the next Update sets timeScale
						// back to 1.
						CameraFade.StartAlphaFade(Color.black, false, 1.0f, 0.0f, () => {
							Application.LoadLevel(Application.loadedLevel);
						});
						break;
					case Actions.ExitToMainMenu:
						menuShown = HideMenuRenderer(true);
						CameraFade.StartAlphaFade(Color.black, false, 1.0f, 0.0f, () => {
							Application.LoadLevel("Main Menu");
						});
						break;
					case Actions.ExitToDesktop:
						menuShown = HideMenuRenderer(true);
						CameraFade.StartAlphaFade(Color.black, false, 1.0f, 0.0f, () => {
							Application.Quit();
						});
						break;
					case Actions.StoryMode:
						menuShown = HideMenuRenderer(true);
						CameraFade.StartAlphaFade(Color.black, false, 1.0f, 0.0f, () => {
							Application.LoadLevel(1);
						});
						break;
					case Actions.BattleMode:
						menuShown = HideMenuRenderer(true);
						CameraFade.StartAlphaFade(Color.black, false, 1.0f, 0.0f, () => {
							Application.LoadLevel(2);
						});
						break;
					case Actions.Options:
						menuShown = HideMenuRenderer(true);
						break;
				}
			}
		}
		else if (!mainMenu) {
			Time.timeScale = 1.0f;
		}
	}

	/// <summary>
	/// Sets the menu's own renderer and every button renderer to the same state, then returns the
	/// resulting visibility, which is !hide.
	/// </summary>
	private bool HideMenuRenderer(bool hide) {
		if (hide) {
			for (int i = 0; i < buttons.Length; i++) {
				buttons[i].renderer.enabled = false;
			}
			renderer.enabled = false;
		}
		else {
			for (int i = 0; i < buttons.Length; i++) {
				buttons[i].renderer.enabled = true;
			}
			renderer.enabled = true;
		}
		return renderer.enabled;
	}

	/// <summary>
	/// Flips each renderer separately instead of setting one shared value, so it relies on all of
	/// them already agreeing, as the other overload leaves them.
	/// </summary>
	private bool HideMenuRenderer() {
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].renderer.enabled = !buttons[i].renderer.enabled;
		}
		renderer.enabled = !renderer.enabled;
		return renderer.enabled;
	}

	IEnumerator ReloadLevel(float delay) {
		// Normal time is restored first because WaitForSeconds counts scaled time and would never
		// finish while the pause menu holds timeScale at 0.
		Time.timeScale = 1.0f;
		yield return new WaitForSeconds(delay);
		Application.LoadLevel(Application.loadedLevel);
	}

	Transform MouseCheck() {
		//Mouse selection method 1 - Raycast
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		// Casts up to 100 units from the main camera through the cursor, hitting only the layers
		// in layerMask. On a miss, hit stays default and the returned transform is null.
		if (Physics.Raycast(ray, out hit, 100f, layerMask)) {
			for (int i = 0; i < buttons.Length; i++) {
				if (hit.transform == buttons[i].transform) {
					selection = i;
				}
			}
		}
		return hit.transform;
	}
}
