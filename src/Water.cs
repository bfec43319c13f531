/*
 * On each physics step, pushes every rigidbody inside this trigger by forceDirection as an
 * impulse, tracking bodies between enter and exit events.
 */
using UnityEngine;
using System.Collections.Generic;

public class Water : MonoBehaviour
{

    public Vector3 forceDirection;
    public List<GameObject> targetsInArea;

    void FixedUpdate()
    {
        // A body destroyed inside sends no exit, so it is dropped here.
        targetsInArea.RemoveAll(target => !target);
        foreach (GameObject target in targetsInArea)
        {
            target.rigidbody.AddForce(forceDirection, ForceMode.Impulse);
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.rigidbody)
        {
            // The list can hold one object twice, and each exit removes one entry.
            targetsInArea.Add(collider.gameObject);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        targetsInArea.Remove(collider.gameObject);
    }
}
