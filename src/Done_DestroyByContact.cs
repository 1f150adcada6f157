/*
 * On any trigger contact other than Boundary or Enemy, spawns an explosion, ends the game if the
 * player was hit, shows a score popup, adds the score and destroys both objects.
 */
using UnityEngine;

public class Done_DestroyByContact : MonoBehaviour
{
	public GameObject explosion;
	public GameObject playerExplosion;
	public int scoreValue;
	public GameObject killscoreText;
	private GameController gameController;

    void Start ()
    {
        GameObject gameControllerObject = GameObject.FindGameObjectWithTag ("GameController");
		if (gameControllerObject != null) 
        {
			gameController = gameControllerObject.GetComponent <GameController>();
		}
		if (gameController == null) 
        {
			Debug.Log ("Cannot find 'GameController' script");
		}
	}

    void OnTriggerEnter(Collider other)
    {
		if (other.tag == "Boundary" || other.tag == "Enemy") 
        {
			return;
		}

		if (explosion != null) 
        {
			Instantiate(explosion, transform.position, transform.rotation);
		}

        // A player contact spawns the player explosion and calls GameOver, then falls through to
        // the shared scoring and destruction below.
        if (other.tag == "Player")
        {
			Instantiate(playerExplosion, other.transform.position, other.transform.rotation);
			gameController.GameOver ();
		}

        if (scoreValue != 0)
        {
            if (killscoreText != null)
            {
                // The popup prefab's text is not set here, so it shows whatever the prefab already
                // holds.
                Instantiate(killscoreText, transform.position, killscoreText.transform.rotation);
            }
        }
	
      
			gameController.AddScore (scoreValue);
			Destroy (other.gameObject);
			Destroy (gameObject);
	
	}

}
