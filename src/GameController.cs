using UnityEngine;

public class GameController : MonoBehaviour {

	public int playerHP;
	public GameObject shield;
	private int score;

	public void AddScore (int newScoreValue) {
		score += newScoreValue;
	}

	public void GameOver () {
		// The score is kept as the high score only when it beats the one saved.
		if (score > PlayerPrefs.GetInt ("HighScore", 0)) {
			PlayerPrefs.SetInt ("HighScore", score);
		}
	}

	public void PlayerShield () {
		GameObject player = GameObject.FindWithTag ("Player");
		Instantiate (shield, player.transform.position, player.transform.rotation);
	}
}
