/*
 * Destroys its own game object once lifetime seconds have passed after Start.
 */
using UnityEngine;

public class DestroyByTime : MonoBehaviour
{
	public float lifetime;

	void Start ()
	{
		Destroy (gameObject, lifetime);
	}
}
