/*
 * Fires shot prefabs from one or two spawn points on a timer that starts after delay seconds and
 * repeats every fireRate seconds, playing the attached AudioSource each volley.
 */
using UnityEngine;

public class Done_WeaponController : MonoBehaviour
{
	public GameObject shot;
	public Transform shotSpawn;
    public Transform shotSpawn2;
	public float fireRate;
    public float delay;
	
	void Start ()
	{
		InvokeRepeating ("Fire", delay, fireRate);
	}
	
	void Fire()
    {
		Instantiate(shot, shotSpawn.position, shotSpawn.rotation);
        if(shotSpawn2 != null)
        {
            Instantiate(shot, shotSpawn2.position, shotSpawn2.rotation);
        }
		GetComponent<AudioSource>().Play ();
	}
}
