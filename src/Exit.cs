/*
 * Menu button that grows while hovered and, when clicked, quits the application from the callback
 * it hands to CameraFade.StartAlphaFade.
 */
using UnityEngine;

public class Exit : MonoBehaviour {

	void OnMouseEnter() {
		transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	void OnMouseExit() {
		transform.localScale = new Vector3(1, 1, 1);
	}
	
	void OnMouseDown () {
		CameraFade.StartAlphaFade(Color.black, false, 1, 0.0f, () => {
			Application.Quit();
		});
	}
}
