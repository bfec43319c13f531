/*
 * Counts the timer down each frame; at zero, it pushes every rigidbody within radius away from
 * this object and then destroys the object.
 */
using UnityEngine;

public class Boom : MonoBehaviour {

public float radius = 5.0F;
public float power = 10.0F;
public float timer = 5.0f;

    void Update(){
    	timer -= Time.deltaTime;
    	// Uses <= because deltaTime steps rarely land exactly on zero.
    	if(timer <= 0){
    		Explode();
    		Destroy(gameObject);
    	}
    }

	void Explode(){
		Vector3 explosionPos = transform.position;
		Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
		foreach (Collider hit in colliders) {
			// Only bodies with a rigidbody are pushed; 3.0 adds lift.
			if (hit && hit.rigidbody)
				hit.rigidbody.AddExplosionForce(power, explosionPos, radius, 3.0F);
		}
		
	}
	
}
