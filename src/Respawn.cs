/*
 * Resets players who enter this trigger. The whole character under the root is destroyed and a
 * fresh copy of its prefab is spawned, player 1 at spawnPointA and player 2 at spawnPointB. Both
 * the plain name from CharacterIdentity and the "(Clone)" name Unity gives instances are accepted.
 * Update counts each player's one-second lockout down.
 */
using UnityEngine;

public class Respawn : MonoBehaviour {

    public GameObject p1;
    public GameObject p2;

    public Transform spawnPointA;
    public Transform spawnPointB;

    private bool p1Spawned = false;
    private bool p2Spawned = false;

    private float p1Timer;
    private float p2Timer;
	
	// Update is called once per frame
	void Update () {
        if (p1Spawned)
        {
            p1Timer -= Time.deltaTime;

            if (p1Timer <= 0)
            {
                p1Spawned = false;
            }
        }

        if (p2Spawned)
        {
            p2Timer -= Time.deltaTime;

            if (p2Timer <= 0)
            {
                p2Spawned = false;
            }
        }
	}

    void OnTriggerEnter(Collider collision)
    {
        if ((collision.transform.root.name == "Player 1" && p1Spawned == false) || (collision.transform.root.name == "Player 1(Clone)" && p1Spawned == false))
        {
            p1Spawned = true;
            // A ragdoll has many colliders that can enter at the same moment; the lockout makes
            // only the first of them spawn a new character.
            p1Timer = 1;

            GameObject target = collision.transform.root.gameObject;

            Destroy(target);

            Instantiate(p1, spawnPointA.position, Quaternion.identity);
        }

        if ((collision.transform.root.name == "Player 2" && p2Spawned == false) || (collision.transform.root.name == "Player 2(Clone)" && p2Spawned == false))
        {
            p2Spawned = true;
            p2Timer = 1;

            GameObject target = collision.transform.root.gameObject;

            Destroy(target);

            Instantiate(p2, spawnPointB.position, Quaternion.identity);
        }
    }
}
