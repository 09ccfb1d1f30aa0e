/*
 * Spawns copies of a bullet prefab at this object's position and rotation on a fixed interval. It
 * copies its speed, damage, duration, direction and knockback onto each copy's `BulletScript`.
 */
using UnityEngine;

public class BulletSpawner : MonoBehaviour
{
    public float timeBetweenShots;
    public float duration;
    public float knockBackPwr;
    public Vector2 dir;
    public int speed;
    public int damage;
    public GameObject bullet;
    private float timer;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        timer += Time.deltaTime;

        if (timer > timeBetweenShots)
        {
            Shoot();
            // Resetting to zero drops the leftover time, so shots are spaced slightly more than
            // `timeBetweenShots` apart.
            timer = 0;
        }
    }

    private void Shoot()
    {
        // The fields are written right after `Instantiate`, before the copy's `Start` runs, so
        // `dir` and `speed` are already set when its velocity is computed.
        GameObject bulletCopy = Instantiate(bullet, transform.position, transform.rotation);
        bulletCopy.GetComponent<BulletScript>().speed = speed;
        bulletCopy.GetComponent<BulletScript>().damage = damage;
        bulletCopy.GetComponent<BulletScript>().duration = duration;
        bulletCopy.GetComponent<BulletScript>().dir = dir;
        bulletCopy.GetComponent<BulletScript>().knockBackPwr = knockBackPwr;
    }
}
