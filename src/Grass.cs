/*
 * Makes a blade of grass sway. Its centre of mass is raised one unit, and each physics step pushes
 * it by the horizontal part of gravity times its mass and a random 5 to 10, so it only drifts
 * while something like Wind tilts Physics.gravity. Anything inside its trigger tilts it one way or
 * the other, depending on whether that thing is nearer the front or the back.
 */
using UnityEngine;

public class Grass : MonoBehaviour {

    // Use this for initialization
    void Start () {
        rigidbody.centerOfMass = Vector3.up;
    }
	
	// Update is called once per frame
	void FixedUpdate () {
        rigidbody.AddForce(new Vector3(Physics.gravity.x, 0, Physics.gravity.z) * (rigidbody.mass * Random.Range(5f, 10f)));
    }

    void OnTriggerStay(Collider collider) {
        // An object exactly midway between the front and back points gets no torque.
        if (Vector3.Distance(collider.transform.position, transform.position + transform.forward) < Vector3.Distance(collider.transform.position, transform.position - transform.forward)) {
            rigidbody.AddRelativeTorque(transform.right * 20, ForceMode.Impulse);
        }
        else if (Vector3.Distance(collider.transform.position, transform.position - transform.forward) < Vector3.Distance(collider.transform.position, transform.position + transform.forward)) {
            rigidbody.AddRelativeTorque(-transform.right * 20, ForceMode.Impulse);
        }
    }
}
