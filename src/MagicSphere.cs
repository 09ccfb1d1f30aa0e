/*
 * Drives a sphere that orbits the player, flies when thrown and comes back when returning, using a
 * state machine run every frame from Update. The transform holds the ground position while the
 * child sprite sits height units above it, faking a vertical axis; below a height of -5 it moves
 * to the Ground sorting layer and the CharacterBelow physics layer. Here only Start and Returning
 * set the state, both to held.
 */
using UnityEngine;

public class MagicSphere : MonoBehaviour {
	public enum SphereStates { held, thrown, grabbed, returning}
	public SphereStates sphereState;

	public float radius;
	public float rotationTime;

	public float aveFloatHeight;
	public float verWaveHeight;
	public float verWaveFrequency;

	public Transform playerPos;
	public MovementScript playerScript;

	public GameObject sphereSprite;
	public GameObject forceField;

    public AudioSource colSound;

    [HideInInspector]
	public float speed;
	[HideInInspector]
	public float height;
	[HideInInspector]
	public float distanceToGround;
	[HideInInspector]
	public float groundHeight;
	[HideInInspector]
	public float timer;
	[HideInInspector]
	public float verVelocity;
	[HideInInspector]
	public Vector3 movementDirection;
	[HideInInspector]
	public Vector2 dirToPlayer;
	[HideInInspector]
	public Vector2 speedVector;

	Rigidbody2D rb2d;
	CircleCollider2D cirCol2D;

	public GameObject returnParticles;
    public GameObject colParticles;
    public SpriteRenderer sprite;

	// Use this for initialization
	void Start () {
		cirCol2D = GetComponent<CircleCollider2D>();
		rb2d = GetComponent<Rigidbody2D>();
		sphereState = SphereStates.held;
	}

    private void Update()
    {
		dirToPlayer = playerPos.position - transform.position;

		switch (sphereState)
		{
			case SphereStates.held: Held();
				break;

			case SphereStates.grabbed: Grabbed();
				break;

			case SphereStates.thrown: Thrown();
				break;

			case SphereStates.returning: Returning();
				break;
		}
        if (height < -5)
        {
            sprite.sortingLayerName = "Ground";
            this.gameObject.layer = LayerMask.NameToLayer("CharacterBelow");
        }
        else
        {
            sprite.sortingLayerName = "Character";
            this.gameObject.layer = LayerMask.NameToLayer("Sphere");
        }
	}

    private void FixedUpdate()
    {
        // Caps speed at 100 times the player's throwingLength, so a throwingLength of 3 allows 300
        // units per second.
        rb2d.velocity = Vector3.ClampMagnitude(rb2d.velocity, 100 * playerScript.throwingLength);
    }

    void Grabbed()
	{
		rb2d.velocity = Vector2.zero;
		transform.position = playerPos.position;
        
        returnParticles.SetActive(true);
        sphereSprite.transform.localPosition = new Vector3(-5, 55, 0);
        forceField.SetActive(true);
	}

	void Held()
	{
        // The collider is off while held and turned on when thrown, so the orbiting sphere
        // collides with nothing.
        cirCol2D.enabled = false;

        forceField.SetActive(false);
        returnParticles.SetActive(false);
        sphereSprite.GetComponent<SpriteRenderer>().enabled = true;
		verVelocity = 0;
		timer = timer + Time.deltaTime;
		// Height bobs around aveFloatHeight above the player's own height; verWaveFrequency 1
		// gives one full bob every two seconds.
		height = aveFloatHeight + verWaveHeight * (Mathf.Sin(verWaveFrequency * Mathf.PI * timer)) + playerScript.height;

		// The orbit is a circle of radius times 25 units, one lap every rotationTime seconds,
		// squashed vertically by GameSettings.verToHorSpeed.
		float xPos = Mathf.Cos((2 / rotationTime) * Mathf.PI * timer) *  radius * 25;
		float yPos = GameSettings.verToHorSpeed * (Mathf.Sin((2 / rotationTime) * Mathf.PI * timer)) *  25 * radius;
		transform.position = new Vector3(playerPos.position.x + xPos, playerPos.position.y + yPos, playerPos.position.z);

		sphereSprite.transform.position = new Vector3(transform.position.x, transform.position.y + height, transform.position.z);
		speed = 0;
	}

	void Thrown()
	{
        cirCol2D.enabled = true;

		returnParticles.SetActive(true);

		groundHeight = 15;
		timer = timer + Time.deltaTime;
		// verVelocity grows by 10 every frame, so the sprite sinks toward the ground faster the
		// longer it flies; Held resets it.
		verVelocity = verVelocity + 10;
		// The target height wobbles 5 units around groundHeight 15.
		height = Mathf.MoveTowards(height, groundHeight + 5 * Mathf.Sin(5 * timer), verVelocity * Time.deltaTime);

		sphereSprite.transform.position = new Vector3(transform.position.x, transform.position.y + height, transform.position.z);
	}

	void Returning()
	{
		sphereSprite.GetComponent<SpriteRenderer>().enabled = false;
		speedVector = new Vector2(0, 0);

		// Flies at 750 units per second straight to the player and snaps back to held within 20
		// units.
		transform.position = Vector2.MoveTowards(transform.position, playerPos.position, 750 * Time.deltaTime);

		if((transform.position - playerPos.position).magnitude < 20)
		{
			sphereState = SphereStates.held;
			playerScript.sphereHeld = true;
		}
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		ContactPoint2D contact = coll.contacts[0];
		Vector3 pos = contact.point;
		// speedVector becomes a 500-long vector pointing away from the contact point.
		speedVector = new Vector2(transform.position.x - pos.x, transform.position.y - pos.y).normalized * 500;
		// Particles are raised by height so they appear at the sprite, not at the ground position.
		Instantiate(colParticles, pos + new Vector3(0, height, 0), transform.rotation);
        colSound.pitch = Random.Range(1.2f, 1.4f);
        colSound.Play();
	}
}
