/*
 * Forwards this body part's collision enter, stay and exit events to the root MobController,
 * naming the phase as "Enter", "Stay" or "Exit".
 */
using UnityEngine;

public class MobCollisionCheck : MonoBehaviour {

	private MobController mob;

	private void Start() {
		Transform root = transform.root;
		mob = root.GetComponent<MobController>();
	}

	private void OnCollisionEnter(Collision collision) {
		mob.CollisionCheck("Enter", collision);
	}

	private void OnCollisionStay(Collision collision) {
		mob.CollisionCheck("Stay", collision);
	}

	private void OnCollisionExit(Collision collision) {
		mob.CollisionCheck("Exit", collision);
	}
}
