/*
 * Runs a melee enemy as a state machine ticked in `FixedUpdate`. Its states are patrol, wait,
 * chase and attack, flee, knocked back and fall. It reads and writes flags on `EnemyStats`
 * (aggroed, knockedBack, hyperArmor), which the aggro trigger and the damage code set from
 * outside. Height is simulated by moving the sprite child, not the rigidbody. `overGround`, kept
 * by Floor trigger callbacks, decides whether a drop ends on the ground or in a fall. Most states
 * check `stats.knockedBack` every step and hand over to `KnockBack`.
 */
using UnityEngine;

public class EnemyBrute : MonoBehaviour
{
    public enum MindStates {patrolling, waiting, aggroed, escaping, knockedBack, falling };

    public MindStates mindState;
    public float attackRange;
    public float windUpTime;
    public float openingTime;
    public int escapeDistance;
    public int giveUpDistance;
    private Vector2 speedVector;
    private Vector2 lastPos;
    private Vector2 attackDir;
    /// <summary>
    /// A shared timer for the current state. `SwitchMindState` zeroes it on every transition.
    /// </summary>
    private float timer;
    private float verticalSpeed;
    /// <summary>
    /// The sprite's vertical offset. It is positive during a knockback arc and can drop to -200
    /// while falling.
    /// </summary>
    private float height;
    private Transform curTarget;
    private bool attacking;
    private bool attackFinished;
    private bool overGround;
    private bool grounded;
    public Transform[] patrolPoints;
    private int curPatrolPoint;
    public float waitTimeAtPatrolPoint;
    public GameObject sprite;
    public GameObject attackCol;
    public Animator anim;
    private EnemyStats stats;
    private Rigidbody2D rb2d;

    void Start ()
    {
        rb2d = GetComponent<Rigidbody2D>();
        stats = GetComponent<EnemyStats>();
        mindState = MindStates.waiting;
        overGround = true;
    }

    void FixedUpdate()
    {
        // Leaving the floor forces `falling` every step, overriding whatever state was running.
        if (!overGround)
        {
            SwitchMindState(MindStates.falling);
        }

        switch (mindState)
        {
            case MindStates.patrolling:
                Patrolling();
                break;
            case MindStates.waiting:
                Waiting();
                break;
            case MindStates.aggroed:
                Aggroed();
                break;
            case MindStates.escaping:
                Escaping();
                break;
            case MindStates.knockedBack:
                KnockedBack();
                break;
            case MindStates.falling:
                Falling();
                break;
        }

        // Below -5, the sprite draws on the Ground sorting layer so it appears under the floor
        // edge.
        if (height < -5)
        {
            sprite.GetComponent<SpriteRenderer>().sortingLayerName = "Ground";
        }
        else
        {
            sprite.GetComponent<SpriteRenderer>().sortingLayerName = "Character";
        }

        anim.SetFloat("Speed", rb2d.velocity.magnitude);
    }

    private void Patrolling()
    {
        curTarget = patrolPoints[curPatrolPoint];

        // Within 5 units counts as arrived. The enemy then waits `waitTimeAtPatrolPoint`, scaled
        // by `GameSettings.timeSpeed`, and steps to the next point, wrapping to 0. With 3 points
        // the order is 0, 1, 2, 0.
        if ((transform.position - curTarget.position).magnitude > 5)
        {
            Running(1);
            timer = 0;
        }
        else
        {
            timer += Time.deltaTime * GameSettings.timeSpeed;
            Idle();
            if (timer > waitTimeAtPatrolPoint)
            {
                if (curPatrolPoint + 1 < patrolPoints.Length)
                {
                    curPatrolPoint += 1;
                }
                else
                {
                    curPatrolPoint = 0;
                }
                timer = 0;
            }
        }

        if (stats.aggroed)
        {
            curTarget = stats.playerPos;
            SwitchMindState(MindStates.aggroed);
        }

        if (stats.knockedBack)
        {
            KnockBack();
        }
    }

    private void Waiting()
    {
        // Waiting is the start state and the fallback. It hands over to patrolling at once when
        // any patrol points exist.
        if (patrolPoints.Length != 0)
        {
            SwitchMindState(MindStates.patrolling);
        }
        else
        {
            Idle();
        }

        if (stats.aggroed)
        {
            SwitchMindState(MindStates.aggroed);
            curTarget = stats.playerPos;
        }

        if (stats.knockedBack)
        {
            KnockBack();
        }
    }

    private void Aggroed()
    {
        // The attack cycle has three phases. The enemy approaches until within `attackRange`, then
        // freezes `lastPos` and `attackDir`. It winds up for `windUpTime`, then lunges. Finally it
        // stays open for `openingTime` before approaching again.
        if (!attacking && !attackFinished && !stats.knockedBack)
        {
            anim.SetBool("Attacking", false);

            // `giveUpDistance` is in meters and converted with `pixelPerMeter`. The range checks
            // below still run in this same call after a switch.
            if ((transform.position - curTarget.position).magnitude > giveUpDistance * GameSettings.pixelPerMeter)
            {
                stats.aggroed = false;
                SwitchMindState(MindStates.waiting);
            }

            if (stats.curHealth < stats.escapeTreshold)
            {
                SwitchMindState(MindStates.escaping);
            }

            if ((transform.position - curTarget.position).magnitude > attackRange)
            {
                Running(1);
            }
            else
            {
                timer = 0;
                lastPos = transform.position;
                attacking = true;
                // The direction is fixed here, so the lunge goes where the target stood at the
                // start of the wind-up.
                attackDir = (curTarget.position - transform.position).normalized;
            }
        }

        if (attacking)
        {
            timer += Time.deltaTime;

            if (timer < windUpTime)
            {
                WindUp();
            }
            else
            {
                // The attack collider is switched on at the lunge. Nothing in the shown code
                // switches it off except `FinishAttack`.
                attackCol.GetComponent<CircleCollider2D>().enabled = true;
                Attacking(attackDir);
                attacking = false;
                attackFinished = true;
                timer = 0;
            }
        }

        if (attackFinished)
        {
            timer += Time.deltaTime;

            // Being knocked back during the opening cancels the rest of the attack cycle.
            if (stats.knockedBack)
            {
                KnockBack();
                attacking = false;
                attackFinished = false;
            }

            if (timer > openingTime)
            {
                attacking = false;
                attackFinished = false;
            }
        }

        if (stats.knockedBack)
        {
            KnockBack();
        }
    }

