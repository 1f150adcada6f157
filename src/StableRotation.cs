using UnityEngine;
// This script should be on the parent of anything you want to stay stable while the editor turns (like GUI Objects)
public class StableRotation : MonoBehaviour {
// Use this for initialization
void Start () {
}
// Update is called once per frame
void Update () {
// Rotation is reset every frame, so any turn from a parent is undone each frame.
transform.rotation = Quaternion.Euler (0, 0, 0); // stable at 0 degrees always
}
}
