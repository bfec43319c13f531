/*
 * Runs a physics ragdoll mob that rolls a ball under its hips toward an agent transform. Awake
 * finds the body-part children by path, colours them and records starting health and joint force.
 * Each frame, Update turns ground contact, fall time, health and the knockout timer into a
 * mobState. Each physics step, FixedUpdate applies the poses and forces for that state through
 * PoseController. CollisionCheck, called with "Enter", "Stay" or "Exit", turns impacts into damage
 * and knockouts and sets the onGround and fallTimer values that Update reads. ShowDamage resets
 * healthTimer, and UpdateHealthBar then shows the bar for three seconds.
 */
using UnityEngine;
using System.Collections;

public class MobController : MonoBehaviour {
    private PoseController poseController;
    private CollisionController collisionController;

    /// <summary>
    /// Numbering starts at 1: Awake names the object "mob N" and passes N-1 to SetMobColour, so
    /// mobs 1 to 8 get distinct colours.
    /// </summary>
    public int mobNumber;
    public enum state { standing, walking, running, crouching, crawling, standingJump, runningJump, falling, swimming, unconscious, dead };
    public state mobState= state.standing;

    private float maxHealth;
    public GameObject healthBarPrefab;
    private GameObject healthBar;

    private bool startJump = false;
    /// <summary>
    /// Seconds without ground contact while not yet falling. After 0.2 s a standing or running mob
    /// switches to the matching jump state. Any ground contact in CollisionCheck resets it.
    /// </summary>
    private float noGroundTimer = 0f;
    private float maxJointForce= 0f;
    /// <summary>
    /// Written only by CollisionCheck: contact by the ball or a lower leg sets it, and an exit of
    /// one of those parts clears it.
    /// </summary>
    public bool onGround = false;
    public bool inWater = false;
    private float jumpTimer = 0f;
    /// <summary>
    /// Airborne time, reset on ground contact. It sets the switch to falling and also scales impact
    /// damage in CollisionCheck.
    /// </summary>
    private float fallTimer = 0f;
    /// <summary>
    /// Seconds left unconscious, counted down in Update. CollisionCheck sets it to round(dmg/6).
    /// </summary>
    public float knockoutTimer = 0f;

    /// <summary>
    /// Unit vector from the upper torso to the agent, recomputed in Update and used by FixedUpdate
    /// for facing and rolling.
    /// </summary>
    public Vector3 direction;
    public bool showColliders = false;
    private bool debugToggle = false;
    private int colourPicker;
    private Color mobColour = Color.grey;

    public float health = 100f;
    public float movementSpeed = 30f;
    public float movementThreshold = 0.5f;
    public float jumpStrength = 500f;
    /// <summary>
    /// Strength passed to the Straighten poses. It drops to 0 when the mob falls or is knocked out
    /// and recovers 50 per second up to maxJointForce.
    /// </summary>
    public float jointForce = 100f;
    public float maxFallTime = 1f;

    [HideInInspector] public Transform agent;
    [HideInInspector] public Transform skin;
    [HideInInspector] public Transform ball;
    [HideInInspector] public Transform head;
    [HideInInspector] public Transform torsoUpper;
    [HideInInspector] public Transform torsoLower;
    [HideInInspector] public Transform leftArmUpper;
    [HideInInspector] public Transform leftArmLower;
    [HideInInspector] public Transform leftArmLowerHand;
    [HideInInspector] public Transform leftArmLowerFingers;
    [HideInInspector] public Transform rightArmUpper;
    [HideInInspector] public Transform rightArmLower;
    [HideInInspector] public Transform rightArmLowerHand;
    [HideInInspector] public Transform rightArmLowerFingers;
    [HideInInspector] public Transform leftLegUpper;
    [HideInInspector] public Transform leftLegLower;
    [HideInInspector] public Transform rightLegUpper;
    [HideInInspector] public Transform rightLegLower;

