/*
 * Handles trigger hits on a damageable object: each counted hit lowers enemyHP, and a player hit
 * also costs the GameController one player HP. When enemyHP reaches zero, it spawns effects, adds
 * the score and destroys the object's root.
 */
using UnityEngine;

public class DestroxByContact : MonoBehaviour {

	public GameObject explosion;
	public GameObject playerExplosion;
	public GameObject damageTaken;
	public GameObject killscoreText;
	public int scoreValue;
	public int enemyHP = 1;
	
	private GameController gameController;

	void Start () {
		GameObject gameControllerObject = GameObject.FindWithTag ("GameController");
		if (gameControllerObject != null) {
			gameController = gameControllerObject.GetComponent <GameController>();
		}
		if (gameControllerObject == null) {
			Debug.Log ("Cannot find 'GameController' script");
		}

	}

	private GameObject sound;
	private GameObject fromAssets;
	/// <summary>
	/// Boundary, Enemy and powerup colliders are ignored; any other collider, including the player,
	/// counts as one hit.
	/// </summary>
	void OnTriggerEnter (Collider other){
		if (other.tag == "Boundary" || other.tag == "Enemy" || other.tag == "powerup") {
			return;
		}
		if(other.tag == "Player"){

			// A player contact ends the game at zero HP or otherwise shows the shield, and either
			// way still counts as a hit on this object below.
			gameController.playerHP--;
			if(gameController.playerHP <= 0){
				Instantiate (playerExplosion, other.transform.position, other.transform.rotation);
				gameController.GameOver ();
				Destroy (other.gameObject);
				
			} else {
				gameController.PlayerShield();
			}
		}
		enemyHP--;
		// With enemyHP 3, the first two hits take the else branch and the third reaches 0; a start
		// value of 0 or below never equals 0 here after decrementing.
		if (enemyHP == 0) {
			if (scoreValue != 0) {
				if (killscoreText != null) {
					// The prefab's TextMesh is set before cloning so the spawned popup shows the
					// score, e.g. "+20" for scoreValue 20.
					killscoreText.GetComponent<TextMesh> ().text = "+" + scoreValue;
					Instantiate (killscoreText, transform.position, killscoreText.transform.rotation);
				}
			}
			if (explosion != null) {
				Instantiate(explosion, transform.position, transform.rotation);
			}
			gameController.AddScore (scoreValue);
			Destroy (transform.root.gameObject);
			
			if(gameObject){
				Destroy (gameObject);
			}
			
		} else {
			if(damageTaken != null){
				Instantiate (damageTaken, transform.position, (killscoreText != null ? killscoreText : damageTaken).transform.rotation);
			}
			// On a non-fatal hit, the other collider, such as a shot, is destroyed unless it is
			// the player.
			if(other.tag != "Player"){
				Destroy (other.gameObject);
			}
		}
	}

}
