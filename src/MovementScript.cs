using System.Resources;
using UnityEngine;

/// <summary>
/// Player controller driven by a state machine; Update runs the current state's method, FixedUpdate
/// applies speedVector to the rigidbody, and trigger callbacks keep overGround and the current
/// floor up to date.
/// </summary>
public class MovementScript : MonoBehaviour
{
    #region Declarations
    //Enum States that shows the diffrent states the character can be in
    public enum States { moving, jumping, aiming, teleporting, knockedBack, interacting, sitting }
    /// <summary>
    /// Defaults to moving (the first enum value) unless startSitting is set in Start.
    /// </summary>
    private States characterState;
    public bool hasAquiredSphere, startSitting;

    //Speed and accelaration
    public float speedInKiloPerHour, accelerationTime, deccelerationTime;
    /// <summary>
    /// speed is in pixels per second, derived in Start; speedBoost is recomputed every frame from
    /// the turn angle.
    /// </summary>
    private float speed, speedBoost;
    /// <summary>
    /// jumpTimer is reset by Jump and KnockBack, and KnockBack uses it as the growing gravity term;
    /// sitTimer counts idle seconds before the sitting pose.
    /// </summary>
    private float verticalSpeed, timer, jumpTimer, attackTimer, airTimer, extraTimer, sitTimer;

    //value for the visual angle of the character.
    [HideInInspector] public float angle, height;

    //Bool to see if the character is on the ground or not (Is set true when standing on a normal floor object, but if the character falls outside of the placed floor but is above ground it is set to false)
    [HideInInspector]
    public bool grounded, overGround, sphereHeld;
    public float jumpingHeight, jumpDur, doubleJumpHeight, leapDur, throwingLength, throwSpeed, timeSlowDown;
    /// <summary>
    /// isOnBool is only read and cleared in IsOnChecker; nothing sets it true.
    /// </summary>
    bool canInteract, haveDoubleJumped, isOnBool;

    //Vectors
    [HideInInspector]
    public Vector2 position, roundedPos, direction, dirNormal, lastDirection, speedVector, groundVelocity, velocity, smoothDir;
    /// <summary>
    /// aimPosVector is the aiming dot's offset from the player, clamped to throwingLength * 20 and
    /// reset by NotAiming whenever the state is not aiming.
    /// </summary>
    Vector3 aimVelocity, aimPosVector, throwVector;

    //GameObjects and Serialized Content
    public SpriteRenderer playerSprite;
    public GameObject footStepL, footStepR, jumpEffect, dobbleJumpEffet, playerVisuals, aimingDot, magicSphere, teleportParticles, warpParticlesBurst, attackTrigger;
    GameObject currentGround, interactionObject;
    public AudioSource swoosh, hit, teleportSound;

    //Animator
    public Animator anim;

    //Gets the Stats script and th rigidbody
    PlayerStats stats;
    Rigidbody2D rb2d;
    InteractionScript curInteractionScript;
    #endregion

    private void Start()
    {
        if (hasAquiredSphere)
        {
            StaticPlayerStats.hasAquiredSphere = true;
        }

        if (startSitting)
        {
            anim.SetBool("Sit", true);
            characterState = States.sitting;
        }

        // The first checkpoint is the spawn position, so Return sends the player here until
        // another checkpoint is stored.
        StaticPlayerStats.checkpointPos = transform.position;

        // Registers this instance globally so other scripts can reach the player without a
        // reference.
        StaticPlayerStats.playerScript = GetComponent<MovementScript>();
        timer = 0;
        rb2d = GetComponent<Rigidbody2D>();
        stats = GetComponent<PlayerStats>();
        grounded = true;
        overGround = true;
        // The sphere starts in hand, so the first Throw input throws instead of teleporting.
        sphereHeld = true;
        //Calculates the pixelspeed of the given speed in kph
        speed = GameSettings.pixelPerMeter * (speedInKiloPerHour / 3.6f);
    }
    private void Update()
    {
        if (!StaticPlayerStats.paused)
        {

            //Takes the input from the keyboard and creates a direction then normalises it (so speed is constant) and then clamps the vector again for analog input. 
            Vector2 dir = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));