    private void Escaping()
    {
        // The enemy flees with `Running(-1)` until it is farther than `escapeDistance` meters. It
        // drops aggro after more than 1 second of scaled time spent that far away.
        if ((transform.position - curTarget.position).magnitude > escapeDistance * GameSettings.pixelPerMeter)
        {
            timer += Time.deltaTime * GameSettings.timeSpeed;
            if (timer > 1)
            {
                stats.aggroed = false;
                SwitchMindState(MindStates.waiting);
            }
        }
        else
        {
            Running(-1);
        }

        if (stats.knockedBack)
        {
            KnockBack();
        }
    }

    private void WindUp()
    {
        // Integer `Random.Range` excludes its maximum, so the jitter is -2..1 in x and -3..1 in y
        // around the frozen position. Hyper armor keeps hits from knocking the enemy back during
        // the wind-up.
        transform.position = lastPos + new Vector2(Random.Range(-2, 2), Random.Range(-3, 2));
        anim.SetBool("WindUp", true);
        stats.hyperArmor = true;
    }

    private void Attacking(Vector2 attDir)
    {
        // The lunge sets velocity directly to 20 meters per second along the locked direction.
        rb2d.velocity = attDir * 20 * GameSettings.pixelPerMeter;
        anim.SetBool("WindUp", false);
        anim.SetBool("Attacking", true);
    }

    private void Idle()
    {

    }

    private void Running(int escape)
    {
        // `escape` is the force sign: 1 pushes toward the target and -1 pushes away. The sprite
        // then faces right for positive x velocity.
        rb2d.AddForce((curTarget.position - transform.position).normalized * stats.speed * 10000 * escape);

        if (rb2d.velocity.x > 0)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    private void KnockedBack()
    {
        anim.SetBool("KnockedBack", true);

        // A hand-rolled arc. From `KnockBack`'s start of height 1 and speed 5, with a 0.02 s step,
        // the speed drops 1 per step. Heights go 5, 8, 10, 11, 11, 10, 8, 5, 1, -4, so the enemy
        // lands after 10 steps.
        verticalSpeed -= 50 * Time.deltaTime;
        height += verticalSpeed;
        sprite.transform.localPosition = new Vector3(0, height, 0);

        // Facing is the reverse of `Running`, so the enemy faces away from the direction it is
        // sliding.
        if (rb2d.velocity.x > 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(1, 1, 1);
        }

        if (height <= 0)
        {
            // Landing over floor ends the knockback and resumes chasing. Off the floor, the same
            // arc continues in `falling`.
            if (overGround)
            {
                height = 0;
                sprite.transform.localPosition = new Vector3(0, height, 0);
                stats.knockedBack = false;
                anim.SetBool("KnockedBack", false);
                SwitchMindState(MindStates.aggroed);
            }
            else
            {
                SwitchMindState(MindStates.falling);
            }
        }
    }

    private void KnockBack()
    {
        // These values seed the arc run by `KnockedBack`.
        verticalSpeed = 5;
        height = 1;
        SwitchMindState(MindStates.knockedBack);
    }

    private void Falling()
    {
        anim.SetBool("KnockedBack", true);

        verticalSpeed -= 50 * Time.deltaTime;
        height += verticalSpeed;
        sprite.transform.localPosition = new Vector3(0, height, 0);

        // Past -200, `Dead` spawns orbs and destroys this object.
        if (height <= -200)
        {
            stats.Dead(5, new Vector3(Random.Range(-1, 1), Random.Range(-1, 1), Random.Range(-1, 1)));
        }
    
        // Getting back over floor at any height snaps the sprite to the ground and returns to
        // waiting.
        if (overGround)
        {
            height = 0;
            verticalSpeed = 0;
            sprite.transform.localPosition = new Vector3(0, height, 0);
            SwitchMindState(MindStates.waiting);
            anim.SetBool("KnockedBack", false);
        }
    }

    private void SwitchMindState(MindStates state)
    {
        // The timer is zeroed on every switch, so each state's timing starts fresh.
        timer = 0;
        mindState = state;
    }

    private void FinishAttack()
    {
        attacking = false;
        attackCol.GetComponent<CircleCollider2D>().enabled = false;
        stats.hyperArmor = false;
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        // Stay re-asserts floor contact each physics step. Exit clears it, which triggers falling
        // in `FixedUpdate`.
        if (other.CompareTag("Floor"))
        {
            overGround = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Floor"))
        {
            overGround = false;
        }
    }
}
