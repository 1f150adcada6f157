// The engine's part, as a short example: it builds each scene's objects in code, as the scene file
// would, runs frames through the Unity stand-in, and plays one short session as a user would.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	/// <summary>
	/// Objects of the scene being built, which Load wakes together at its end. Objects made with
	/// active false never join, so they stay asleep as templates.
	/// </summary>
	static List<GameObject> loaded = new List<GameObject> ();
	static DatenschutzScene consent;
	static Text highscore;
	static GuiController gui;
	static GUITexture title;
	static GameObject player, bolt, hazard, pause;
	static List<GameObject> enemies = new List<GameObject> ();

	// Objects stay asleep until the whole scene is built, so their fields are set before Awake.
	static GameObject Obj (string name, string tag = "Untagged", bool active = true)
	{
		var o = new GameObject (name) { tag = tag };
		o.SetActive (false);
		if (active)
			loaded.Add (o);
		return o;
	}

	/// <summary>
	/// An asleep template with a DestroyByTime lifetime. In the tests such an object is removed
	/// once lifetime seconds pass, so every copy cleans itself up.
	/// </summary>
	static GameObject Prefab (string name, float lifetime, string tag = "Untagged")
	{
		var o = Obj (name, tag, false);
		o.AddComponent<DestroyByTime> ().lifetime = lifetime;
		return o;
	}

	/// <summary>
	/// A projectile template that lives 2 seconds. As the shot test shows, its Mover sets velocity
	/// to forward times speed.
	/// </summary>
	static GameObject Shot (string name, float speed, string tag)
	{
		var o = Prefab (name, 2, tag);
		o.AddComponent<Collider> ();
		o.AddComponent<Rigidbody> ();
		o.AddComponent<Mover> ().speed = speed;
		return o;
	}

	/// <summary>
	/// Level is an object because LoadLevel takes an index or a name. The is patterns match the
	/// boxed value: 0 builds the consent scene, 1 or "menu" the menu, and anything else the game.
	/// </summary>
	static void Load (object level)
	{
		Console.WriteLine ("[scene " + level + "]");
		if (level is 0) {
			consent = Obj ("Datenschutz").AddComponent<DatenschutzScene> ();
			consent.loadingScreen = Obj ("Loading Screen", active: false);
		} else if (level is 1 || level is "menu") {
			var menu = Obj ("Menu");
			highscore = menu.AddComponent<Text> ();
			menu.AddComponent<menuHighscore> ();
			menu.AddComponent<hauptmenu> ();
			gui = menu.AddComponent<GuiController> ();
			var ads = menu.AddComponent<AdChooser> ();
			ads.menuAd = true;
			ads.smallMenuAd = Obj ("Small Menu Ad", active: false);
			menu.AddComponent<AdmobInterstitial> ();
			title = Obj ("Title").AddComponent<GUITexture> ();
			title.texture = new Texture { width = 512, height = 128 }; // blank placeholder
			// At 0.8 of the 1080 width, with the 512 by 128 aspect kept, the title comes out 864
			// by 216.
			var scaling = title.gameObject.AddComponent<ScalingMenuTextures> ();
			scaling.guiFade = new GuiFade { fadeIn = true, fadeDuration = 0.5f };
			scaling.guiAnimation = new GuiAnimation { textures = new Texture[0] };
			scaling.modus = ScalingMenuTextures.mode.TopCenter;
			scaling.breiteProzent = 0.8f;
		} else {
			var game = Obj ("Game Controller", "GameController").AddComponent<GameController> ();
			// Two HP let the first ram leave the ship at 1 HP with a shield, so the asteroid meets
			// a 1 HP ship.
			game.playerHP = 2;
			game.shield = Prefab ("Shield", 1);
			player = Obj ("Player", "Player");
			player.AddComponent<Collider> ();
			bolt = Shot ("Bolt", 20, "Bolt");
			var killText = Prefab ("Kill Text", 1);
			killText.AddComponent<TextMesh> ();

			enemies.Clear ();
			DestroxByContact hit = null;
			for (int i = 1; i <= 2; i++) {
				var ship = Obj ("Enemy Ship " + i, "Enemy");
				var enemy = Obj ("Enemy " + i, "Enemy");
				enemies.Add (enemy);
				enemy.transform.parent = ship.transform;
				enemy.transform.position = new Vector3 (i * 2, 0, 10);
				// Turning 180 degrees about y makes forward (0, 0, -1), so enemy shots fly at (0,
				// 0, -10).
				enemy.transform.rotation = Quaternion.Euler (0, 180, 0);
				enemy.AddComponent<Collider> ();
				enemy.AddComponent<AudioSource> ();
				hit = enemy.AddComponent<DestroxByContact> ();
				hit.enemyHP = 3;
				hit.scoreValue = 20;
				hit.explosion = Prefab ("Explosion", 1);
				hit.playerExplosion = Prefab ("Player Explosion", 2);
				hit.damageTaken = Prefab ("Damage", 0.5f);
				hit.killscoreText = killText;
				var weapon = enemy.AddComponent<Done_WeaponController> ();
				weapon.shot = Shot ("Enemy Shot", 10, "Enemy");
				weapon.shotSpawn = enemy.transform;
				weapon.fireRate = 0.5f;
				weapon.delay = 0.3f;
			}

			hazard = Obj ("Asteroid", "Enemy");
			hazard.AddComponent<Collider> ();
			hazard.AddComponent<Rigidbody> ();
			// The default rotation faces +z, so a speed of -5 gives velocity (0, 0, -5).
			hazard.AddComponent<Mover> ().speed = -5;
			var crash = hazard.AddComponent<Done_DestroyByContact> ();
			crash.scoreValue = 10;
			crash.explosion = hit.explosion;
			crash.playerExplosion = hit.playerExplosion;
			crash.killscoreText = killText;

			var canvas = Obj ("GUI");
			canvas.AddComponent<StableRotation> ();
			pause = Obj ("Pause Button");
			pause.transform.parent = canvas.transform;
			var menu = pause.AddComponent<Menu> ();
			menu.windowWidth = 400;
			menu.windowHeight = 300;
			// The width of 1080 is at least 728 and menuAd is off, so the large banner is the one
			// shown.
			var ads = pause.AddComponent<AdChooser> ();
			ads.smallAdBanner = Obj ("Small Banner", active: false);
			ads.largeAdBanner = Obj ("Large Banner", active: false);
		}
		loaded.ForEach (o => o.SetActive (true));
		loaded.Clear ();
	}

	/// <summary>
	/// Each frame is 0.1 seconds before time scaling. When a level was asked for, the scene is
	/// already cleared and Load builds the new one.
	/// </summary>
	static void Run (int frames)
	{
		for (int i = 0; i < frames; i++) {
			var level = Host.Frame (0.1f);
			if (level != null)
				Load (level);
		}
	}

	static void Step (string what) => Console.WriteLine ("> " + what);

	/// <summary>
	/// Plays a physics trigger by hand, then runs one frame so the Destroy calls it caused take
	/// effect.
	/// </summary>
	static void Hit (GameObject target, GameObject other)
	{
		target.SendMessage ("OnTriggerEnter", other.GetComponent<Collider> ());
		Run (1);
	}

	static void Main ()
	{
		Screen.width = 1080;
		Screen.height = 1920;
		Host.Launch ();
		Load (0);
		Run (3);
		Step ("first launch: the privacy popup waits; accept it");
		consent.Accept ();
		Run (10);
		Step ("the menu shows " + highscore.text + "; the title is " + title.pixelInset.width + " x " + title.pixelInset.height + " at alpha " + title.color.a);
		Step ("start the game");
		gui.LoadScene (2);
		Run (15);
		var enemy = enemies[0];
		var hit = enemy.GetComponent<DestroxByContact> ();
		Step ("the enemy's weapon fired " + enemy.GetComponent<AudioSource> ().timesPlayed + " volleys");
		// Destroyed objects test false, so the loop ends once a bolt finishes the enemy.
		while (enemy) {
			Hit (enemy, UnityEngine.Object.Instantiate (bolt, player.transform.position, player.transform.rotation));
			Step ("a bolt hits the enemy: " + (enemy ? hit.enemyHP + " HP left" : "it explodes and shows " + hit.killscoreText.GetComponent<TextMesh> ().text));
		}
		var game = GameObject.FindWithTag ("GameController").GetComponent<GameController> ();
		Hit (enemies[1], player);
		Step ("the other enemy rams the ship: " + game.playerHP + " HP left, shield up");
		Hit (hazard, player);
		Step ("the asteroid hits the ship: " + (player ? "it survives" : "it explodes, game over"));
		pause.SendMessage ("OnMouseDown");
		Run (1);
		Step ("pause: time scale " + Time.timeScale);
		Host.Click ("Close");
		Run (1);
		Step ("close the pause menu: time scale " + Time.timeScale);
		// With the pause menu shut, the second Escape asks for the level named menu. The last line
		// reads that rebuilt menu.
		Step ("press Escape twice");
		Host.ReleaseKey (KeyCode.Escape);
		Run (1);
		Host.ReleaseKey (KeyCode.Escape);
		Run (2);
		Step ("the menu shows " + highscore.text);
	}
}
