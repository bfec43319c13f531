/*
 * Follows every object tagged "Player" by averaging their "chest" parts into a centre each physics
 * step and zooming out with the farthest one. The camera and a kinematic "Camera Target" are eased
 * toward that centre with SmoothDamp, and the camera aims at the target. It also sets up and polls
 * InControl. R reloads the level and Escape loads "Menu" after a one-second fade.
 */
using UnityEngine;

public class SceneCamera : MonoBehaviour {

	public GameObject[] players;
	public Player[] player;

	public Vector3 offset;
	public Vector3 currentOffset;
	public Vector3 targetPosition;

	public float zoom;

	public float smoothTime = 1.0f;
	private Vector3 velocity1 = Vector3.zero;
	private Vector3 velocity2 = Vector3.zero;
	private Vector3 lookAtPosition;
	private Vector3 lastLookAtPosition;

	private Vector3 targetCameraPosition;
	private Vector3 cameraPosition;

	private Vector3 lastOffset;

	private GameObject cameraTarget;

	void Start() {
		lastOffset = offset;
		cameraTarget = new GameObject();
		cameraTarget.tag = "Camera Target";
		cameraTarget.name = "Camera Target";
		SphereCollider sCollider = cameraTarget.AddComponent<SphereCollider>();
		sCollider.isTrigger = true;
		sCollider.radius = 0.1f;
		// Kinematic, so MovePosition places it without physics pushing it around.
		cameraTarget.AddComponent<Rigidbody>();
		cameraTarget.rigidbody.isKinematic = true;
		// Setup runs here and Update polls every frame, which is what makes device input readable
		// to players.
		InControl.InputManager.Setup();
	}

	void Update() {
		InControl.InputManager.Update();
	}
	
	void FixedUpdate() {
		if (Input.GetKey(KeyCode.R)) {
			CameraFade.StartAlphaFade(Color.black, false, 1f, 0f, delegate(){
				Application.LoadLevel(Application.loadedLevel);
			} );
		}
		if (Input.GetKey(KeyCode.Escape)) {
			CameraFade.StartAlphaFade(Color.black, false, 1f, 0f, delegate(){
				Application.LoadLevel("Menu");
			} );
		}

		FindPlayers();
		UpdatePosition();
	}
	
	void UpdatePosition() {
		if (player.Length > 0 && players.Length > 0) {
			// Lerping by deltaTime / 2 eases any change to offset over several steps.
			currentOffset = Vector3.Lerp(lastOffset, offset, Time.deltaTime / 2);
			targetPosition = Vector3.zero;
			for (int i = 0; i < player.Length; i++) {
				targetPosition += player[i].part["chest"].position;
			}
			targetPosition = targetPosition / players.Length;
			GetPlayerDistance();
			// The camera sits at the centre plus offset scaled by zoom.
			targetCameraPosition = targetPosition + currentOffset * zoom;
			lookAtPosition = Vector3.SmoothDamp(lastLookAtPosition, targetPosition, ref velocity1, smoothTime);
			cameraPosition = Vector3.SmoothDamp(transform.position, targetCameraPosition, ref velocity2, smoothTime);

			transform.position = cameraPosition;
			cameraTarget.rigidbody.MovePosition(lookAtPosition);
			transform.LookAt(cameraTarget.transform.position);
			lastLookAtPosition = lookAtPosition;
			lastOffset = currentOffset;
		}
	}

	void FindPlayers() {
		players = GameObject.FindGameObjectsWithTag("Player");
		// With nothing tagged, player keeps its old array while players is empty, so
		// UpdatePosition skips the step.
		if (players.Length > 0) {
			player = new Player[players.Length];
			for (int i = 0; i < players.Length; i++) {
				player[i] = players[i].GetComponent<Player>();
			}
		}
	}

	void GetPlayerDistance() {
		float maxDist = 0f;
		if (players.Length > 1) {
			for (int i = 0; i < players.Length; i++) {
				float thisDist = Vector3.Distance(player[i].part["chest"].position, targetPosition);
				if (thisDist > maxDist) {
					// Zoom is the farthest chest distance divided by 6, but at least 0.5. For
					// example, 6 gives 1 and 2 gives 0.5; a single player always gets 0.5.
					zoom = thisDist / 6;
					if (zoom < 0.5f) {
						zoom = 0.5f;
					}
					maxDist = thisDist;
				}
			}
		}
		else {
			zoom = 0.5f;
		}
	}
}
