/*
 * Shows the stored HighScore player preference in this object's Text, or 0 if it was never set.
 */
using UnityEngine;
using UnityEngine.UI;

public class menuHighscore : MonoBehaviour {
	Text highscoreText;

	void Awake () {
		highscoreText = gameObject.GetComponent<Text> ();
		highscoreText.text = "Highscore: " + PlayerPrefs.GetInt ("HighScore", 0);
	}
}