            dirNormal = dir.normalized;
            // Normalizing and then scaling by the clamped magnitude caps diagonal keyboard input
            // at 1 while keeping partial stick input below 1.
            direction = dirNormal * Mathf.Clamp(dir.magnitude, 0, 1);

            //If the character is actually moving, the last direction will be the most recent direction. 
            if (direction.magnitude != 0)
            {
                lastDirection = direction.normalized;
            }
            //Gives a speedboost if the player moves in a diffrent direction based on angle
            speedBoost = 1f + (Vector2.Angle(speedVector, direction) / 180f) * 4f;

            // Only the visuals are lifted by height; the physics body stays on the ground plane,
            // so jumping never moves the collider.
            playerVisuals.transform.position = new Vector3(transform.position.x, height + transform.position.y, transform.position.z);

            smoothDir = Vector2.SmoothDamp(smoothDir, direction, ref velocity, 0.15f, 5f, Time.deltaTime);

            // Vector2.Angle is unsigned, so the sign comes from the y component to give a facing
            // angle from -180 to 180.
            if (smoothDir.y > 0)
            {
                angle = Vector2.Angle(Vector2.right, smoothDir);
            }
            else
            {
                angle = -Vector2.Angle(Vector2.right, smoothDir);
            }
            // Falling far below a floor counts as a fall death and respawns at the checkpoint.
            if (height < -200)
            {
                Return();
            }
            #region states
            //Manages the character's state. 
            switch (characterState)
            {
                case States.moving:
                    Moving();
                    break;

                case States.jumping:
                    Jumping();
                    break;

                case States.aiming:
                    Aiming();
                    break;

                case States.teleporting:
                    Teleporting();
                    break;

                case States.knockedBack:
                    KnockedBack();
                    break;

                case States.interacting:
                    Interacting();
                    break;

                case States.sitting:
                    Sitting();
                    break;
            }
            #endregion

            #region GroundContactBehaviour
            //Behaviour for making the character stop bouncing and stop at the ground. 
            if (grounded)
            {
                // Touching the ground restores the double jump and zeroes any leftover vertical
                // motion.
                haveDoubleJumped = false;

                height = 0f;
                verticalSpeed = 0;
                airTimer = 0;

                anim.SetBool("Grounded", true);
                StaticPlayerStats.grounded = true;
            }
            else
            {
                anim.SetBool("Grounded", false);
                StaticPlayerStats.grounded = false;
            }

            //If the hight is below -5 it changes the character sortinglayer and layer so that the sprite becomes hidden behind the floor and so the character collides with the secondary colliders. 
            if (height < -5f)
            {
                playerSprite.sortingLayerName = "Ground";
                gameObject.layer = LayerMask.NameToLayer("CharacterBelow");
            }
            else
            {
                playerSprite.sortingLayerName = "Character";
                gameObject.layer = LayerMask.NameToLayer("Player");
            }

            //The following behaves as such to manage the animation playback.
            StaticPlayerStats.height = height;
            // Scales pixel speed into the range the animator's Speed parameter uses.
            anim.SetFloat("Speed", speedVector.magnitude*0.144f);
            anim.SetFloat("VerSpeed", verticalSpeed);
            
            if (characterState == States.jumping || characterState == States.moving)
            {
                anim.SetBool("Sit", false);

                // Rounding snaps facing to -1, 0 or 1 per axis to pick one of the directional
                // animations.
                anim.SetFloat("SpeedX", Mathf.RoundToInt(lastDirection.x));
                anim.SetFloat("SpeedZ", Mathf.RoundToInt(lastDirection.y));
            }
            else if (characterState == States.aiming)
            {
                Vector3 aimDir = (aimingDot.transform.position - transform.position).normalized;

                anim.SetFloat("SpeedX", Mathf.RoundToInt(aimDir.x));
                anim.SetFloat("SpeedZ", Mathf.RoundToInt(aimDir.y));
            }
            #endregion

