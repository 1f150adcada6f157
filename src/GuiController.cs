/*
 * Loads a scene by build index through a single public method.
 */
using UnityEngine;

public class GuiController : MonoBehaviour {

	public void LoadScene(int level) {
		Application.LoadLevel (level);
	}
}
