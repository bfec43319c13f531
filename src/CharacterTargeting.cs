/*
 * Keeps a list of other characters' body parts and props inside this object's trigger volume and,
 * on request, picks one of them as both punch and grab target. The trigger callbacks maintain
 * targetsInSphere. FindTargets, which CharacterPlayer calls before each input pass, scores each
 * entry as distance minus a tag bonus and keeps the lowest score within 90 degrees of the chest's
 * forward.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterTargeting : MonoBehaviour {
	private CharacterIdentity charID;
	public List<GameObject> targetsInSphere;
	public GameObject punchTarget;
	public GameObject grabTarget;

	// Use this for initialization
	private void Start () {
		charID = transform.root.GetComponent<CharacterIdentity>();
	}

	private void OnTriggerEnter(Collider collider)
	{
		// Objects that share this character's root are its own limbs, so they are never added.
		if(collider.transform.root != transform.root) //if the object is not a body part of itself
		{
			if(collider.tag.Contains("Body Part") || collider.tag.Contains("Prop")) //if the object is either a prop or a body part
			{
				targetsInSphere.Add(collider.gameObject); //add to the list of potential targets
			}
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		// Remove drops one matching entry and does nothing for an object that was never added.
		targetsInSphere.Remove(collider.gameObject);
	}

	public void FindTargets()
	{
		punchTarget = null;
		grabTarget = null;

		if(targetsInSphere.Count > 0)
		{
			float lowestDistance = Mathf.Infinity;
			for(int i = 0; i < targetsInSphere.Count; i++)
			{
				if(targetsInSphere[i].transform.root != transform.root)
				{
					// Distance is measured to a point one unit along the head's up from its bounds
					// centre, and the tag bonus then favours weak points: a weak point at 1.0
					// scores 0.75 and beats a plain body part at 0.95, which scores 0.80. Because
					// the comparison is strict, the earlier entry wins a tie.
					float distance = Vector3.Distance(targetsInSphere[i].transform.position, charID.part["head"].renderer.bounds.center + charID.part["head"].up);
					float angle = Vector3.Angle(targetsInSphere[i].transform.position - charID.part["head"].renderer.bounds.center, charID.part["chest"].forward);
					switch(targetsInSphere[i].transform.tag)
					{
					case "Body Part (Weak Point)":
						if(distance - 0.25f < lowestDistance && angle < 90f)
						{
							lowestDistance = distance - 0.25f;
							punchTarget = targetsInSphere[i];
							grabTarget = targetsInSphere[i];
						}
						break;
					case "Body Part":
					case "Body Part (Harmful)":
						if(distance - 0.15f < lowestDistance && angle < 90f)
						{
							lowestDistance = distance - 0.15f;
							punchTarget = targetsInSphere[i];
							grabTarget = targetsInSphere[i];
						}
						break;
					case "Prop (Button)":
					case "Prop (Lever)":
						if(distance - 0.05 < lowestDistance && angle < 90f)
						{
							lowestDistance = distance - 0.05f;
							punchTarget = targetsInSphere[i];
							grabTarget = targetsInSphere[i];
						}
						break;
					default:
						if(distance < lowestDistance && angle < 90f)
						{
							lowestDistance = distance;
							punchTarget = targetsInSphere[i];
							grabTarget = targetsInSphere[i];
						}
						break;
					}
				}
			}
		}
	}
}
