/*
 * Kills a player character that stays in this trigger. After killDelay seconds it allows death and
 * deals huge weak-spot damage, which drives health below zero, so CharacterHealth marks the
 * character dead on its next Update.
 */
using UnityEngine;
using System.Collections;

public class KillZone : MonoBehaviour
{

    public float killDelay = 1.0f;

    void OnTriggerStay(Collider collider)
    {
        // A new coroutine starts on each physics step the player stays inside; the targetFinder
        // child is ignored.
        if (collider.transform.root.name.Contains("Player") && collider.transform.name != "targetFinder")
        {
            CharacterHealth target = collider.transform.root.GetComponent<CharacterHealth>();
            StartCoroutine(KillPlayer(target));
        }
    }

    IEnumerator KillPlayer(CharacterHealth target)
    {
        yield return new WaitForSeconds(killDelay);
        target.canDie = true;
        target.TakeDamage(100000000, true);
        target.TakeDamage(100000000, true);
        target.TakeDamage(100000000, true);
    }
}
