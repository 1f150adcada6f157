/*
 * Holds only a public ad count, starting at 4 per instance.
 */
using UnityEngine;

public class Adcounter : MonoBehaviour {
    public int adCounter = 4;
}
