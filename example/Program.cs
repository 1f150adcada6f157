// The engine's part, as a short example: it builds each scene's objects in code, as the scene file
// would, runs frames through the Unity stand-in, and plays one short session as a user would.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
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

	static T Add<T> (GameObject o) where T : Component, new () => o.AddComponent<T> ();

	static GameObject Prefab (string name, float lifetime, string tag = "Untagged")
	{
		var o = Obj (name, tag, false);
		Add<DestroyByTime> (o).lifetime = lifetime;
		return o;
	}

	static GameObject Shot (string name, float speed, string tag)
	{
		var o = Prefab (name, 2, tag);
		Add<Collider> (o);
		Add<Rigidbody> (o);
		Add<Mover> (o).speed = speed;
		return o;
	}

	static void Load (object level)
	{
		Console.WriteLine ("[scene " + level + "]");
		if (level is 0) {
			consent = Add<DatenschutzScene> (Obj ("Datenschutz"));
			consent.loadingScreen = Obj ("Loading Screen", active: false);
		} else if (level is 1 || level is "menu") {
			var menu = Obj ("Menu");
			highscore = Add<Text> (menu);
			Add<menuHighscore> (menu);
			Add<hauptmenu> (menu);
			gui = Add<GuiController> (menu);
			var ads = Add<AdChooser> (menu);
			ads.menuAd = true;
			ads.smallMenuAd = Obj ("Small Menu Ad", active: false);
			Add<AdmobInterstitial> (menu);
			title = Add<GUITexture> (Obj ("Title"));
			title.texture = new Texture { width = 512, height = 128 }; // blank placeholder
			var scaling = Add<ScalingMenuTextures> (title.gameObject);
			scaling.guiFade = new GuiFade { fadeIn = true, fadeDuration = 0.5f };
			scaling.guiAnimation = new GuiAnimation { textures = new Texture[0] };
			scaling.modus = ScalingMenuTextures.mode.TopCenter;
			scaling.breiteProzent = 0.8f;
		} else {
			var game = Add<GameController> (Obj ("Game Controller", "GameController"));
			game.playerHP = 2;
			game.shield = Prefab ("Shield", 1);
			player = Obj ("Player", "Player");
			Add<Collider> (player);
			bolt = Shot ("Bolt", 20, "Bolt");
			var killText = Prefab ("Kill Text", 1);
			Add<TextMesh> (killText);

			enemies.Clear ();
			DestroxByContact hit = null;
			for (int i = 1; i <= 2; i++) {
				var ship = Obj ("Enemy Ship " + i, "Enemy");
				var enemy = Obj ("Enemy " + i, "Enemy");
				enemies.Add (enemy);
				enemy.transform.parent = ship.transform;
				enemy.transform.position = new Vector3 (i * 2, 0, 10);
				enemy.transform.rotation = Quaternion.Euler (0, 180, 0);
				Add<Collider> (enemy);
				Add<AudioSource> (enemy);
				hit = Add<DestroxByContact> (enemy);
				hit.enemyHP = 3;
				hit.scoreValue = 20;
				hit.explosion = Prefab ("Explosion", 1);
				hit.playerExplosion = Prefab ("Player Explosion", 2);
				hit.damageTaken = Prefab ("Damage", 0.5f);
				hit.killscoreText = killText;
				var weapon = Add<Done_WeaponController> (enemy);
				weapon.shot = Shot ("Enemy Shot", 10, "Enemy");
				weapon.shotSpawn = enemy.transform;
				weapon.fireRate = 0.5f;
				weapon.delay = 0.3f;
			}

			hazard = Obj ("Asteroid", "Enemy");
			Add<Collider> (hazard);
			Add<Rigidbody> (hazard);
			Add<Mover> (hazard).speed = -5;
			var crash = Add<Done_DestroyByContact> (hazard);
			crash.scoreValue = 10;
			crash.explosion = hit.explosion;
			crash.playerExplosion = hit.playerExplosion;
			crash.killscoreText = killText;

			var canvas = Obj ("GUI");
			Add<StableRotation> (canvas);
			pause = Obj ("Pause Button");
			pause.transform.parent = canvas.transform;
			var menu = Add<Menu> (pause);
			menu.windowWidth = 400;
			menu.windowHeight = 300;
			var ads = Add<AdChooser> (pause);
			ads.smallAdBanner = Obj ("Small Banner", active: false);
			ads.largeAdBanner = Obj ("Large Banner", active: false);
		}
		loaded.ForEach (o => o.SetActive (true));
		loaded.Clear ();
	}

	static void Run (int frames)
	{
		for (int i = 0; i < frames; i++) {
			var level = Host.Frame (0.1f);
			if (level != null)
				Load (level);
		}
	}

	static void Step (string what) => Console.WriteLine ("> " + what);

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
		Step ("press Escape twice");
		Host.ReleaseKey (KeyCode.Escape);
		Run (1);
		Host.ReleaseKey (KeyCode.Escape);
		Run (2);
		Step ("the menu shows " + highscore.text);
	}
}
