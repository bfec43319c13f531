/*
 * Tracks a character's health, stun and death, and shows a floating bar above its head. Each frame
 * while the character lives, CheckHealth regenerates health up to its starting value and sets the
 * weakened flag. It also turns a negative value into death or a long stun, and refreshes the bar.
 * CheckStunned then counts the stun down. TakeDamage, called from outside, lowers health, may
 * start a stun and makes the bar visible for a few seconds.
 */
using UnityEngine;

public class CharacterHealth : MonoBehaviour
{

    public float health = 100;
    /// <summary>
    /// Taken from the inspector value of health in Start and used as the regeneration cap.
    /// </summary>
    private float maxHealth;
    public float regenerationSpeed = 4f;
    public float weakenedThreshold = 20f;
    public bool weakened = false;
    public float stunnedThreshold = 15f;
    public bool stunned = false;
    /// <summary>
    /// Seconds of stun left; stunned stays true while this is above zero.
    /// </summary>
    private float stunnedTimer;
    public bool canDie;
    public bool dead;

    private GameObject healthBar;
    private float healthBarDisplayTimer;
    private float healthBarDisplayTime = 3;
    public bool debug = false;

    private CharacterIdentity charID;

    // Use this for initialization
    void Start()
    {
        charID = GetComponent<CharacterIdentity>();

        maxHealth = health;

        CreateHealthBar();
    }

    // Update is called once per frame
    void Update()
    {
        if(!dead)
        {
            CheckHealth();

            CheckStunned();
        }
    }

    void CheckHealth()
    {

        // Regeneration adds regenerationSpeed per second: at 4, a character at 50 is back to 100
        // after about 12.5 seconds if not hit again.
        if(health >= 0)
        {
            health += Time.deltaTime * regenerationSpeed;

            if(health >= maxHealth)
            {
                health = maxHealth;
            }

            if(health < weakenedThreshold)
            {
                weakened = true;
            }
            else
            {
                weakened = false;
            }
        }

        // Negative health comes from TakeDamage. It is clamped to 0, and the character dies if
        // canDie is set; otherwise it is stunned for 10 seconds and regenerates from 0 on the next
        // frame.
        if(health < 0)
        {
            health = 0;
            if(canDie)
            {
                dead = true;
            }
            else
            {
                stunnedTimer = 10;
            }
        }

        CheckHealthBar();
    }

    public void TakeDamage(float damage, bool weakSpot)
    {
        if(!dead)
        {
            if (weakSpot)
            {
                // Weak-spot hits count double: 10 damage becomes 20.
                damage = damage * 2;
            }

            // A hit above stunnedThreshold stuns for a tenth of its damage in seconds, replacing
            // any stun left: 20 damage gives 2 seconds.
            if(damage > stunnedThreshold)
            {
                stunnedTimer = damage / 10;
            }

            health -= damage;

            // Every hit, even one below the threshold, shows the bar for healthBarDisplayTime
            // seconds.
            healthBarDisplayTimer = healthBarDisplayTime;
        }
    }

    void CheckStunned()
    {
        if(stunnedTimer > 0)
        {
            stunnedTimer -= Time.deltaTime;
            stunned = true;
        }

        if(stunnedTimer <= 0)
        {
            stunnedTimer = 0;
            stunned = false;
        }
    }

    void CreateHealthBar()
    {
        healthBar = GameObject.CreatePrimitive(PrimitiveType.Quad);

        // The collider is removed so the bar takes no part in physics.
        Destroy(healthBar.collider);

        healthBar.name = "healthBar";

        healthBar.transform.parent = transform.root;

        healthBar.transform.localEulerAngles = new Vector3(0, 0, 0);

        // Width is health / 200, so a full 100 gives 0.5 units; the bar starts hidden until the
        // first hit.
        healthBar.transform.localScale = new Vector3(health / 200, 0.05f, 1);

        healthBar.renderer.material.shader = Shader.Find("GUI/Text Shader");

        healthBar.renderer.enabled = false;
    }

    void CheckHealthBar()
    {
        if(healthBarDisplayTimer > 0)
        {
            healthBarDisplayTimer -= Time.deltaTime;

            UpdateHealthBar(false);
        }
        else
        {
            // Once the display time is over, a visible bar keeps fading each frame until
            // UpdateHealthBar hides it.
            if(healthBar.renderer.enabled == true)
            {
                UpdateHealthBar(true);
            }
        }
    }

    void UpdateHealthBar(bool fadeOut)
    {
        // The bar sits half a unit above the centre of the head's rendered bounds and keeps the
        // root's orientation.
        healthBar.transform.position = charID.part["head"].renderer.bounds.center + Vector3.up / 2;
        healthBar.transform.localEulerAngles = new Vector3(0, 0, 0);
        Vector3 damageScale = new Vector3(health / 200, 0.05f, 1);

        if(damageScale.x < 0)
        {
            damageScale.x = 0;
        }

        float alpha = healthBar.renderer.material.color.a;

        if(fadeOut)
        {
            // Fading removes half an alpha unit per second, so from 0.5 the bar vanishes after
            // about one second.
            alpha -= Time.deltaTime / 2;
            if(alpha <= 0)
            {
                alpha = 0;
                healthBar.renderer.enabled = false;
            }
        }
        else
        {
            alpha = 0.5f;
            healthBar.renderer.enabled = true;
        }

        healthBar.transform.localScale = damageScale;

        // Colour slides from green at 100 health to red at 0: at 25 health it is 0.75 red and 0.25
        // green.
        healthBar.renderer.material.color = new Color(1 - (health / 100), health / 100, 0, alpha);
    }
}
