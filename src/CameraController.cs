using UnityEngine;

public class CameraController : MonoBehaviour {
	
	public GameObject[] players;
	public PlayerController[] playerScript;
	public Vector3 offset;
	public Vector3 targetPosition;
	

	public Vector3 velocity1 = Vector3.zero;
	public Vector3 velocity2 = Vector3.zero;
	Vector3 lastLookAtPosition;
	
	public float zoom;
	public float smoothTime = 1.0F;
	
	public bool follow;
	
	// Use this for initialization
	void Start () {
	
	// Set up once here; it is advanced every frame in Update.
	InControl.InputManager.Setup();
	
	}
	
	// Update is called once per frame
	void Update () {
		
		//restart game
		if(Input.GetKeyDown(KeyCode.R)){
			Application.LoadLevel(Application.loadedLevel);
		}
		
		//quit
		if(Input.GetKey(KeyCode.Escape))
			Application.Quit();
		
		InControl.InputManager.Update();
		
		if(follow){
			// Re-found every frame, so retagged players join or leave the framing straight away.
			FindPlayers();
			
			if(players != null && players.Length > 0){
				//find target position
				targetPosition = Vector3.zero;		
				for(int i =0; i < players.Length; i++){
					// Every Player-tagged object must carry a PlayerController with torsoUpper
					// set.
					targetPosition += playerScript[i].torsoUpper.position;
					
					//enable player tag if not falling
					if(playerScript[i].torsoUpper.position.y >= -5)
					playerScript[i].torsoUpper.root.tag = "Player";
				}
				// Midpoint of all upper torsos, e.g. players at x 0 and x 4 give x 2.
				targetPosition /= players.Length;
				
				//set the zoom based on distance
				GetPlayerDistance();
			
				//create offset position
				Vector3 wantedCameraPosition = targetPosition + (offset*zoom);
				
				//smooth look at
				Vector3 lookAt = Vector3.SmoothDamp(lastLookAtPosition, targetPosition, ref velocity1, smoothTime, 0.5f);
				
				//smooth damp used to stop sudden switches of target (e.g. furthest player switches from one to another)
				Vector3 smoothPosition = Vector3.SmoothDamp(transform.position, wantedCameraPosition, ref velocity2, smoothTime, 0.5f);
				
				//move the camera to the smooth position
				transform.position = smoothPosition;
			
				transform.LookAt(lookAt);
				
				// Kept so the next frame damps from this point, not from the target.
				lastLookAtPosition = lookAt;
			}
		}
	}
	
	void FindPlayers(){
		players = GameObject.FindGameObjectsWithTag("Player");
		if(players != null){	
			playerScript = new PlayerController[players.Length];
			for(int i =0; i < players.Length; i++){
				playerScript[i] = players[i].GetComponent<PlayerController>();
			}
		}
	}
	
	void GetPlayerDistance(){
		float farthestDistance = 0;
		
		for(int i = 0; i < players.Length; i++){
		
			float distance = Vector3.Distance(playerScript[i].torsoUpper.position, targetPosition);
			
			if(distance > farthestDistance)
				{zoom = distance / 10;
					farthestDistance = distance;
					if(zoom < 0.6f)
					zoom = 0.6f;
				}
				
			
		
		}
	
	}
	
}
