/*
 * Shows a consent scene: Accept stores "Popup" as 1 in PlayerPrefs and loads scene index 1, and
 * later launches that find the stored 1 skip straight there.
 */
using UnityEngine;

public class DatenschutzScene : MonoBehaviour {
	private int popup;
	public GameObject loadingScreen;

	private void Start() {
		popup = PlayerPrefs.GetInt ("Popup", 0);
		if (popup == 1) {
			GoToMenu();
		}		
	}
	public void Accept(){
		PlayerPrefs.SetInt ("Popup", 1);
		GoToMenu ();
	}
	public void Decline(){
		Application.Quit ();
	}

	public void Details(){
		Application.OpenURL ("https://privacy-policy.example/datenschutzerklaerung/apps/");
	}

	public void GoToMenu() {
		loadingScreen.SetActive (true);
		Application.LoadLevel (1);
	}
}
