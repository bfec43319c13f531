/*
 * Follows every object tagged Player each physics step: it rebuilds the player list, aims at the
 * average chest position and backs away along an offset scaled by how spread out the players are.
 * Both the look-at point and the camera position are smoothed with SmoothDamp. The look-at point
 * is carried by a kinematic trigger object created in Start, and the camera then looks at that
 * object.
 */
using UnityEngine;

public class FemurCameraController : MonoBehaviour {
	public GameObject[] players;
	public CharacterIdentity[] charID;
	public Vector3 offset;
	public Vector3 currentOffset;
	public Vector3 targetPosition;
	public float smoothTime = 1f;
	public float zoom;
	private Vector3 lookAtPosition;
	private Vector3 lastLookAtPosition;
	private Vector3 targetCameraPosition;
	private Vector3 cameraPosition;
	private Vector3 lastOffset;
	private Vector3 velocity1 = Vector3.zero;
	private Vector3 velocity2 = Vector3.zero;
	private Vector3 velocity3 = Vector3.zero;

	private GameObject cameraTarget;

	// Use this for initialization
	private void Start () {
		lastOffset = offset;

		cameraTarget = new GameObject();
		cameraTarget.tag = "Camera Target";
		cameraTarget.name = "Camera Target";
		SphereCollider boundary = cameraTarget.AddComponent<SphereCollider>();
		boundary.isTrigger = true;
		boundary.radius = 0.1f;
		cameraTarget.AddComponent<Rigidbody>();
		cameraTarget.rigidbody.isKinematic = true;
	}
	
	private void FixedUpdate () {
		FindPlayers();
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if(players.Length > 0)
		{
			//lerp from the last offset and focus position
			currentOffset = Vector3.Lerp(lastOffset, offset, Time.deltaTime / 2);
			
			//find all the players' average position, which becomes the maincharacter
			targetPosition = Vector3.zero;
			for(int i = 0; i < charID.Length; i++)
			{
				targetPosition += charID[i].part["chest"].position;
			}
			// This divides by the player count, so chests at x = 0 and x = 10 put the target at x
			// = 5.
			targetPosition /= players.Length;
			
			GetPlayerDistance();

			//determine offset
			targetCameraPosition = targetPosition + (currentOffset * zoom);
			//smooth the camera movement from its previous position
			lookAtPosition = Vector3.SmoothDamp(lastLookAtPosition, targetPosition, ref velocity1, smoothTime);
			cameraPosition = Vector3.SmoothDamp(transform.position, targetCameraPosition, ref velocity2, smoothTime);

			//actually move camera
			transform.position = cameraPosition;
			cameraTarget.rigidbody.MovePosition(lookAtPosition);
			transform.LookAt(cameraTarget.transform.position);

			lastLookAtPosition = lookAtPosition;
			// Because lastOffset is replaced each step, currentOffset closes a fixed share of the
			// remaining gap to offset each step, 1% at a 0.02 s step.
			lastOffset = currentOffset;
		}
	}

	private void FindPlayers()
	{
		players = GameObject.FindGameObjectsWithTag("Player");
		if(players.Length > 0)
		{
			charID = new CharacterIdentity[players.Length];
			for(int i = 0; i < players.Length; i++)
			{
				charID[i] = players[i].GetComponent<CharacterIdentity>();
			}
		}
	}

	private void GetPlayerDistance()
	{
		float farthestDistance = 0;
		for(int i = 0; i < players.Length; i++)
		{
			// A single player sits at distance 0, which never beats 0, so zoom keeps its previous
			// value. Two players 30 apart are each 15 from the centre and give zoom 1.5, while two
			// players 8 apart give 0.4, which is raised to 0.6.
			float distance = Vector3.Distance(charID[i].part["chest"].position, targetPosition);
			
			// Zoom follows the farthest player from the centre; the floor is 0.6.
			if(distance > farthestDistance)
			{
				zoom = distance / 10f;
				if(zoom < 0.6f)
				{
					zoom = 0.6f;
				}
				farthestDistance = distance;
			}
		}
	}
}
