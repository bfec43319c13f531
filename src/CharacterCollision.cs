/*
 * Turns the physics contacts of one body part of a ragdoll character into state on the character's
 * other components. Start finds the part's name by looking up its transform in the
 * CharacterIdentity part map. Every enter, stay and exit contact then runs through
 * CollisionSorter. There, feet set or clear the CharacterPhysics ground flags, and hands pin
 * themselves with a hinge to what they touch while the matching grab flag is on. New contacts on
 * parts other than the ball and legs are weighed by DamageCheck and passed on to CharacterHealth.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterCollision : MonoBehaviour
{
    /// <summary>
    /// Key of this transform in the part map, or null when it is not listed; while it is null,
    /// CollisionSorter does nothing.
    /// </summary>
    private string thisPartName;

    private CharacterIdentity charID;
    private CharacterPhysics charPhysics;
    private CharacterHealth charHealth;

    // Use this for initialization
    void Start()
    {
        // The shared character components sit on the root of the hierarchy, which each part still
        // reaches after CharacterIdentity reparents it directly under that root.
        Transform actor = transform.root;

        charID = actor.GetComponent<CharacterIdentity>();
        charPhysics = actor.GetComponent<CharacterPhysics>();
        charHealth = actor.GetComponent<CharacterHealth>();

        // CharacterIdentity fills the part map in Awake, which runs before any Start, so this
        // lookup sees every entry.
        foreach (KeyValuePair<string, Transform> entry in charID.part)
        {
            if (entry.Value == transform)
            {
                thisPartName = entry.Key;
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        CollisionSorter(collision, false);

        // Feet are skipped here by object name, not by the looked-up part name, so contacts on the
        // ball and legs deal no damage.
        if(transform.name != "ball" && transform.name != "leftLeg" && transform.name != "rightLeg")
        {
            DamageCheck(collision);
        }
    }

    void OnCollisionStay(Collision collision)
    {
        CollisionSorter(collision, false);
    }

    void OnCollisionExit(Collision collision)
    {
        CollisionSorter(collision, true);
    }

    void CollisionSorter(Collision collision, bool collisionExit)
    {
        // Only contacts with objects outside this character count, so limbs touching each other
        // neither ground the character nor get grabbed.
        if (thisPartName != null && collision.contacts.Length > 0 && collision.contacts[0].otherCollider.transform.root != transform.root)
        {
            switch (thisPartName)
            {
                case "ball":
                case "leftLeg":
                case "rightLeg":

                    // Angle between the contact normal and straight up: 0 for flat ground and 90
                    // for a wall; 45 or less counts as standing.
                    float angle = Vector3.Angle(collision.contacts[0].normal, Vector3.up);

                    if (angle <= 45)
                    {
                        // Enter and stay at a walkable angle keep the character grounded and reset
                        // groundCheckTimer, but not during a jump; an exit, or any such contact
                        // during a jump, clears onGround.
                        if (collisionExit == false && charPhysics.jumping == false)
                        {
                            charPhysics.onGround = true;
                            charPhysics.canJump = true;
                            charPhysics.groundCheckTimer = 0;
                        }
                        else
                        {
                            charPhysics.onGround = false;
                        }
                    }

                    break;

                //hand collision
                case "leftHand":

                    if(charPhysics.leftGrab)
                    {
                        print("checking for joint");

                        // Only one hinge per hand, so later contacts while the hand is still
                        // holding on add no more joints.
                        if (transform.GetComponent<HingeJoint>() == null)
                        {
                            print("creating joint");

                            HingeJoint newHinge = gameObject.AddComponent<HingeJoint>();

                            // JointLimits is a struct, so it is copied, edited and assigned back;
                            // min and max of 0 with useLimits on keep the hinge from turning.
                            JointLimits limits = newHinge.limits;

                            limits.min = 0.0f;
                            limits.max = 0.0f;

                            newHinge.limits = limits;

                            newHinge.useLimits = true;

                            // A contact with a rigidbody ties the hand to that body so both move
                            // together; a static collider gets a null connectedBody, which anchors
                            // the hinge to the world.
                            if (collision.rigidbody)
                            {
                                Debug.Log("Attaching to Rigidbody");
                                newHinge.connectedBody = collision.rigidbody;
                                // A force above 150 breaks the joint, which releases the grip.
                                newHinge.breakForce = 150;
                            }
                            else
                            {
                                Debug.Log("Attaching to World");
                                newHinge.connectedBody = null;
                                newHinge.breakForce = 150;
                            }
                        }

                    }
                    break;

                case "rightHand":

                    // Same as the left hand, driven by rightGrab.
                    if(charPhysics.rightGrab)
                    {
                        print("checking for joint");

                        if (transform.GetComponent<HingeJoint>() == null)
                        {
                            print("creating joint");

                            HingeJoint newHinge = gameObject.AddComponent<HingeJoint>();

                            JointLimits limits = newHinge.limits;

                            limits.min = 0.0f;
                            limits.max = 0.0f;

                            newHinge.limits = limits;

                            newHinge.useLimits = true;

                            if (collision.rigidbody)
                            {
                                Debug.Log("Attaching to Rigidbody");
                                newHinge.connectedBody = collision.rigidbody;
                                newHinge.breakForce = 150;
                            }
                            else
                            {
                                Debug.Log("Attaching to World");
                                newHinge.connectedBody = null;
                                newHinge.breakForce = 150;
                            }
                        }
                    }


                    break;

                default:

                    break;
            }
        }
    }

    /// <summary>
    /// One contact gives two figures. collisionForce is the relative speed and decides whether any
    /// damage happens. force is the speed along the first contact normal, times the other body's
    /// mass, divided by 100, and is the amount dealt.
    /// </summary>
    void DamageCheck(Collision collision)
    {
        float mass = 0;
        float force = 0;

        float collisionForce = collision.relativeVelocity.magnitude;

        if (collision.rigidbody)
        {
            mass = collision.rigidbody.mass;
            // Example: a body of mass 50 meeting the part at 20 along the normal gives 20 × 50 /
            // 100 = 10 damage.
            force = Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity) * collision.rigidbody.mass / 100;

            // Harmful bodies and props multiply both figures by 10, so that same hit deals 100 and
            // passes the speed gate far more easily.
            if (collision.rigidbody.tag == "Body Part (Harmful)" || collision.rigidbody.tag == "Prop (Harmful)")
            {
                force = force * 10;
                collisionForce = collisionForce * 10;
            }
        }
        else
        {
            // Static colliders have no rigidbody mass, so a fixed 10 is used: hitting a wall
            // head-on at 16 gives 1.6, rounded to 2.
            mass = 10;
            force = Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity) * mass / 100;
        }

        // Below a relative speed of 15 nothing is dealt, whatever the force.
        if (collisionForce > 15)
        {
            // Parts tagged as weak points pass true, which doubles the damage in
            // CharacterHealth.TakeDamage.
            if (transform.tag == "Body Part (Weak Point)")
            {
                charHealth.TakeDamage(Mathf.RoundToInt(force), true);
            }
            else
            {
                charHealth.TakeDamage(Mathf.RoundToInt(force), false);
            }
        }
    }
}
