/*
 * Menu label showing the level selected in the persistent SceneManager; each click advances the
 * selection through levelList and wraps around.
 */
using UnityEngine;

public class Level : MonoBehaviour {
	
	SceneManager sceneManager;
	
	void Start () {
		GameObject sceneManagerObj = GameObject.FindGameObjectWithTag ("Scene Manager");
		sceneManager = sceneManagerObj.GetComponent<SceneManager> ();
		GetComponent<TextMesh> ().text = "Level: " + sceneManager.levelList [sceneManager.levelSelection];
	}
	
	void OnMouseEnter() {
		transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	void OnMouseExit() {
		transform.localScale = new Vector3(1, 1, 1);
	}
	
	void OnMouseUpAsButton () {
		// Wraps past the end: with three levels, index 2 becomes 3, which resets to 0.
		sceneManager.levelSelection++;
		if (sceneManager.levelSelection >= sceneManager.levelList.Length) {
			sceneManager.levelSelection = 0;
		}
		GetComponent<TextMesh>().text = "Level: " + sceneManager.levelList[sceneManager.levelSelection];
	}
}