    private float walkCycleTimer= 0f;
    /// <summary>
    /// Leg cycle indices in the range 0 to 5. Starting them three apart keeps the legs in opposite
    /// phases.
    /// </summary>
    private int leftLimbPosition = 0;
    private int rightLimbPosition = 3;

    private float deadTimer = 0f;

    void Awake() {
        poseController = new PoseController();

        // Every part must exist at these paths. Find returns null for a missing path, and the
        // renderer and collider accesses below would then throw.
        agent = transform.Find("agent");
        skin = transform.Find("skin");
        ball = transform.Find("skin/ball");
        head = transform.Find("skin/head");
        torsoUpper = transform.Find("skin/torso_upper");
        torsoLower = transform.Find("skin/torso_lower");
        leftArmUpper = transform.Find("skin/left_arm_upper");
        leftArmLower = transform.Find("skin/left_arm_lower");
        leftArmLowerHand = transform.Find("skin/left_arm_lower_hand");
        leftArmLowerFingers = transform.Find("skin/left_arm_lower_fingers");
        rightArmUpper = transform.Find("skin/right_arm_upper");
        rightArmLower = transform.Find("skin/right_arm_lower");
        rightArmLowerHand = transform.Find("skin/right_arm_lower_hand");
        rightArmLowerFingers = transform.Find("skin/right_arm_lower_fingers");
        leftLegUpper = transform.Find("skin/left_leg_upper");
        leftLegLower = transform.Find("skin/left_leg_lower");
        rightLegUpper = transform.Find("skin/right_leg_upper");
        rightLegLower = transform.Find("skin/right_leg_lower");

        skin.renderer.material.color = mobColour;

        // Caps the ball's spin rate, so repeated torque impulses while running cannot speed it up
        // without limit.
        ball.rigidbody.maxAngularVelocity = movementSpeed;

        // The rolling ball sits inside the hips and legs, so ignoring these pairs keeps it from
        // pushing against the mob's own lower body.
        Physics.IgnoreCollision(ball.collider, torsoLower.collider);
        Physics.IgnoreCollision(ball.collider, leftLegUpper.collider);
        Physics.IgnoreCollision(ball.collider, leftLegLower.collider);
        Physics.IgnoreCollision(ball.collider, rightLegUpper.collider);
        Physics.IgnoreCollision(ball.collider, rightLegLower.collider);

        maxHealth = health;
        // The bar is created unparented, half a unit above the head; UpdateHealthBar moves it back
        // over the head every frame.
        healthBar = Instantiate(healthBarPrefab, head.renderer.bounds.center + Vector3.up/2f, Quaternion.identity) as GameObject;

        // The inspector value of jointForce becomes the ceiling for its recovery in Update.
        maxJointForce = jointForce;

        transform.name = "mob " + mobNumber;
        SetMobColour(mobNumber-1);
    }

