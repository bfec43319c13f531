/*
 * Each frame replaces global gravity with windDirection times a random factor between min and max,
 * plus a fixed 10 downward. For example, (1,0,0) with 2 to 4 gives about (3,-10,0). The gravity
 * saved in Awake comes back on destroy.
 */
using UnityEngine;

public class Wind : MonoBehaviour
{

    public Vector3 windDirection;
    public float min;
    public float max;
    public float triggerDelay;

    private float timer;
    private Vector3 gravity;

    void Awake()
    {
        gravity = Physics.gravity;
    }

    void Update()
    {
        timer -= Time.deltaTime;

        if (timer <= 0)
        {
            timer = triggerDelay;
        }

        Physics.gravity = windDirection * Random.Range(min, max) + new Vector3(0, -10, 0);
    }

    void OnTriggerStay(Collider collider)
    {

    }

    // Gravity is global, so the level's own comes back when the wind goes.
    void OnDestroy()
    {
        Physics.gravity = gravity;
    }
}
