/*
 * Holds serializable settings: an x/z boundary rectangle and four powerup flags.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Boundary
{
	public float xMin, xMax, zMin, zMax;
}

[System.Serializable]
public class Powerup
{
	public bool attack, speed, shield, multishot;
}
