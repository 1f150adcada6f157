/*
 * Gives the rigidbody a fixed starting velocity: forward direction times speed.
 */
using UnityEngine;

public class Mover : MonoBehaviour
{
	public float speed;

	void Start ()
	{
		GetComponent<Rigidbody>().velocity = transform.forward * speed;
	}
}