    void Update() {
        DebugController();
        UpdateHealthBar();

        // Living mobs regain about 1 health per second, capped at maxHealth. Once health reaches 0
        // the mob is dead for good, because the check never clears the dead state. Untagging the
        // root and the head is permanent.
        if(health > 0 && mobState != state.dead) {
            health += Time.deltaTime;
            if (health >= maxHealth) {
                health = maxHealth;
            }
        } else {
            mobState = state.dead;
            tag = "Untagged";
            head.tag = "Untagged";
        }

        if(mobState != state.dead) {
            if(mobState != state.unconscious) {
                // Recovery pauses while falling. At 50 per second, the default force of 100 takes
                // 2 s to come back from 0.
                if (jointForce < maxJointForce && mobState != state.falling) {
                    jointForce += Time.deltaTime * 50f;
                } else if (jointForce >= maxJointForce) {
                    jointForce = maxJointForce;
                }

                direction = agent.position - torsoUpper.position;
                direction.Normalize();

                if (onGround) {
                    if (mobState == state.standingJump) {
                        mobState = state.standing;
                    }

                    if (mobState == state.runningJump) {
                        mobState = state.running;
                    }

                    // Within 0.5 units of the agent the mob stands and randomly picks which leg
                    // leads when the cycle restarts. Any ground contact also ends a falling or
                    // jump state here.
                    if (Vector3.Distance(torsoUpper.position, agent.position) < 0.5f) {
                        walkCycleTimer = 0f;
                        if (Random.Range(0, 2) == 0) {
                            leftLimbPosition = 0;
                            rightLimbPosition = 3;
                        } else {
                            leftLimbPosition = 3;
                            rightLimbPosition = 0;
                        }
                        mobState = state.standing;
                    } else {
                        mobState = state.running;
                    }
                } else {
                    // Airborne time is not counted in water, so swimming never triggers falling or
                    // the jump states.
                    if(!inWater) {
                        fallTimer += Time.deltaTime;
                        // After more than maxFallTime (1 s by default) in the air, the joints go
                        // limp until ground contact restores standing or running.
                        if(fallTimer > maxFallTime) {
                            mobState = state.falling;
                            jointForce = 0f;
                        } else {
                            noGroundTimer += Time.deltaTime;
                            if(noGroundTimer > 0.2f) {
                                if (mobState == state.standing) {
                                    mobState = state.standingJump;
                                }

                                if (mobState == state.running) {
                                    mobState = state.runningJump;
                                }
                            }
                        }
                    }
                }
            } else {
                // Knocked out: no joint force at all. When the timer runs out the state becomes
                // falling, and the next frame on the ground returns it to standing or running.
                jointForce = 0f;

                knockoutTimer -= Time.deltaTime;
                if(knockoutTimer <= 0f) {
                    knockoutTimer = 0f;
                    mobState = state.falling;
                }
            }
        }
    }

