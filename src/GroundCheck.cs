/*
 * Sets the root PlayerController's onGround and inWater flags from this collider's contacts.
 * Contacts with the player's own body are ignored, and the flags are left as they are while the
 * player is unconscious or dead.
 */
using UnityEngine;

public class GroundCheck : MonoBehaviour {

	private PlayerController player;

	void Start () {
		Transform root = transform.root;
		player = root.GetComponent<PlayerController>();
	}


	void OnCollisionEnter (Collision collision) {
		if (collision.transform.root.gameObject != transform.root.gameObject){
			if (player.playerState != PlayerController.state.unconscious && player.playerState != PlayerController.state.dead){
				player.onGround = true;
			}
		}
	}

	/// <summary>
	/// Setting the flag every step while touching restores it after another contact's exit has
	/// cleared it.
	/// </summary>
	void OnCollisionStay (Collision collision) {
		if (collision.transform.root.gameObject != transform.root.gameObject){
			if (player.playerState != PlayerController.state.unconscious && player.playerState != PlayerController.state.dead){
				player.onGround = true;
			}
		}
	}

	/// <summary>
	/// Any single object leaving clears onGround, even while others still touch, until the next
	/// Stay.
	/// </summary>
	void OnCollisionExit (Collision collision) {
		if (collision.transform.root.gameObject != transform.root.gameObject){
			if (player.playerState != PlayerController.state.unconscious && player.playerState != PlayerController.state.dead){
				player.onGround = false;
			}
		}
	}

	/// <summary>
	/// Water is recognised by the tag on the root of the other collider.
	/// </summary>
	void OnTriggerStay (Collider collider) {
		if (collider.transform.root.gameObject.tag == "Water"){
			if (player.playerState != PlayerController.state.unconscious && player.playerState != PlayerController.state.dead){
				player.inWater = true;
			}
		}
	}

	void OnTriggerExit (Collider collider) {
		if (collider.transform.root.gameObject.tag == "Water"){
			if (player.playerState != PlayerController.state.unconscious && player.playerState != PlayerController.state.dead){
				player.inWater = false;
			}
		}
	}
}
