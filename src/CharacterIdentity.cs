/*
 * Sets up one ragdoll character when it awakes. It colours the character, tags and names it as a
 * player or a mob, and builds the part map from fixed child paths that CharacterCollision and
 * CharacterHealth read later. It can randomly rescale the body and groups of parts. Every part
 * with a rigidbody then moves directly under the root with physics turned on, and chosen
 * neighbouring parts stop colliding with each other. For player characters, Update asks the
 * CharacterPlayer component for input every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterIdentity : MonoBehaviour {

    // Collision stuff
    public Dictionary<string, Transform> part = new Dictionary<string, Transform>();

    private bool playerControlled = false;

    // Gang Stuff
    public string gangName = "None";

    /// <summary>
    /// -1 marks a mob; 0 to 9 make a player character named after its number.
    /// </summary>
    [Range(-1, 9)]
    public int player = -1;
    public Color actorColor = Color.gray;

    public float viewRange = 2;

    // Idle
    public bool idle = false;
    public float idleTime;

    public bool scaleMe = false;

    private CharacterPlayer charPlayer;

    void Awake ()
    {
        renderer.material.color = actorColor;

        if (player > -1)
        {
            tag = "Player";
            // Names such as "Player 1" are what Respawn matches when it resets a character.
            transform.name = ("Player " + player);
        }
        else
        {
            tag = "Mob";
            // Mobs are numbered by how many Mob-tagged objects exist when this one awakes.
            transform.name = ("Mob " + GameObject.FindGameObjectsWithTag("Mob").Length);
        }

        // Assigning Actor Part Transforms

        part["head"] = transform.Find("hips/chest/head");
        // Each path must exist under the character, since later lines use these entries without
        // null checks.
        part["eyes"] = transform.Find("hips/chest/head/eyes");
        part["chest"] = transform.Find("hips/chest");
        part["stomach"] = transform.Find("hips/chest/stomach");
        part["hips"] = transform.Find("hips");
        part["groin"] = transform.Find("hips/groin");
        part["leftArm"] = transform.Find("hips/chest/leftArm");
        part["leftForarm"] = transform.Find("hips/chest/leftArm/leftForarm");
        part["leftHand"] = transform.Find("hips/chest/leftArm/leftForarm/leftHand");
        part["leftThigh"] = transform.Find("hips/leftThigh");
        part["leftLeg"] = transform.Find("hips/leftThigh/leftLeg");
        part["rightArm"] = transform.Find("hips/chest/rightArm");
        part["rightForarm"] = transform.Find("hips/chest/rightArm/rightForarm");
        part["rightHand"] = transform.Find("hips/chest/rightArm/rightForarm/rightHand");
        part["rightThigh"] = transform.Find("hips/rightThigh");
        part["rightLeg"] = transform.Find("hips/rightThigh/rightLeg");
        part["ball"] = transform.Find("hips/ball");
        part["targetFinder"] = transform.Find("hips/chest/targetFinder");

        // Scaling


        if (scaleMe)
        {
            //whole body;
            float scaleFactor = Random.Range(0.5f, 1.5f);

            // Each factor lies between 0.5 and 1.5. The whole body gets one, and each group below
            // gets its own, with left and right sharing a factor so both sides match.
            Vector3 scaleVar = new Vector3(scaleFactor, scaleFactor, scaleFactor);
            transform.localScale = scaleVar;

            //head
            scaleFactor = Random.Range(0.5f, 1.5f);

            scaleVar = new Vector3(scaleFactor, scaleFactor, scaleFactor);
            // Part scales multiply with their parents': a body at 1.2 and a chest at 0.5 give a
            // chest at 0.6, which it keeps when reparented below.
            part["head"].localScale = scaleVar;

            //chest
            scaleFactor = Random.Range(0.5f, 1.5f);

            scaleVar = new Vector3(scaleFactor, scaleFactor, scaleFactor);
            part["chest"].localScale = scaleVar;

            //hips
            scaleFactor = Random.Range(0.5f, 1.5f);

            scaleVar = new Vector3(scaleFactor, scaleFactor, scaleFactor);
            part["hips"].localScale = scaleVar;

            //arms
            scaleFactor = Random.Range(0.5f, 1.5f);

            scaleVar = new Vector3(scaleFactor, scaleFactor, scaleFactor);
            part["leftArm"].localScale = scaleVar;
            part["rightArm"].localScale = scaleVar;

            //forarms
            scaleFactor = Random.Range(0.5f, 1.5f);

            scaleVar = new Vector3(scaleFactor, scaleFactor, scaleFactor);

            part["leftForarm"].localScale = scaleVar;
            part["rightForarm"].localScale = scaleVar;

            //hands
            scaleFactor = Random.Range(0.5f, 1.5f);

            scaleVar = new Vector3(scaleFactor, scaleFactor, scaleFactor);

            part["leftHand"].localScale = scaleVar;
            part["rightHand"].localScale = scaleVar;
        }

        // Parts with a rigidbody are lifted out of the nested hierarchy to sit directly under the
        // root, so each moves by its own physics rather than with its parent. They start
        // simulating only now, after any rescale.
        foreach (KeyValuePair<string, Transform> entry in part) {
            if (entry.Value.rigidbody)
            {
                entry.Value.parent = transform;
                entry.Value.rigidbody.isKinematic = false;
            }
        }

        // Only the listed pairs are exempt; other parts of the same body still collide, and
        // CharacterCollision filters those contacts out by root.
        Physics.IgnoreCollision(part["leftForarm"].collider, part["chest"].collider);
        Physics.IgnoreCollision(part["rightForarm"].collider, part["chest"].collider);

        Physics.IgnoreCollision(part["stomach"].collider, part["chest"].collider);
        Physics.IgnoreCollision(part["stomach"].collider, part["hips"].collider);
        Physics.IgnoreCollision(part["stomach"].collider, part["groin"].collider);

        Physics.IgnoreCollision(part["groin"].collider, part["chest"].collider);
        Physics.IgnoreCollision(part["groin"].collider, part["hips"].collider);
        Physics.IgnoreCollision(part["groin"].collider, part["leftThigh"].collider);
        Physics.IgnoreCollision(part["groin"].collider, part["rightThigh"].collider);


        part["ball"].rigidbody.useConeFriction = true;


        // May be null on mobs, since it is only used when player is 0 or above.
        charPlayer = GetComponent<CharacterPlayer>();
    }

	// Update is called once per frame
	void Update () {

        if (player > -1)
        {
            charPlayer.GetInput();
        }
	}
}
