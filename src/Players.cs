/*
 * Menu label showing the player count stored on SceneManager. Each click steps the count, and 4
 * becomes 5, which wraps to 1.
 */
using UnityEngine;

public class Players : MonoBehaviour {
	
	SceneManager sceneManager;
	
	void Start () {
		GameObject sceneManagerObj = GameObject.FindGameObjectWithTag("Scene Manager");
		sceneManager = sceneManagerObj.GetComponent<SceneManager>();
		SetPlayers();
	}
	
	void OnMouseEnter() {
		transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	void OnMouseExit() {
		transform.localScale = new Vector3(1, 1, 1);
	}
	
	void OnMouseUpAsButton () {
		sceneManager.totalPlayers++;
		if (sceneManager.totalPlayers > 4) {
			sceneManager.totalPlayers = 1;
		}
		
		SetPlayers ();
	}
	
	void SetPlayers () {
		
		string players = string.Empty;
		
		// Counts outside 1 to 4 leave the label empty.
		switch (sceneManager.totalPlayers) {
		case 1:
			players = "Players: One";
			break;
		case 2:
			players = "Players: Two";
			break;
		case 3:
			players = "Players: Three";
			break;
		case 4:
			players = "Players: Four";
			break;
		}
		
		GetComponent<TextMesh>().text = players;
	}
}
