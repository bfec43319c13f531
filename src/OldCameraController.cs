/*
 * Follows every Player-tagged object each frame. It rebuilds the player list, averages their upper
 * torsos, and sets zoom from how far apart they are. It then smooth-damps both the camera and a
 * kinematic look-at object toward that centre. The offset eases toward a value that trigger zones
 * can set, and those zones detect the look-at object by its tag.
 */
using UnityEngine;
using InControl;

public class OldCameraController : MonoBehaviour {

	private Vector3 velocity1 = Vector3.zero;
	private Vector3 velocity2 = Vector3.zero;
	public float smoothTime = 1.0f;
	public GameObject[] players;
	public PlayerController[] playerController;
	public Vector3 offset;
	public Vector3 currentOffset;
	public Vector3 targetPosition;
	public float zoom;
	private Vector3 lookAtPosition;
	private Vector3 lastLookAtPosition;
	private Vector3 targetCameraPosition;
	private Vector3 cameraPosition;
	private Vector3 lastOffset;
	private GameObject cameraTarget;


	void Start () {
		lastOffset = offset;
		// A trigger sphere with a kinematic rigidbody lets the object fire trigger zones as it is
		// moved by MovePosition.
		cameraTarget = new GameObject();
		cameraTarget.tag = "Camera Target";
		cameraTarget.name = "Camera Target";
		SphereCollider sphereCollider = cameraTarget.AddComponent<SphereCollider>();
		sphereCollider.isTrigger = true;
		sphereCollider.radius = 0.1f;
		cameraTarget.AddComponent<Rigidbody>();
		cameraTarget.rigidbody.isKinematic = true;
		InputManager.Setup();
	}
 
	/// <summary>
	/// R reloads the level once per press and Escape loads "Menu" from any frame.
	/// </summary>
	void Update () {
		if (Input.GetKeyDown(KeyCode.R)){
			Application.LoadLevel(Application.loadedLevel);
		}
		if (Input.GetKey(KeyCode.Escape)){
			Application.LoadLevel("Menu");
		}

		// The device state that Grab reads is refreshed here every frame; players are found before
		// the camera is positioned.
		InputManager.Update();
		FindPlayers();
		UpdatePosition();
	}

	void UpdatePosition () {
		if (playerController.Length > 0 && players.Length > 0){
			// With t = deltaTime/2, at 60 fps t is about 0.0083, so the offset closes under 1% of
			// the gap each frame.
			currentOffset = Vector3.Lerp(lastOffset, offset, Time.deltaTime / 2);

			targetPosition = Vector3.zero;
			for (int i = 0; i < playerController.Length; i++){
				targetPosition += playerController[i].torsoUpper.position;
			}
			targetPosition /= players.Length;
			GetPlayerDistance();
			// For example, offset (0,5,-10) at zoom 0.5 places the camera at the centre plus
			// (0,2.5,-5).
			targetCameraPosition = targetPosition + currentOffset * zoom;
			// Separate velocity fields keep the two dampings independent.
			lookAtPosition = Vector3.SmoothDamp(lastLookAtPosition, targetPosition, ref velocity1, smoothTime);
			cameraPosition = Vector3.SmoothDamp(transform.position, targetCameraPosition, ref velocity2, smoothTime);
			transform.position = cameraPosition;
			cameraTarget.rigidbody.MovePosition(lookAtPosition);
			transform.LookAt(cameraTarget.transform.position);
			lastLookAtPosition = lookAtPosition;
			lastOffset = currentOffset;
		}
	}

	void FindPlayers () {
		players = GameObject.FindGameObjectsWithTag("Player");
		// When no players are found, the old controller array stays, but UpdatePosition's check on
		// players skips it.
		if (players.Length > 0){
			playerController = new PlayerController[players.Length];
			for (int i = 0; i < players.Length; i++){
				playerController[i] = players[i].GetComponent<PlayerController>();
			}
		}
	}

	/// <summary>
	/// Zoom is the farthest torso distance from the centre divided by 6, floored at 0.5; e.g. 4.5
	/// units gives 0.75.
	/// </summary>
	void GetPlayerDistance () {
		float farthestDistance = 0;
		if (players.Length > 1){
			for (int i = 0; i < players.Length; i++){
				float dist = Vector3.Distance(playerController[i].torsoUpper.position, targetPosition);
				if (dist > farthestDistance){
					zoom = dist / 6;
					if (zoom < 0.5f){
						zoom = 0.5f;
					}
					farthestDistance = dist;
				}
			}
		}
		else {
			zoom = 0.5f;
		}
	}
}
