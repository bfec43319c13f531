/*
 * Start button for the menu: a click loads the level selected in SceneManager, and Escape quits,
 * both through CameraFade callbacks.
 */
using UnityEngine;

public class StartGame : MonoBehaviour {
	private SceneManager sceneManager;

	void Start () {
		GameObject sceneManagerObj = GameObject.FindGameObjectWithTag("Scene Manager");
		sceneManager = sceneManagerObj.GetComponent<SceneManager>();
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			CameraFade.StartAlphaFade(Color.black, false, 1, 0.0f, () => {
				Application.Quit();
			});
		}
	}
	
	void OnMouseEnter() {
		transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	void OnMouseExit() {
		transform.localScale = new Vector3(1, 1, 1);
	}
	
	void OnMouseUpAsButton () {
		CameraFade.StartAlphaFade(Color.black, false, 1, 0.0f, () => {
			// The selection is read when the callback runs, so the level chosen last is the one
			// loaded.
			Application.LoadLevel(sceneManager.levelList[sceneManager.levelSelection]);
		});
	}
}
