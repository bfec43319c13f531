/*
 * Collects other players' body parts and props that enter this trigger. Each frame it picks the
 * nearest one within a field-of-view angle of the chest as grab target, and only weak points also
 * become punch target. Each tag lowers the measured distance by its own amount, so some kinds win
 * over others at similar range.
 */
using UnityEngine;
using System.Collections.Generic;

public class Targeting : MonoBehaviour {
	
	public float fov = 120; //Field of View (Angle)
	public List<GameObject> targetsInSphere;
	public GameObject punchTarget;
	public GameObject grabTarget;
	
	private Player player;
	
	void Start () {
		player = transform.root.GetComponent<Player>();
	}
	
	// Update is called once per frame
	void Update () {
		FindTargets();
	}
	
	void OnTriggerEnter (Collider collider) {
		// Colliders with the same root, which are this player's own body, are ignored.
		if (collider.transform.root != transform.root) {
			if (collider.tag.Contains("Body Part") || collider.tag.Contains("Prop")) {
				targetsInSphere.Add(collider.gameObject);
			}
		}
	}
	
	void OnTriggerExit (Collider collider) {
		targetsInSphere.Remove(collider.gameObject);
	}
	
	public void FindTargets () {
		
		punchTarget = null;
		grabTarget = null;
		
		if (targetsInSphere.Count > 0) {
			float closest = float.PositiveInfinity;
			
			for (int i = 0; i < targetsInSphere.Count; i++) {
				if (targetsInSphere[i] != null) {
					if (targetsInSphere[i].transform.root != transform.root) {
						float targetDistance = Vector3.Distance(targetsInSphere[i].transform.position, player.part["head"].position);
						
						Vector3 target = targetsInSphere[i].transform.position - player.part["head"].renderer.bounds.center;
						// face runs from 0 to 180 degrees off the chest's forward, so fov 120
						// rejects only targets more than 120 degrees away.
						float face = Vector3.Angle(target, player.part["chest"].forward);
						
						switch (targetsInSphere[i].transform.tag) {
						case "Body Part (Weak Point)":
							// All tags share one closest value: a weak point 1.0 away scores 0.75,
							// so a body part 0.8 away (0.65) still takes grabTarget while
							// punchTarget stays on the weak point.
							if (targetDistance - 0.25f < closest && face < fov) {
								closest = targetDistance -0.25f;
								punchTarget = targetsInSphere[i];
								grabTarget = targetsInSphere[i];
							}
							break;
						case "Body Part":
						case "Body Part (Harmful)":
							if (targetDistance - 0.15f < closest && face < fov) {
								closest = targetDistance -0.15f;
								grabTarget = targetsInSphere[i];
							}
							break;
						case "Prop (Button)":
						case "Prop (Lever)":
							if (targetDistance - 0.05 < closest && face < fov) {
								closest = targetDistance -0.05f;
								grabTarget = targetsInSphere[i];
							}
							break;
						default:
							if (targetDistance < closest && face < fov) {
								closest = targetDistance;
								grabTarget = targetsInSphere[i];
							}
							break;
						}
					}
				}
			}
		}
	}
}
