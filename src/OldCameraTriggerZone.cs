/*
 * When the camera's look-at object enters, copies this zone's offset and zoom into the main
 * camera's controller.
 */
using UnityEngine;

public class OldCameraTriggerZone : MonoBehaviour {

	public Vector3 offset;
	public float zoom;
	public OldCameraController camera;

	void Start () {
		GameObject camera_go = GameObject.FindGameObjectWithTag("MainCamera");
		camera = camera_go.GetComponent<OldCameraController>();
	}

	void OnTriggerEnter (Collider collider) {
		if (collider.tag == "Camera Target"){
			camera.offset = offset;
			camera.zoom = zoom;
		}
	}
}