    void FixedUpdate() {
        Vector3 up = Vector3.up;

        switch (mobState) {
            case state.standing:
                poseController.Straighten(torsoUpper, torsoLower, up, jointForce);
                poseController.Straighten(leftLegUpper, leftLegLower, up, jointForce);
                poseController.Straighten(rightLegUpper, rightLegLower, up, jointForce);

                poseController.PointAtVector(head, direction);
                poseController.PointAtVector(torsoUpper, direction);
                poseController.PointAtVector(torsoLower, direction);
                break;

            case state.running:
                poseController.Straighten(torsoUpper, torsoLower, up, jointForce);

                poseController.PointAtVector(head, direction);
                poseController.PointAtVector(torsoUpper, direction);
                poseController.PointAtVector(torsoLower, direction);

                // Both legs advance one step each 0.1 s. Example: left 5 and right 2 become left 0
                // after wrapping and right 3.
                if(walkCycleTimer > 0f) {
                    walkCycleTimer -= Time.deltaTime;
                } else {
                    walkCycleTimer = 0.1f;
                    
                    leftLimbPosition++;
                    rightLimbPosition++;
                }

                if(leftLimbPosition >= 6) {
                    leftLimbPosition = 0;
                }

                if(rightLimbPosition >= 6) {
                    rightLimbPosition = 0;
                }

                poseController.MoveLimb(torsoUpper, leftLegUpper, leftLegLower, leftLimbPosition);
                poseController.MoveLimb(torsoUpper, rightLegUpper, rightLegLower, rightLimbPosition);

                ball.rigidbody.freezeRotation = false;
                // (z, 0, -x) is the horizontal axis perpendicular to direction, and rolling about
                // it carries the ball toward the agent. For direction (1,0,0) the axis is
                // (0,0,-1), and (0,0,-1) × up gives (1,0,0).
                ball.rigidbody.AddTorque(new Vector3(direction.z, 0, -direction.x) * movementSpeed, ForceMode.Impulse);
                break;

            case state.standingJump:
                if (startJump) {
                    torsoUpper.rigidbody.AddForce(torsoUpper.up * jumpStrength, ForceMode.Impulse);
                    startJump = false;
                }

                poseController.Straighten(torsoUpper, torsoLower, up, jointForce);

                poseController.PointAtVector(head, direction);
                poseController.PointAtVector(torsoUpper, direction);
                poseController.PointAtVector(torsoLower, direction);

                // Opposite torques about the torso's right axis on the upper and lower segments of
                // each leg.
                leftLegUpper.rigidbody.AddTorque(-torsoUpper.right, ForceMode.Impulse);
                leftLegLower.rigidbody.AddTorque(torsoUpper.right, ForceMode.Impulse);
                rightLegUpper.rigidbody.AddTorque(-torsoUpper.right, ForceMode.Impulse);
                rightLegLower.rigidbody.AddTorque(torsoUpper.right, ForceMode.Impulse);

                // While airborne the ball's rotation is frozen so it stops spinning. Running
                // unfreezes it again.
                ball.rigidbody.freezeRotation = true;

                // A light push toward the agent, applied only while the torso is more than 0.5
                // units away from it.
                if (Vector3.Distance(torsoUpper.position, agent.position) > 0.5f) {
                    torsoUpper.rigidbody.AddForce(direction * 5f, ForceMode.Impulse);
                }
                break;

            case state.runningJump:
                if (startJump) {
                    torsoUpper.rigidbody.AddForce(torsoUpper.up * jumpStrength, ForceMode.Impulse);
                    startJump = false;
                }

                poseController.Straighten(torsoUpper, torsoLower, up, jointForce);

                poseController.PointAtVector(head, direction);
                poseController.PointAtVector(torsoUpper, direction);
                poseController.PointAtVector(torsoLower, direction);

                ball.rigidbody.freezeRotation = true;
                torsoUpper.rigidbody.AddForce(direction * 5f, ForceMode.Impulse);
                
                if(walkCycleTimer > 0f) {
                    walkCycleTimer -= Time.deltaTime;
                } else {
                    // The leg cycle steps every 0.15 s in the air, slower than the 0.1 s used on
                    // the ground.
                    walkCycleTimer = 0.15f;
                    
                    leftLimbPosition++;
                    rightLimbPosition++;
                }

                if(leftLimbPosition >= 6) {
                    leftLimbPosition = 0;
                }

                if(rightLimbPosition >= 6) {
                    rightLimbPosition = 0;
                }

                poseController.MoveLimb(torsoUpper, leftLegUpper, leftLegLower, leftLimbPosition);
                poseController.MoveLimb(torsoUpper, rightLegUpper, rightLegLower, rightLimbPosition);
                break;

            case state.falling:
                // Only the head is posed while falling, and the rest of the body hangs on
                // unpowered joints.
                if (Vector3.Distance(torsoUpper.position, agent.position) > 0.5f) {
                    poseController.PointAtVector(head, direction / 2f);
                }
                break;
        }
    }

    private void DebugController() {
        // The "0" key switches between the single skin renderer and the separate part renderers,
        // so the colliders' shapes can be seen.
        if(Input.GetKeyDown("0")) {
            showColliders = !showColliders;
            if(showColliders) {
                skin.renderer.enabled = false;

                ball.renderer.enabled = true;
                head.renderer.enabled = true;

                torsoUpper.renderer.enabled = true;
                torsoLower.renderer.enabled = true;

                leftArmUpper.renderer.enabled = true;
                leftArmLower.renderer.enabled = true;
                leftArmLowerHand.renderer.enabled = true;
                leftArmLowerFingers.renderer.enabled = true;

                rightArmUpper.renderer.enabled = true;
                rightArmLower.renderer.enabled = true;
                rightArmLowerHand.renderer.enabled = true;
                rightArmLowerFingers.renderer.enabled = true;

                leftLegUpper.renderer.enabled = true;
                leftLegLower.renderer.enabled = true;

                rightLegUpper.renderer.enabled = true;
                rightLegLower.renderer.enabled = true;
            } else {
                skin.renderer.enabled = true;

                ball.renderer.enabled = false;
                head.renderer.enabled = false;

                torsoUpper.renderer.enabled = false;
                torsoLower.renderer.enabled = false;

                leftArmUpper.renderer.enabled = false;
                leftArmLower.renderer.enabled = false;
                leftArmLowerHand.renderer.enabled = false;
                leftArmLowerFingers.renderer.enabled = false;

                rightArmUpper.renderer.enabled = false;
                rightArmLower.renderer.enabled = false;
                rightArmLowerHand.renderer.enabled = false;
                rightArmLowerFingers.renderer.enabled = false;
                
                leftLegUpper.renderer.enabled = false;
                leftLegLower.renderer.enabled = false;

                rightLegUpper.renderer.enabled = false;
                rightLegLower.renderer.enabled = false;
            }
        }
    }

