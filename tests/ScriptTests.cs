/*
 * Checks the game scripts one behaviour at a time on the UnityEngine classes they run on. Each
 * test builds its objects in code and reads back scene objects, PlayerPrefs, Time or Application.
 * Most tests also drive time with Host.Frame and input with Host.ReleaseKey, Host.Click or
 * SendMessage. The constructor resets time, scene and PlayerPrefs before every test. Parallel runs
 * are turned off because all of that state lives in static fields.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class ScriptTests
{
	public ScriptTests ()
	{
		// Launch keeps PlayerPrefs, so they are deleted here to stop a high score or consent flag
		// from one test leaking into the next.
		Host.Launch ();
		PlayerPrefs.DeleteAll ();
		Screen.width = 1080;
		Screen.height = 1920;
	}

	// An object as its scene file gives it: fields set before it wakes.
	static T Make<T> (Action<T> set = null, string tag = "Untagged") where T : MonoBehaviour, new ()
	{
		// The object is put to sleep before AddComponent, so Awake waits until set has filled the
		// fields, and Start waits for the first Host.Frame.
		var o = new GameObject (typeof (T).Name) { tag = tag };
		o.SetActive (false);
		var t = o.AddComponent<T> ();
		set?.Invoke (t);
		o.SetActive (true);
		return t;
	}

	/// <summary>
	/// An asleep template. Instantiate copies of it come out active, so Count sees only the copies
	/// and never the template.
	/// </summary>
	static GameObject Hidden (string name)
	{
		var o = new GameObject (name);
		o.SetActive (false);
		return o;
	}

	/// <summary>
	/// A bare tagged collider to pass as the other body of OnTriggerEnter; its name is its tag.
	/// </summary>
	static Collider Body (string tag) => new GameObject (tag) { tag = tag }.AddComponent<Collider> ();

	/// <summary>
	/// Counts only active objects, so asleep templates with the same name are left out.
	/// </summary>
	static int Count (string name) => GameObject.scene.Count (o => o.activeSelf && o.name == name);

	static int Highscore () => PlayerPrefs.GetInt ("HighScore", 0);

	[Fact]
	public void PrivacyConsentWaitsThenAcceptLoadsTheMenu ()
	{
		var loading = Hidden ("Loading");
		var scene = Make<DatenschutzScene> (d => d.loadingScreen = loading);
		// The first frame gives null: without a saved Popup flag the consent scene waits for the
		// user.
		Assert.Null (Host.Frame (0.1f));
		scene.Details ();
		Assert.Equal ("https://privacy-policy.example/datenschutzerklaerung/apps/", Application.url);
		// Decline only sets the quit flag here, so the test can go on to Accept on the same scene.
		scene.Decline ();
		Assert.True (Application.quit);
		scene.Accept ();
		Assert.True (loading.activeSelf);
		Assert.Equal (1, Host.Frame (0.1f));
		Assert.Equal (1, PlayerPrefs.GetInt ("Popup", 0));

		// A second launch keeps PlayerPrefs, so the saved Popup value of 1 makes the first frame
		// go straight to level 1 with the loading screen shown.
		Host.Launch ();
		loading = Hidden ("Loading");
		Make<DatenschutzScene> (d => d.loadingScreen = loading);
		Assert.Equal (1, Host.Frame (0.1f));
		Assert.True (loading.activeSelf);
	}

	[Fact]
	public void BackButtonQuitsOnASecondPressWithinTwoSeconds ()
	{
		Make<hauptmenu> ();
		// Escape at t=1, then time moves to 3. The press at 3.5 comes 2.5 seconds later, counts as
		// a first press again and does not quit. The press at t=5 comes 1.5 seconds after that and
		// quits.
		Host.ReleaseKey (KeyCode.Escape);
		Host.Frame (1);
		Host.Frame (2);
		Host.ReleaseKey (KeyCode.Escape);
		Host.Frame (0.5f);
		Assert.False (Application.quit);
		Host.ReleaseKey (KeyCode.Escape);
		Host.Frame (1.5f);
		Assert.True (Application.quit);
	}

	[Fact]
	public void MenuShowsTheHighscoreOfTheLastGame ()
	{
		string Shown () {
			// The Text is set as soon as menuHighscore wakes, so each call reads PlayerPrefs as it
			// stands at that moment.
			var text = new GameObject ("Highscore").AddComponent<Text> ();
			text.gameObject.AddComponent<menuHighscore> ();
			return text.text;
		}
		Assert.Equal ("Highscore: 0", Shown ());
		var game = Make<GameController> ();
		game.AddScore (30);
		game.GameOver ();
		Assert.Equal ("Highscore: 30", Shown ());
	}

	[Fact]
	public void GameOverKeepsOnlyAHigherScore ()
	{
		PlayerPrefs.SetInt ("HighScore", 50);
		var game = Make<GameController> ();
		// 40 does not beat the saved 50, so 50 stays. The score then grows to 40 + 20 = 60, which
		// beats it.
		game.AddScore (40);
		game.GameOver ();
		Assert.Equal (50, Highscore ());
		game.AddScore (20);
		game.GameOver ();
		Assert.Equal (60, Highscore ());
	}

	[Fact]
	public void MenuButtonLoadsItsLevel ()
	{
		var gui = Make<GuiController> ();
		gui.LoadScene (2);
		Assert.Equal (2, Host.Frame (0.1f));
		// Loading a level clears the scene, so the controller tests false afterwards.
		Assert.False (gui);
	}

	[Fact]
	public void AdChooserShowsTheBannerForSceneAndWidth ()
	{
		string Shown (bool menuAd, int width) {
			Host.Launch ();
			Screen.width = width;
			var ads = new[] { "small", "large", "smallMenu", "largeMenu" }.Select (Hidden).ToArray ();
			Make<AdChooser> (a => {
				a.smallAdBanner = ads[0];
				a.largeAdBanner = ads[1];
				a.smallMenuAd = ads[2];
				a.largeMenuAd = ads[3];
				a.menuAd = menuAd;
			});
			return string.Join (",", ads.Where (a => a.activeSelf).Select (a => a.name));
		}
		Assert.Equal ("smallMenu", Shown (true, 1080));
		// 728 is the width where the large banner starts: 728 gives large and 727 gives small.
		Assert.Equal ("large", Shown (false, 728));
		Assert.Equal ("small", Shown (false, 727));
		// With no banners set the chooser must still wake without throwing, or the test fails.
		Make<AdChooser> ();
	}

	[Fact]
	public void InterstitialIsLoadedAtStart ()
	{
		Make<AdmobInterstitial> ();
		// The interstitial loads at Start, not Awake, so it is only loaded after the first frame.
		Assert.False (AdmobAd.Instance ().interstitialLoaded);
		Host.Frame (0.1f);
		Assert.True (AdmobAd.Instance ().interstitialLoaded);
	}

	[Fact]
	public void PauseMenuPausesMutesAndResumes ()
	{
		var menu = Make<Menu> (m => { m.windowWidth = 400; m.windowHeight = 300; });
		menu.gameObject.SendMessage ("OnMouseDown");
		Assert.Equal (0, Time.timeScale);
		Host.Click ("Mute");
		Host.Frame (0.1f);
		Assert.True (AudioListener.pause);
		Host.Click ("Unmute");
		Host.Frame (0.1f);
		Assert.False (AudioListener.pause);
		Host.Click ("Close");
		Host.Frame (0.1f);
		Assert.Equal (1, Time.timeScale);

		// Two clicks open and then close the menu, which leaves time scale at 1.
		menu.gameObject.SendMessage ("OnMouseDown");
		menu.gameObject.SendMessage ("OnMouseDown");
		Assert.Equal (1, Time.timeScale);
		menu.gameObject.SendMessage ("OnMouseDown");
		Host.ReleaseKey (KeyCode.Escape);
		Host.Frame (0.1f);
		Assert.False (menu.showMenu);
		Assert.Equal (1, Time.timeScale);
		// With the menu shut, one Escape asks for nothing. A second one a second later asks for
		// the level named menu.
		Host.ReleaseKey (KeyCode.Escape);
		Assert.Null (Host.Frame (1));
		Host.ReleaseKey (KeyCode.Escape);
		Assert.Equal ("menu", Host.Frame (1));

		menu = Make<Menu> ();
		menu.gameObject.SendMessage ("OnMouseDown");
		Host.Click ("Main Menu");
		Assert.Equal ("menu", Host.Frame (0.1f));
		// Main Menu gives back the time scale the open menu had set to 0.
		Assert.Equal (1, Time.timeScale);
	}

	// The game scene's parts that the contact scripts reach.
	static GameController Game (int playerHP)
	{
		var game = Make<GameController> (g => { g.playerHP = playerHP; g.shield = Hidden ("Shield"); }, "GameController");
		// The shield spawns at the player, which is why its z of 2 is checked later.
		Body ("Player").transform.position = new Vector3 (1, 0, 2);
		return game;
	}

	static DestroxByContact Enemy (int enemyHP)
	{
		var text = Hidden ("KillText");
		text.AddComponent<TextMesh> ();
		return Make<DestroxByContact> (e => {
			e.enemyHP = enemyHP;
			e.scoreValue = 10;
			e.explosion = Hidden ("Explosion");
			e.playerExplosion = Hidden ("PlayerExplosion");
			e.damageTaken = Hidden ("Damage");
			e.killscoreText = text;
		}, "Enemy");
	}

	[Fact]
	public void ShotsTakeEnemyHPUntilItDies ()
	{
		Game (3);
		var root = new GameObject ("EnemyShip");
		var enemy = Enemy (2);
		enemy.transform.parent = root.transform;
		// One frame first, so Start has run before any contact.
		Host.Frame (0.1f);
		// Boundary, Enemy and powerup contacts cost no HP.
		foreach (var pass in new[] { "Boundary", "Enemy", "powerup" })
			enemy.gameObject.SendMessage ("OnTriggerEnter", Body (pass));
		var shot = Body ("Shot");
		enemy.gameObject.SendMessage ("OnTriggerEnter", shot);
		// The frame lets the Destroy of the shot take effect. It also brings exactly one Damage
		// copy.
		Host.Frame (0.1f);
		Assert.Equal (1, enemy.enemyHP);
		Assert.False (shot);
		Assert.Equal (1, Count ("Damage"));

		enemy.gameObject.SendMessage ("OnTriggerEnter", Body ("Shot"));
		Host.Frame (0.1f);
		// The kill text shows the score value with a plus sign. The enemy's parent is destroyed
		// along with the enemy.
		Assert.Equal ("+10", GameObject.scene.Single (o => o.activeSelf && o.name == "KillText").GetComponent<TextMesh> ().text);
		Assert.Equal (1, Count ("Explosion"));
		Assert.False (root);
		Assert.False (enemy);
		GameObject.FindWithTag ("GameController").GetComponent<GameController> ().GameOver ();
		// The 10 points reached the GameController, so GameOver saves them.
		Assert.Equal (10, Highscore ());
	}

	[Fact]
	public void EnemyContactShieldsThePlayerThenEndsTheGame ()
	{
		var game = Game (2);
		var player = GameObject.FindWithTag ("Player");
		var enemy = Enemy (5);
		// Set to null to show that a contact with the player does not use the kill text.
		enemy.killscoreText = null;
		game.AddScore (7);
		Host.Frame (0.1f);
		enemy.gameObject.SendMessage ("OnTriggerEnter", player.GetComponent<Collider> ());
		Host.Frame (0.1f);
		// HP 2 drops to 1, and a shield copy goes up at the player's z of 2.
		Assert.Equal (1, game.playerHP);
		Assert.Equal (1, Count ("Damage"));
		Assert.Equal (2, GameObject.scene.Single (o => o.activeSelf && o.name == "Shield").transform.position.z);
		Assert.True (player);
		enemy.gameObject.SendMessage ("OnTriggerEnter", player.GetComponent<Collider> ());
		Host.Frame (0.1f);
		Assert.Equal (1, Count ("PlayerExplosion"));
		Assert.False (player);
		// The second contact destroys the player and saves the 7 points scored earlier.
		Assert.Equal (7, Highscore ());
	}

	[Fact]
	public void HazardContactDestroysBothAndThePlayerEndsTheGame ()
	{
		var game = Game (1);
		Done_DestroyByContact Hazard () => Make<Done_DestroyByContact> (h => {
			h.scoreValue = 5;
			h.explosion = Hidden ("Explosion");
			h.playerExplosion = Hidden ("PlayerExplosion");
			h.killscoreText = Hidden ("KillText");
		});
		var hazard = Hazard ();
		Host.Frame (0.1f);
		var boundary = Body ("Boundary");
		hazard.gameObject.SendMessage ("OnTriggerEnter", boundary);
		hazard.gameObject.SendMessage ("OnTriggerEnter", Body ("Enemy"));
		var shot = Body ("Shot");
		hazard.gameObject.SendMessage ("OnTriggerEnter", shot);
		Host.Frame (0.1f);
		// A boundary contact leaves both objects alone. A Shot destroys itself and the hazard,
		// with one explosion and one kill text.
		Assert.True (boundary);
		Assert.False (shot);
		Assert.False (hazard);
		Assert.Equal (1, Count ("Explosion"));
		Assert.Equal (1, Count ("KillText"));

		hazard = Hazard ();
		Host.Frame (0.1f);
		// The first hazard's 5 points are not saved until the game ends.
		Assert.Equal (0, Highscore ());
		var player = GameObject.FindWithTag ("Player");
		hazard.gameObject.SendMessage ("OnTriggerEnter", player.GetComponent<Collider> ());
		Host.Frame (0.1f);
		Assert.Equal (1, Count ("PlayerExplosion"));
		Assert.False (player);
		Assert.Equal (5, Highscore ());
	}

	[Fact]
	public void WeaponFiresAfterDelayThenEveryFireRate ()
	{
		Done_WeaponController Weapon (string shot, bool twoSpawns) {
			var w = Make<Done_WeaponController> (w => {
				w.shot = Hidden (shot);
				w.shotSpawn = new GameObject ("Spawn").transform;
				w.shotSpawn2 = twoSpawns ? new GameObject ("Spawn2").transform : null;
				w.delay = 1;
				w.fireRate = 0.5f;
			});
			w.gameObject.AddComponent<AudioSource> ();
			return w;
		}
		var twin = Weapon ("TwinShot", true);
		Weapon ("Shot", false);
		// Delay 1 and fire rate 0.5. Frame(0) runs Start at t=0, so nothing fires at 0.75. At t=1
		// the first volley gives two twin shots and one single. Nothing fires at 1.25. At t=1.5
		// the counts reach 4 and 2, with one sound per volley.
		Host.Frame (0);
		Host.Frame (0.75f);
		Assert.Equal (0, Count ("TwinShot"));
		Host.Frame (0.25f);
		Assert.Equal (2, Count ("TwinShot"));
		Assert.Equal (1, Count ("Shot"));
		Host.Frame (0.25f);
		Assert.Equal (2, Count ("TwinShot"));
		Host.Frame (0.25f);
		Assert.Equal (4, Count ("TwinShot"));
		Assert.Equal (2, Count ("Shot"));
		Assert.Equal (2, twin.GetComponent<AudioSource> ().timesPlayed);
	}

	[Fact]
	public void ShotMovesAlongItsSpawnFacing ()
	{
		var prefab = Hidden ("Shot");
		prefab.AddComponent<Rigidbody> ();
		prefab.AddComponent<Mover> ().speed = 10;
		// A yaw of 90 degrees makes forward (1, 0, 0), so a speed of 10 gives velocity (10, 0, 0).
		// Four decimal places absorb the float error of sin and cos.
		var shot = UnityEngine.Object.Instantiate (prefab, new Vector3 (), Quaternion.Euler (0, 90, 0));
		Host.Frame (0.1f);
		var velocity = shot.GetComponent<Rigidbody> ().velocity;
		Assert.Equal (10, velocity.x, 4);
		Assert.Equal (0, velocity.z, 4);
	}

	[Fact]
	public void DestroyByTimeRemovesAfterLifetime ()
	{
		var o = Make<DestroyByTime> (d => d.lifetime = 1);
		// Start runs at t=0. The object is still there at 0.75 and gone once 1 second has passed.
		Host.Frame (0);
		Host.Frame (0.75f);
		Assert.True (o);
		Host.Frame (0.25f);
		Assert.False (o);
	}

	[Fact]
	public void StableRotationTurnsBackToZero ()
	{
		var gui = Make<StableRotation> ();
		gui.transform.rotation = Quaternion.Euler (0, 30, 45);
		Host.Frame (0.1f);
		// The equality compares the stored Euler angles.
		Assert.Equal (Quaternion.Euler (0, 0, 0), gui.transform.rotation);
	}

	// A 200 by 100 texture scaled to a quarter of the 1080 pixel screen: 270 by 135.
	static ScalingMenuTextures Scaled (Action<ScalingMenuTextures> set, bool text = false)
	{
		return Make<ScalingMenuTextures> (s => {
			if (text)
				s.gameObject.AddComponent<GUIText> ();
			else
				s.gameObject.AddComponent<GUITexture> ().texture = new Texture { width = 200, height = 100 };
			s.guiFade = new GuiFade ();
			s.guiAnimation = new GuiAnimation { textures = new Texture[0] };
			s.breiteProzent = 0.25f;
			set (s);
		});
	}

	[Theory]
	[InlineData (ScalingMenuTextures.mode.None, -270 + 10, 135 - 5)]
	[InlineData (ScalingMenuTextures.mode.TopCenter, -135 + 10, 135 - 5)]
	[InlineData (ScalingMenuTextures.mode.CenterCenter, -135 + 10, 67.5f - 5)]
	[InlineData (ScalingMenuTextures.mode.BottomRight, 0 + 10, -135 - 5)]
	public void MenuTextureIsScaledAndPlacedAfterTheWait (ScalingMenuTextures.mode modus, float x, float y)
	{
		// Nothing is placed before executionWait ends at t=1. The expected rects add moveRight to
		// x and take moveBottom from y.
		var s = Scaled (s => { s.modus = modus; s.executionWait = 1; s.moveRight = 10; s.moveBottom = 5; });
		Host.Frame (0);
		Host.Frame (0.5f);
		var texture = s.GetComponent<GUITexture> ();
		Assert.Equal (0, texture.pixelInset.width);
		Host.Frame (0.5f);
		Assert.Equal (new Rect (x, y, 270, 135), texture.pixelInset);
	}

	[Fact]
	public void MenuTextureMovesUnderItsAttachment ()
	{
		var attachment = new GameObject ("Attachment").AddComponent<GUITexture> ();
		attachment.pixelInset = new Rect (0, 40, 200, 100);
		var below = Scaled (s => { s.modus = ScalingMenuTextures.mode.TopLeft; s.attachment = attachment.gameObject; s.attach = ScalingMenuTextures.attached.Bottom; });
		var left = Scaled (s => {
			s.modus = ScalingMenuTextures.mode.TopLeft;
			s.attachment = attachment.gameObject;
			s.attach = ScalingMenuTextures.attached.Bottom;
			s.attachMove = ScalingMenuTextures.attachedMove.Left;
			s.AttachMovePerc = 0.5f;
		});
		var text = Scaled (s => { s.moveRight = 3; s.attachment = attachment.gameObject; s.attach = ScalingMenuTextures.attached.Bottom; }, true);
		Host.Frame (0.1f);
		// Attached below, y takes the attachment's height of 100 away from 135. With Left at 0.5,
		// x also moves left by half its 200 width, which is 100.
		Assert.Equal (new Rect (-270, 135 - 100, 270, 135), below.GetComponent<GUITexture> ().pixelInset);
		Assert.Equal (new Rect (-270 - 100, 135 - 100, 270, 135), left.GetComponent<GUITexture> ().pixelInset);
		Assert.Equal (new Vector2 (3, -100 + 20), text.GetComponent<GUIText> ().pixelOffset);
	}

	[Fact]
	public void MenuTextureFadesInThenOutThenEnds ()
	{
		var disabled = Scaled (s => { s.guiFade = new GuiFade { fadeIn = true, fadeOut = true, fadeDuration = 1, disableAtEnd = true }; });
		var destroyed = Scaled (s => { s.guiFade = new GuiFade { fadeOut = true, fadeDuration = 1, destroyAtEnd = true }; });
		var texture = disabled.GetComponent<GUITexture> ();
		// Alphas are read after each 0.25 second frame: up from 0 to 1 over one second, then down
		// again.
		var alphas = Enumerable.Range (0, 8).Select (i => { Host.Frame (0.25f); return texture.color.a; }).ToArray ();
		Assert.Equal (new[] { 0, 0.25f, 0.5f, 0.75f, 1, 0.75f, 0.5f, 0.25f }, alphas);
		Assert.True (texture.enabled);
		// Fading out alone over 1 second with destroyAtEnd, this one is already gone after 2
		// seconds.
		Assert.False (destroyed);
		Host.Frame (0.25f);
		// One more frame ends the in-and-out fade. It disables the texture and keeps the object.
		Assert.False (texture.enabled);
		Assert.True (disabled);
	}

	[Fact]
	public void MenuTextureAnimationStepsAndWraps ()
	{
		var frames = new[] { new Texture { name = "A" }, new Texture { name = "B" }, new Texture { name = "C" } };
		var s = Scaled (s => s.guiAnimation = new GuiAnimation { animateGui = true, textures = frames, timeBeforeChange = 0.5f });
		var texture = s.GetComponent<GUITexture> ();
		// Two 0.25 frames make the 0.5 seconds of one change, so the shown textures go B, C, A, B,
		// wrapping after C.
		var shown = Enumerable.Range (0, 4).Select (i => { Host.Frame (0.25f); Host.Frame (0.25f); return texture.texture.name; });
		Assert.Equal ("BCAB", string.Concat (shown));
	}
}
