/*
 * Forwards this collider's contacts to the PlayerController on the root object as "Enter" or
 * "Exit" events and tracks a colliding flag. Exits are always forwarded, while enter and stay
 * events are filtered against the root.
 */
using UnityEngine;

public class CollisionCheck : MonoBehaviour {
    private PlayerController player;
    public bool colliding = false;

    void Start() {
        var parent = transform.root;
        player = parent.GetComponent<PlayerController>();
    }

    void OnCollisionEnter(Collision collision) {
        // Skips contacts whose first other collider belongs to this same hierarchy, so a body's
        // own parts never report one another.
        if(collision.contacts.Length > 0 && collision.contacts[0].otherCollider.transform.root != transform.root) {
            player.CollisionCheck("Enter", collision);
            colliding = true;
        }
    }

    void OnCollisionStay(Collision collision) {
        if (collision.contacts.Length > 0 && collision.contacts[0].otherCollider.transform.root != transform.root) {
            // Ongoing contact is reported with the "Enter" type, so each physics step of contact
            // runs through the receiver's enter handling again.
            player.CollisionCheck("Enter", collision);
            colliding = true;
        }
    }

    void OnCollisionExit(Collision collision) {
        player.CollisionCheck("Exit", collision);
        colliding = false;
    }
}