    public void CollisionCheck(string collisionType, Collision collision) {
        // Contacts from objects under this mob's own root cause no damage and no ground changes.
        if(collision.transform.root.gameObject != transform.root.gameObject) {
            if(collision.contacts.Length > 0) {
                float velocity = collision.relativeVelocity.magnitude;
                float mass;
                float dmg = 0f;

                if(collision.rigidbody) {
                    mass = collision.rigidbody.mass;
                    // Damage is the approach speed along the contact normal times the other body's
                    // mass over 100. Example: 20 along the normal with mass 10 gives 2.
                    dmg = Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity) * collision.rigidbody.mass / 100;

                    // Harmful tags double the speed used for the thresholds and multiply the
                    // damage by 10.
                    if(collision.rigidbody.tag == "Body Part (Harmful)" || collision.rigidbody.tag == "Prop (Harmful)") {
                        velocity *= 2f;
                        dmg *= 10f;
                    }
                } else {
                    // Bodies without a rigidbody, such as static ground, count as mass 10.
                    mass = 10;
                    dmg = Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity) * mass / 100;
                }

                Transform part = collision.contacts[0].thisCollider.transform;
                
                switch (collisionType) {
                    case "Enter":
                        // The head threshold drops by 50 for each second of falling. At a
                        // fallTimer of 0.1 it is 5, and from 0.2 onward any head impact counts.
                        if(velocity >= 10f - fallTimer * 50f && part == head) {
                            if(mobState == state.falling || mobState == state.unconscious) {
                                // While falling or unconscious the damage scales by 50 ×
                                // fallTimer. A 0.5 s fall multiplies it by 25.
                                dmg *= 2f * (fallTimer * 25f);
                            } else {
                                dmg *= 2f;
                            }

                            health -= dmg;
                            StartCoroutine(ShowDamage(part));

                            if(dmg >= 10f) {
                                // Example: 20 damage to the head knocks the mob out for
                                // round(3.33) = 3 seconds.
                                knockoutTimer = Mathf.Round(dmg/6f);
                                mobState = state.unconscious;
                            }
                        }
                        
                        // Body parts other than the head use the higher threshold of 15, and their
                        // knockout also needs 15 damage. Outside falling or unconscious their
                        // damage is not doubled.
                        if(velocity >= 15f - fallTimer * 50f && part != head) {
                            if(mobState == state.falling || mobState == state.unconscious) {
                                dmg *= 2f * (fallTimer * 25f);
                            }

                            health -= dmg;
                            // Hits on the ball take health but do not flash it.
                            if(part != ball) {
                                StartCoroutine(ShowDamage(part));
                            }

                            if(dmg >= 15f) {
                                knockoutTimer = Mathf.Round(dmg/6f);
                                mobState = state.unconscious;
                            }
                        }

                        // The ground reset comes after the damage steps, so a landing impact is
                        // still scaled by the fall time it ends.
                        if(part == ball || part == leftLegLower || part == rightLegLower) {
                            onGround = true;
                            fallTimer = 0f;
                            noGroundTimer = 0f;
                        }
                        break;

                    case "Stay":
                        if(part == ball || part == leftLegLower || part == rightLegLower) {
                            onGround = true;
                            fallTimer = 0f;
                            noGroundTimer = 0f;
                        }
                        break;

                    // Only parts that can set onGround clear it again.
                    case "Exit":
                        if(part == ball || part == leftLegLower || part == rightLegLower) {
                            onGround = false;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Flashes the hit part white for 0.5 s and then restores the mob colour. Resetting healthTimer
    /// makes UpdateHealthBar show the bar for the next 3 s.
    /// </summary>
    IEnumerator ShowDamage(Transform part) {
        part.renderer.material.color = Color.white;
        healthBar.renderer.material.color = Color.white;
        healthTimer = 0f;
        
        yield return new WaitForSeconds(.5f);
        part.renderer.material.color = mobColour;
    }

    /// <summary>
    /// Indices 0 to 7 each pick one of eight colours. Any other index keeps the current mobColour,
    /// which starts as grey.
    /// </summary>
    void SetMobColour(int number) {
        switch (number) {
            case 0:
                mobColour = new Color(0.49f, 0.24f, 0.24f);
                break;
            case 1:
                mobColour = new Color(0.49f, 0.43f, 0.24f);
                break;
            case 2:
                mobColour = new Color(0.37f, 0.49f, 0.24f);
                break;
            case 3:
                mobColour = new Color(0.24f, 0.49f, 0.3f);
                break;
            case 4:
                mobColour = new Color(0.24f, 0.49f, 0.49f);
                break;
            case 5:
                mobColour = new Color(0.24f, 0.31f, 0.49f);
                break;
            case 6:
                mobColour = new Color(0.36f, 0.24f, 0.49f);
                break;
            case 7:
                mobColour = new Color(0.49f, 0.24f, 0.43f);
                break;
        }

        // Every part except the ball is coloured.
        skin.renderer.material.color = mobColour;
        head.renderer.material.color = mobColour;

        torsoUpper.renderer.material.color = mobColour;
        torsoLower.renderer.material.color = mobColour;

        leftArmUpper.renderer.material.color = mobColour;
        leftArmLower.renderer.material.color = mobColour;
        leftArmLowerHand.renderer.material.color = mobColour;
        leftArmLowerFingers.renderer.material.color = mobColour;

        rightArmUpper.renderer.material.color = mobColour;
        rightArmLower.renderer.material.color = mobColour;
        rightArmLowerHand.renderer.material.color = mobColour;
        rightArmLowerFingers.renderer.material.color = mobColour;

        leftLegUpper.renderer.material.color = mobColour;
        leftLegLower.renderer.material.color = mobColour;

        rightLegUpper.renderer.material.color = mobColour;
        rightLegLower.renderer.material.color = mobColour;
    }

    /// <summary>
    /// Seconds since the last damage. It starts at 3 so the bar stays hidden until the first hit.
    /// </summary>
    float healthTimer= 3f;
    void UpdateHealthBar() {
        if(healthTimer < 3f) {
            healthBar.renderer.enabled = true;
            healthBar.transform.position = head.renderer.bounds.center + Vector3.up/2f;
            healthBar.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            // Full health of 100 gives a width of 0.5. Negative health is clamped to a width of 0.
            Vector3 healthBarScale = new Vector3(health/200f, 0.05f, 1f);
            if(healthBarScale.x < 0f) {
                healthBarScale.x = 0f;
            }
            healthBar.transform.localScale = healthBarScale;
            // Blends from green to red as health falls, using a fixed scale of 100. For example,
            // 25 health gives (0.75, 0.25, 0) at alpha 0.25.
            healthBar.renderer.material.color = new Color((1f - health/100f), health/100f, 0f, 0.25f);

            healthTimer += Time.deltaTime;
        } else {
            healthBar.renderer.enabled = false;
        }
    }
}
