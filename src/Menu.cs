/*
 * Toggles a pause window by clicking this object or pressing Escape, setting Time.timeScale to 0
 * while it is open; the window offers mute, a return to the menu scene, and close.
 */
using UnityEngine;

public class Menu : MonoBehaviour {

	private int screenWidth, screenHeight;
	public int windowWidth, windowHeight;

	Rect windowRect;
	public bool showMenu;
	public GUIStyle menuStyle;
	public GUIStyle style;
	private string muteButtonTxt = "Mute";
	private float lastBackPressed;

	void Awake(){
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		// The window is centred once from the screen size at Awake, e.g. a 1920x1080 screen with a
		// 400x300 window gives x 760, y 390.
		windowRect = new Rect(screenWidth / 2 - windowWidth / 2, screenHeight / 2 - windowHeight / 2, windowWidth, windowHeight);
	}
	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (showMenu)
			{
				showMenu = false;
				Time.timeScale = 1;
			}
			else if (!showMenu)
			{
				// While the window is closed, Escape must be pressed twice within two seconds to
				// load the menu scene; the first press only sets the deadline.
				if (lastBackPressed >= Time.time)
				{
					Application.LoadLevel ("menu");
				}
				lastBackPressed = Time.time + 2.0F;
			}
		}
	}

	void OnMouseDown () {
		if (!showMenu) {
			showMenu = true;
			Time.timeScale = 0;
		} else if (showMenu) {
			showMenu = false;
			Time.timeScale = 1;
		}
	}

	void OnGUI () {
		if (showMenu) {
			windowRect = GUILayout.Window (0, windowRect, DoMyWindow, string.Empty);
		}
	}
	
	void DoMyWindow (int windowID) {
		if (GUILayout.Button (muteButtonTxt, style)) {
			// AudioListener.pause pauses all audio, and the button label flips to match the new
			// state.
			if (!AudioListener.pause) {
				AudioListener.pause = true;
				muteButtonTxt = "Unmute";
			} else {
				AudioListener.pause = false;
				muteButtonTxt = "Mute";
			}
		}
		if (GUILayout.Button ("Main Menu", style)) {
			Application.LoadLevel ("menu");
			// Resetting timeScale keeps the loaded scene from starting frozen.
			Time.timeScale = 1;
		}
		if (GUILayout.Button ("Close", style)) {
			showMenu = false;
			Time.timeScale = 1;
		}
	}

}