            #region OtherCharacter States
            //Makes the sphere visible or invisible. 
            if (StaticPlayerStats.hasAquiredSphere)
            {
                magicSphere.SetActive(true);
            }
            else
            {
                magicSphere.SetActive(false);
            }

            //If the character is not in the aiming state it deletes the parameters for the behaviour. 
            if (characterState != States.aiming)
            {
                NotAiming();
            }
            #endregion  
        }
    }

    private void FixedUpdate()
    {
        //Moves the character with a constant speed no matter what the movement status are. 
        rb2d.velocity = new Vector2(speedVector.x, GameSettings.verToHorSpeed * speedVector.y);
    }

    //This method manages the char movement state "moving".
    void Moving()
    {
        if (rb2d.velocity.magnitude == 0)
        {
            // About five seconds of standing still switches to the sitting pose.
            sitTimer += Time.deltaTime;
            if (sitTimer > 5f)
            {
                anim.SetBool("Sit", true);
                SwitchState(States.sitting);
            }
        }
        else
        {
            sitTimer = 0;
        }

        //If the jump key is pressed it jumps unless that it is next to an interactible object then it makes the interaction. 
        if (Input.GetButton("Jump"))
        {
            // Talking needs a fresh press; holding Jump near a character still jumps.
            if (canInteract && Input.GetButtonDown("Jump"))
            {
                curInteractionScript.isActivated = true;
                Interact();
            }
            else
            {
                Jump(jumpingHeight, jumpEffect);
            }
        }

        //If the character have aquired the sphere it gives the player the action to aim and throw the sphere or if the sphere is thrown the player can teleport to the sphere. 
        if (StaticPlayerStats.hasAquiredSphere)
        {
            if (Input.GetButtonDown("Aiming"))
            {
                SwitchState(States.aiming);
            }

            if (Input.GetButtonDown("Throw"))
            {
                if (sphereHeld)
                {
                    Throwing(Vector3.zero);
                }
                else
                {
                    // A throw with the sphere already out starts the teleport toward it instead.
                    teleportSound.pitch = UnityEngine.Random.Range(0.6f, 1.0f);
                    teleportSound.Play();
                    teleportParticles.GetComponent<ParticleSystem>().Play();
                    Instantiate(warpParticlesBurst, transform.position + new Vector3(0f, 17f, 0), transform.rotation);
                    characterState = States.teleporting;
                }
            }
        }
        
        //If the character leaves the ground it switches the state to "jumping".
        if (!overGround)
        {
            // Walking off every floor trigger starts a fall without a jump impulse.
            grounded = false;
            characterState = States.jumping;
        }

        //Moves the velocity towards the direction with a given directionspeed, It accelerates and deccelerates with speed remaining constant signed by the clamped value of direction.
        if (direction.magnitude != 0)
        {
            // The acceleration rate is speed / accelerationTime, multiplied by speedBoost so turns
            // respond faster.
            speedVector = Vector2.MoveTowards(speedVector, (speed * direction), speedBoost * (speed / accelerationTime) * Time.deltaTime);
        }
        else
        {
            speedVector = Vector2.MoveTowards(speedVector, Vector2.zero, ((speed / deccelerationTime) * Time.deltaTime));
        }
    }
    void Sitting()
    {
        sitTimer = 0f;
        // Any input leaves sitting, but the state only becomes moving once the animator has
        // actually reached Idle, so the stand-up animation finishes first.
        if (direction.magnitude > .1 || Input.GetButtonDown("Jump") || Input.GetButtonDown("Aiming") || Input.GetButtonDown("Throw") || !anim.GetBool("Sit"))
        {
            print("1");
            anim.SetBool("Sit", false);
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                SwitchState(States.moving);
        }

        if (!overGround)
        {
            print("2");
            anim.SetBool("Sit", false);
            grounded = false; 
            characterState = States.jumping;
        }
    }
    void Jump(float jumpHeight, GameObject jumpingEffect)
    {
        var g = Instantiate(jumpingEffect, transform.position, transform.rotation);
        g.transform.position = transform.position + new Vector3(0f, height, 0);
        // Initial vertical speed is 4 * jumpHeight / jumpDur in pixels per second, e.g. height 2,
        // 32 ppm and duration 0.5 gives 512.
        verticalSpeed = jumpHeight * GameSettings.pixelPerMeter * 4 / jumpDur;
        jumpTimer = 0;
        characterState = States.jumping;
        grounded = false;
    }
    void Jumping()
    {
        float upSpeed = 1;
        airTimer += Time.deltaTime;
        if (StaticPlayerStats.hasAquiredSphere && Input.GetButtonDown("Throw") && !sphereHeld)
        {
            teleportSound.pitch = UnityEngine.Random.Range(0.6f, 1.0f);
            teleportSound.Play();
            teleportParticles.GetComponent<ParticleSystem>().Play();
            Instantiate(warpParticlesBurst, transform.position + new Vector3(0f, 17f + height, 0), transform.rotation);
            characterState = States.teleporting;
        }
       
        //Modifers to the gravity value, to give the jump less air time before peaking. 
        if (verticalSpeed > 100)
        {
            upSpeed = 1;
        }
        else if (verticalSpeed < 100 && verticalSpeed > 0)
        {
            upSpeed = 0.2f;
            anim.SetBool("DoubleJump", false);
        }

        //Modifier to make the gravity faster on the way down. 
        if (verticalSpeed < 0)
        {
            upSpeed = 0.8f;
        }

        //If the player lifts the jump key before the speed has been set a value this cancelles the remainder of the jump. 
        if (Input.GetButtonUp("Jump"))
        {
            // Releasing Jump early caps upward speed at 100 for a shorter jump.
            if (verticalSpeed > 100)
            {
                verticalSpeed = 100;
            }
        }

        //Double jump method
        if(!haveDoubleJumped)
        AirJump();

        //Vertical gravity
       
            verticalSpeed -= upSpeed * (60f * 4f * jumpingHeight / Mathf.Pow(jumpDur, 2)) * Time.deltaTime;
        
        height += verticalSpeed * Time.deltaTime;

        //Horizontal speed that can be controlled when jumping
        
            speedVector = Vector2.MoveTowards(speedVector, (speed * direction), .30f * speedBoost * (speed / accelerationTime) * Time.deltaTime * (1 + direction.magnitude));

        //If the player is still within a colider area of a floor the hight is clamped above 0 so it doesnt become negative and can fall through. 
        if (overGround)
        {
            // While over a floor the height cannot drop below zero, and reaching zero counts as
            // landing; off every floor the player keeps falling below zero.
            height = Mathf.Clamp(height, 0, 10000);

            //If it is on top of a floor it switches back to moving. 
            if (height == 0)
            {
                grounded = true;
            }
        }

        if (grounded)
        {
            height = 0;
            SwitchState(States.moving);
        }
    }

    //Jump method to give the player an extra jump
    void AirJump()
    {
        if (Input.GetButtonDown("Jump"))
        {
            anim.SetBool("DoubleJump", true);
            // Cancels the platform velocity it inherited and adds a boost in the input direction
            // so the air jump can change course.
            speedVector += -(groundVelocity) + direction * 50 * speedBoost;
            Jump(doubleJumpHeight, dobbleJumpEffet);
            haveDoubleJumped = true;
        }
    }
    //Method for the game being "stunned" when hit by an monster. 
    void KnockedBack()
    {
        if(grounded)
        {
            height = 0;
            SwitchState(States.moving);
        }

        jumpTimer += Time.deltaTime; 
        speedVector = Vector2.MoveTowards(speedVector, Vector2.zero, 60 * Time.deltaTime);
        // Gravity grows with time since the hit, so the knockback arc falls faster and faster;
        // 50 per frame at 60 frames a second.
        verticalSpeed = verticalSpeed - 50 * 60 *jumpTimer * Time.deltaTime;
        height += verticalSpeed * Time.deltaTime;

        if(height <= 0 && overGround)
        {
            grounded = true;
        }
    }
    void Aiming()
    {
        if (sphereHeld)
        {
            aimingDot.SetActive(true);
            if (Input.GetButtonDown("Throw"))
            {
                // The throw velocity is five times the dot's offset from the player, so a farther
                // aim throws harder.
                Throwing((aimingDot.transform.position-transform.position)*5f);
            }

            if (!Input.GetButton("Aiming"))
            {
                SwitchState(States.moving);
            }
        }
        else
        {
            aimingDot.SetActive(true);
            // Aiming with no sphere in hand calls the sphere back.
            magicSphere.GetComponent<MagicSphere>().sphereState = MagicSphere.SphereStates.returning;

            if (!Input.GetButton("Aiming"))
            {
                SwitchState(States.moving);
            }
        }

        //If the character leaves the ground it switches the state to "jumping".
        if (!overGround)
        {
            grounded = false;
            characterState = States.jumping;
        }

        if (direction.magnitude == 0)
        {
            throwVector = Vector3.zero;
            aimVelocity = Vector3.zero;
        }
        else
        {
            // Adds a smoothed step each frame, so holding a direction moves the dot further; the
            // clamp below limits its range.
            aimPosVector = aimPosVector + Vector3.SmoothDamp(throwVector, direction * 200f, ref aimVelocity, 0.25f, 500);
        }

        aimPosVector = Vector3.ClampMagnitude(aimPosVector, throwingLength * 20);
        aimingDot.transform.position = aimPosVector + this.transform.position;

        // The player brakes quickly while aiming.
        speedVector = Vector2.MoveTowards(speedVector, Vector2.zero, 500 * Time.deltaTime);
    }
    void Throwing(Vector3 dir)
    {
        swoosh.pitch = Random.Range(1f, 1.3f);
        swoosh.Play();
        sphereHeld = false; 
        MagicSphere s = magicSphere.GetComponent<MagicSphere>();
        s.timer = 0;
        s.sphereState = MagicSphere.SphereStates.thrown;
        magicSphere.transform.position = this.transform.position;
        magicSphere.GetComponent<Rigidbody2D>().velocity = dir;
        SwitchState(States.moving);
    }
    void Teleporting()
    {
        //Brings sphere and character closer and closer to given position.
        transform.position = Vector2.MoveTowards(transform.position, magicSphere.transform.position, 1000 * Time.deltaTime);
        height = 0;

        //Hides the sprite and the collider is not visible for the player. 
        GetComponent<BoxCollider2D>().enabled = false;
        playerSprite.enabled = false;

        //Sets state back to moving
        if ((transform.position - magicSphere.transform.position).magnitude < 10)
        {
            teleportParticles.GetComponent<ParticleSystem>().Stop();
            sphereHeld = true;
            magicSphere.GetComponent<MagicSphere>().sphereState = MagicSphere.SphereStates.held;
            playerSprite.enabled = true;
            GetComponent<BoxCollider2D>().enabled = true;
            
            // Lands as moving only if the arrival point is over a floor; otherwise it falls from
            // there.
            if (overGround)
            {
                grounded = true;
            }

            if (grounded)
            {
                characterState = States.moving;
            }
            else
            {
                characterState = States.jumping;
            }
        }
    }

    void NotAiming()
    {
        aimPosVector = Vector3.zero;
        aimingDot.SetActive(false);
        throwVector = Vector3.zero;
    }

    public void SteppingL()
    {
        // Footsteps are parented to the current floor so they move with moving platforms.
        // currentGround is null until the first floor trigger has been touched.
        var o = Instantiate(footStepL, currentGround.transform);
        o.transform.position = this.transform.position;
        o.GetComponent<FootStep>().angle = angle;
    }
    public void SteppingR()
    {
        var o = Instantiate(footStepR, currentGround.transform);
        o.transform.position = this.transform.position;
        o.GetComponent<FootStep>().angle = angle;
    }

    public void KnockBack(float pwr, Vector2 dir)
    {
        jumpTimer = 0; 
        hit.pitch = Random.Range(0.8f, 1.2f);
        hit.Play();
        SwitchState(States.knockedBack);
        speedVector = dir * pwr;
        verticalSpeed = pwr;
        grounded = false;

    }

    void Interact()
    {
        StaticPlayerStats.interacting = true; 
        StaticSpeechScript.talkingStage = 0;
        StaticSpeechScript.speechIsActive = true;
        StaticSpeechScript.curTalker = curInteractionScript;
        curInteractionScript.buttonLifted = false;
        SwitchState(States.interacting);
    }

    void SwitchState(States state)
    {
        characterState = state;
    }

    /// <summary>
    /// Respawns at the checkpoint with full health and mana; it is also used for deaths in
    /// PlayerStats.
    /// </summary>
    public void Return()
    {
        transform.position = StaticPlayerStats.checkpointPos;
        StaticPlayerStats.curHP = StaticPlayerStats.maxHP;
        StaticPlayerStats.curMP = StaticPlayerStats.maxMP;
        height = 0;
        grounded = true;
    }
    void Interacting()
    {
        if (Input.GetButtonDown("Cancel") || !StaticSpeechScript.speechIsActive)
        {
            StaticSpeechScript.speechIsActive = false;
            curInteractionScript.isActivated = false;
            SwitchState(States.moving);
        }
        speedVector = Vector2.MoveTowards(speedVector, Vector2.zero, ((speed / deccelerationTime) * Time.deltaTime));
    }
    /// <summary>
    /// Every 0.03 seconds, overGround becomes false unless isOnBool was set since the last check.
    /// </summary>
    private void IsOnChecker()
    {
        extraTimer += Time.deltaTime;
        if (extraTimer > 0.03f)
        {
            if (!isOnBool)
            {
                overGround = false;
            }
            else if (isOnBool)
            {
                overGround = true;
                isOnBool = false;
            }
            extraTimer = 0;
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Floor"))
        {
            overGround = true;
            currentGround = other.gameObject;
            // Marks the floor as occupied only while standing on it, not while jumping above it.
            if (grounded)
            {
                other.GetComponent<FloorScript>().playerOn = true;
            }
            else
            {
                other.GetComponent<FloorScript>().playerOn = false;
            }
        }
        else if (other.CompareTag("MovingFloor"))
        {
            overGround = true;
            currentGround = other.gameObject;
            if (grounded)
            {
                other.GetComponent<FloorScript>().playerOn = true;
                // Parents the player to the platform while grounded so it rides along;
                // groundVelocity is kept so a double jump can cancel it.
                transform.parent = other.transform.parent;
                groundVelocity = other.transform.parent.GetComponent<MovingPlatforms>().currVel;
            }
            else
            {
                transform.parent = null;
                other.GetComponent<FloorScript>().playerOn = false;
            }
        }
        else if (other.CompareTag("InteractionZone"))
        {
            other.SendMessageUpwards("Active");
            canInteract = true;
            curInteractionScript = other.GetComponent<InteractionScript>();
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Floor"))
        {
            other.GetComponent<FloorScript>().playerOn = false;
            overGround = false;
        }
        if (other.CompareTag("MovingFloor"))
        {
            other.GetComponent<FloorScript>().playerOn = false;
            groundVelocity = Vector2.zero;
            transform.parent = null;
            overGround = false;
        }
        if (other.CompareTag("InteractionZone"))
        {
            other.SendMessageUpwards("Deactive");
            canInteract = false;
        }
    }
}
