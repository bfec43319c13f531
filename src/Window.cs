/*
 * Breaks a window pane on a hard enough hit. Its collider and renderer turn off, its particles and
 * a random break sound play, and it is destroyed five seconds later.
 */
using UnityEngine;

public class Window : MonoBehaviour {

    public AudioClip[] breakSound;
    
    void OnCollisionEnter(Collision collision)
    {
        float force;

        if(collision.rigidbody)
        {
            force = Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity) * collision.rigidbody.mass;
        }
        else
        {
            force = Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity) * 10;
        }

        // Impact is the speed along the normal times the other body's mass, or times 10 for a
        // static collider. Mass 2 at 12 gives 24, enough only for a Harmful-tagged object, since
        // only above 30 breaks the pane for anything.
        if(force > 20 && collision.transform.tag == "Harmful" || force > 30)
        {
            collider.enabled = false;
            transform.renderer.enabled = false;
            transform.particleSystem.Play();
            Destroy(gameObject, 5);
            audio.PlayOneShot(breakSound[Random.Range(0, breakSound.Length)]);
        }
    }
}
