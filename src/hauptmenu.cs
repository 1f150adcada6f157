using UnityEngine;

public class hauptmenu : MonoBehaviour {

	private float lastBackPressed;

	void Update(){

		if(Input.GetKeyUp(KeyCode.Escape))
		{
			// A second back press within two seconds of the last one quits the app.
			if(lastBackPressed >= Time.time)
			{
				Application.Quit();
			}

			//Taste wurde benutzt und jetzt law'm wir einfach mal
			lastBackPressed = Time.time + 2.0f;
		}
	}
}
