/*
 * Drives the game through text commands and checks the state that results. Each test opens a scene
 * with Play, keeps going in that scene with Run, and then reads the returned view string, the
 * GuiManager singleton, PlayerPrefs and scene objects. Timed behaviour is reached with "wait"
 * commands. Many checks bracket an event between two waits, one just before it and one just after.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// One test a job: each opens a scene with the example's scene building and plays it with its
/// command runner. The engine stand-in is static, so these run one at a time, from fresh PlayerPrefs.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Holds everything written to Console.Error during the test; later checks search it for load
	/// errors and ad requests.
	/// </summary>
	readonly StringWriter log = new StringWriter();

	/// <summary>
	/// xUnit builds a new instance for every test, so this runs before each one and no saved
	/// currency, unlocked level or purchase carries over from another test.
	/// </summary>
	public GameTests()
	{
		PlayerPrefs.DeleteAll();
		Console.SetError(log);
	}

	/// <summary>
	/// The returned string is the view after the last command.
	/// </summary>
	static string Play(string scene, params string[] commands)
	{
		Runner.Open(scene);
		return Run(commands);
	}

	/// <summary>
	/// With no commands the current view comes back unchanged; otherwise each command's view
	/// replaces the previous one.
	/// </summary>
	static string Run(params string[] commands)
	{
		string view = Runner.View();
		foreach (var command in commands)
			view = Runner.Run(command);
		return view;
	}

	static GuiManager Gui { get { return GuiManager.instance; } }
	static int Panel { get { return GuiManager.instance.currentPanel; } }
	/// <summary>
	/// First throws if no live object has this name, so a destroyed or misspelt object fails the
	/// test here.
	/// </summary>
	static GameObject Named(string name) { return Engine.Objects.First(g => g.name == name); }
	static DeerAnimator Deer(int i) { return Named("Deer" + i).GetComponent<DeerAnimator>(); }
	static string Scene { get { return SceneManager.GetActiveScene().name; } }

	[Fact]
	public void MainMenuOpens()
	{
		PlayerPrefs.SetInt("totalcurrency", 700);
		PlayerPrefs.SetInt("unlockedlevel", 2);
		// With unlockedlevel 2, the buttons at index 0, 1 and 2 are interactable and the other
		// nine of the twelve are not.
		Assert.StartsWith("panel 0 | Currency: 700 | [Hint]", Play("MainMenu"));
		Assert.Equal("700", Gui.totalCurrencyOnGunSelection.text);
		Assert.Equal("Version 1.0", Gui.aboutUsVersionText.text);
		Assert.Equal(Enumerable.Range(0, 12).Select(i => i <= 2), Gui.levelButtons.Select(b => b.interactable));
		// The hint must still show at 9.9 s and be gone by 10.1 s.
		Run("wait 9.9");
		Assert.True(Gui.hintImage.activeSelf);
		Run("wait 0.2");
		Assert.False(Gui.hintImage.activeSelf);
	}

	[Fact]
	public void MenuNavigation()
	{
		Assert.StartsWith("panel 1", Play("MainMenu", "OnPlay", "wait 0.1"));
		Assert.True(GunSelection.instance.GunSelectionCam.activeSelf);
		Assert.False(GunSelection.instance.MainCam.activeSelf);
		Run("key Escape");
		Assert.Equal(0, Panel);
		Assert.True(GunSelection.instance.MainCam.activeSelf);
		Run("OnAboutUs");
		Assert.Equal(8, Panel);
		Run("OnAboutUsBack");
		Assert.Equal(0, Panel);
		// The animator is switched on and the field of view is set to 30 so that SkipVideo can be
		// seen undoing both.
		var animator = Camera.main.GetComponent<Animator>();
		animator.enabled = true;
		Camera.main.fieldOfView = 30;
		Run("OnAboutUs", "SkipVideo");
		Assert.Equal(0, Panel);
		Assert.False(animator.enabled);
		Assert.Equal(60, Camera.main.fieldOfView);
		Assert.False(Application.quitRequested);
		Run("key Escape");
		Assert.True(Application.quitRequested);
		// Cleared so that OnQuit is shown to request quitting by itself.
		Application.quitRequested = false;
		Run("OnQuit");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void GunShop()
	{
		PlayerPrefs.SetInt("totalcurrency", 3500);
		// Stepping back from gun 0 wraps to index 2, a locked gun priced 3000, so the buy button
		// appears.
		Play("MainMenu", "OnPlay", "SwitchGun -1");
		Assert.Equal(2, Gui.gunHanddle.GunIndex);
		Assert.Equal("3000", Gui.gunPriceOnSelection.text);
		Assert.True(Gui.buyButton.gameObject.activeSelf);
		Assert.True(Gui.gunHanddle.Guns[2].gameObject.activeSelf);
		Assert.False(Gui.gunHanddle.Guns[0].gameObject.activeSelf);
		Run("SwitchGun 1");
		Assert.Equal(0, Gui.gunHanddle.GunIndex);
		Assert.False(Gui.buyButton.gameObject.activeSelf);

		// Buying gun 2 with 3500 leaves 3500 - 3000 = 500 and saves locklevelgun2 as 1.
		Run("SwitchGun -1", "BuyGun", "wait 0.1");
		Assert.Equal(500, PlayerPrefs.GetInt("totalcurrency"));
		Assert.Equal("500", Gui.totalCurrencyOnGunSelection.text);
		Assert.Equal(1, PlayerPrefs.GetInt("locklevelgun2"));
		Assert.False(Gui.buyButton.gameObject.activeSelf);

		// Gun 1 costs more than the 500 left, so the purchase is refused and nothing is saved.
		Run("SwitchGun -1", "BuyGun", "wait 0.1");
		Assert.Equal(500, PlayerPrefs.GetInt("totalcurrency"));
		Assert.Equal(0, PlayerPrefs.GetInt("locklevelgun1"));
		Assert.True(Gui.buyButton.gameObject.activeSelf);

		// The level opens with the bought gun 2, not with the locked gun 1 still shown in the
		// shop.
		Run("LoadLevel 1", "wait 0.1");
		Assert.Equal("Level1", Scene);
		Assert.Equal(2, Gui.gunHanddle.GunIndex);
	}

	[Fact]
	public void LoadingLevel()
	{
		Assert.StartsWith("panel 11 | [Loading 0 %]", Play("MainMenu", "LoadLevel 2"));
		var bar = Gui.loadingBar;
		// After one frame the bar reads 0.9, and the level waits on panel 12 with time frozen.
		Run("wait 0.1");
		Assert.Equal(0.9f, bar.fillAmount);
		Assert.Equal("Level2", Scene);
		Assert.Equal(12, Panel);
		Assert.Equal(LevelManager.instance.levelDescription, Gui.descriptionText.text);
		Assert.Equal(0, Time.timeScale);

		Run("LevelManager.LoadLevel 3", "wait 0.1");
		Assert.Equal("Level3", Scene);
		Run("LoadTerrain Level5", "wait 0.1");
		Assert.Equal("Level5", Scene);
		// A scene that cannot load leaves the current scene active and logs an error naming it.
		Run("LoadTerrain Forest", "wait 0.1");
		Assert.Equal("Level5", Scene);
		Assert.Contains("'Forest' couldn't be loaded", log.ToString());
	}

	[Fact]
	public void BeginningLevel()
	{
		Play("Level1", "OnBegin");
		Assert.Equal(3, Panel);
		Assert.Equal(1, Time.timeScale);
		Assert.False(LevelManager.instance.animalParentObj.activeSelf);
		// The animals are switched on within 0.6 s of OnBegin.
		Run("wait 0.6");
		Assert.True(LevelManager.instance.animalParentObj.activeSelf);
		Assert.True(Gui.actionCam.activeSelf);
	}

	[Fact]
	public void ShootingToCompletedLevel()
	{
		PlayerPrefs.SetInt("totalcurrency", 100);
		Play("Level1", "OnBegin", "wait 0.6", "aim Head1", "Shoot");
		Assert.True(Deer(1).GetComponent<Animation>().IsPlaying("death"));
		Assert.False(Deer(1).GetComponent<MapMarker>().isActive);
		Assert.Equal("1 / 2", Gui.totalkillsRequired.text);
		Assert.Equal("1", Gui.totalheadShotsRequired.text);
		Assert.Equal("0", Gui.totalbodyShotsRequired.text);
		Assert.True(Gui.headShot.activeSelf);
		// A second shot at the dead deer must not count another kill.
		Run("Shoot");
		Assert.Equal(1, Gui.monstersKilled);

		// The body shot completes both goals, and the win panel 6 appears between 2.9 s and 3.1 s
		// after the last kill.
		Run("aim Deer2", "Shoot", "wait 2.9");
		Assert.Equal("1", Gui.totalbodyShotsRequired.text);
		Assert.Equal(3, Panel);
		Run("wait 0.2");
		Assert.Equal(6, Panel);
		// Starting from 100, the reward brings the total to 600.
		Assert.Equal(600, PlayerPrefs.GetInt("totalcurrency"));
		Assert.Equal(1, PlayerPrefs.GetInt("unlockedlevel"));
		Assert.True(Gui.levelButtons[1].interactable);
		// Calling LevelUnlocking a second time leaves unlockedlevel at 1.
		Run("LevelManager.LevelUnlocking");
		Assert.Equal(1, PlayerPrefs.GetInt("unlockedlevel"));
	}

	[Fact]
	public void ReplayingAnEarlierLevelUnlocksNothing()
	{
		// Level3 is below the unlocked level 5, so winning pays 1500 on a cleared total of 0 and
		// leaves unlockedlevel at 5.
		PlayerPrefs.SetInt("unlockedlevel", 5);
		Play("Level3", "OnBegin", "wait 0.6", "aim Deer1", "Shoot", "wait 3.2");
		Assert.Equal(6, Panel);
		Assert.Equal(1500, PlayerPrefs.GetInt("totalcurrency"));
		Assert.Equal(5, PlayerPrefs.GetInt("unlockedlevel"));
	}

	[Theory]
	[InlineData("Level1", "Deer1", "Deer2")]
	[InlineData("Level2", "Head1", "Head2", "Head3")]
	public void FinalKillShortOfShotGoalFails(string level, params string[] targets)
	{
		// Every target dies but the head-shot or body-shot goal is missed, so after the same delay
		// panel 5 shows instead of 6.
		Play(level, "OnBegin", "wait 0.6");
		foreach (var target in targets)
			Run("aim " + target, "Shoot");
		Run("wait 2.9");
		Assert.Equal(3, Panel);
		Run("wait 0.2");
		Assert.Equal(5, Panel);
	}

	[Fact]
	public void EmptyClipFailsAndUnlimitedGunNeverEmpties()
	{
		// Shots aimed at LaserEnd hit nothing and only spend bullets.
		Play("Level3", "OnBegin", "wait 0.6", "aim LaserEnd");
		Assert.Equal("5", Gui.bulletsLeft.text);
		// Five misses empty the 5-round clip, and the level then fails after about 3 s.
		Run("Shoot", "Shoot", "Shoot", "Shoot", "Shoot", "wait 3.1");
		Assert.Equal("0", Gui.bulletsLeft.text);
		Assert.Equal(5, Panel);

		// Saved gunIndex 2 carries into the reopened scene; that gun shows Infinite, keeps Clip at
		// 100 after firing, and the level goes on.
		PlayerPrefs.SetInt("gunIndex", 2);
		Play("Level3", "OnBegin", "wait 0.6", "aim LaserEnd", "Shoot", "wait 3.1");
		Assert.Equal("Infinite", Gui.bulletsLeft.text);
		Assert.Equal(100, Gui.gunHanddle.CurrentGun.Clip);
		Assert.Equal(3, Panel);
	}

	[Fact]
	public void LevelTimer()
	{
		// The 5 s before OnBegin are not counted; after 60 s of play the indicator is half full.
		Play("Level1", "wait 5", "OnBegin", "wait 60");
		Assert.Equal(0.5f, Gui.timeIndicator.fillAmount, 2);
		// Paused time is not counted: 60 + 59.5 = 119.5 s of play still leaves the level running.
		Run("OnPause", "wait 10", "OnResume", "wait 59.5");
		Assert.Equal(3, Panel);
		Run("wait 4");
		Assert.Equal(5, Panel);
	}

	[Fact]
	public void FrightenedDeerFleeToTarget()
	{
		Play("Level1", "OnBegin", "wait 0.6", "aim Deer1", "Shoot", "wait 0.1");
		var shot = Deer(1);
		Assert.Equal(DeerAnimator.deerAnimationState.Run, Deer(2).deerState);
		Assert.True(Deer(2).GetComponent<Animation>().IsPlaying("run"));
		// A destroyed UnityEngine.Object converts to false, so this checks that the shot deer is
		// removed within 5 s.
		Run("wait 5");
		Assert.False(shot);
		// Left to flee, the deer make the level fail.
		Run("wait 7");
		Assert.Equal(5, Panel);
	}

	[Fact]
	public void GateLevelDeerComeBack()
	{
		Play("Level10", "OnBegin", "wait 0.6");
		var runner = Deer(2).transform;
		bool back = false;
		// Up to 500 steps of 0.02 s; a jump of more than 10 units in z within one step marks the
		// deer being sent back.
		for (int i = 0; i < 500 && !back; i++)
		{
			float z = runner.position.z;
			Run("wait 0.02");
			back = runner.position.z > z + 10;
		}
		Assert.True(back);
		Assert.Equal(3, Panel);

		// The shot deer is still dead at 4.9 s, then revived by 5.1 s with its map marker back on.
		Run("aim Deer2", "Shoot", "wait 4.9");
		var shot = Deer(2);
		Assert.True(shot.isDead);
		Run("wait 0.2");
		Assert.False(shot.isDead);
		Assert.True(shot.GetComponent<MapMarker>().isActive);
	}

	[Fact]
	public void GateFalls()
	{
		Play("Level10", "OnBegin", "wait 0.6", "aim Deer1", "Shoot", "wait 3");
		var gate = GateHealth.instance;
		// Three seconds in, the gate has lost some health but not all of it, and its siren runs.
		Assert.InRange(gate.gateHealthValue, 0.1f, 9.9f);
		Assert.True(gate.syrenWarning.GetComponent<Animator>().enabled);
		Assert.True(gate.syrenWarning.GetComponent<AudioSource>().isPlaying);
		// The gate breaks with two deer inside its trigger.
		gate.gateHealthValue = 0;
		Deer(2).transform.position = Deer(3).transform.position = gate.transform.position;
		// One frame later the broken gate shows panel 10 and stores a high score of 1, the single
		// kill.
		Run("wait 0.02");
		Assert.Equal(10, Panel);
		Assert.Equal(1, PlayerPrefs.GetInt("highscore"));
		// The explosion starts between 2.9 s and 3.1 s after the break.
		Run("wait 2.9");
		Assert.False(gate.explosionParticles[0].activeSelf);
		Run("wait 0.2");
		Assert.True(gate.explosionParticles.All(p => p.activeSelf));
		Assert.Equal(10, Panel);
		Run("wait 4");
		Assert.Equal(5, Panel);
		// The ad is requested exactly once in this run.
		Assert.Single(log.ToString().Split('\n'), line => line == "Interstitial ad requested");
	}

	[Fact]
	public void Zoom()
	{
		Play("Level1", "OnBegin", "Zoom", "wait 0.1");
		Assert.True(Gui.zoomSlider.gameObject.activeSelf);
		Assert.Equal(40, Camera.main.fieldOfView);
		// Four ZoomIn presses end at 10, and one ZoomOut from there gives 20.
		Run("ZoomIn", "ZoomIn", "ZoomIn", "ZoomIn", "wait 0.1");
		Assert.Equal(10, Camera.main.fieldOfView);
		Run("ZoomOut", "wait 0.1");
		Assert.Equal(20, Camera.main.fieldOfView);
		// Setting the slider directly changes the view on the next frame.
		Gui.zoomSlider.value = 1;
		Run("wait 0.1");
		Assert.Equal(30, Camera.main.fieldOfView);
		Run("Zoom", "wait 0.1");
		Assert.False(Gui.zoomSlider.gameObject.activeSelf);
		Assert.Equal(60, Camera.main.fieldOfView);
	}

	[Fact]
	public void Moving()
	{
		Play("Level1", "OnBegin", "wait 0.1", "Walk");
		var player = GameObject.FindGameObjectWithTag("Player").transform;
		Assert.Equal(0.1f, player.position.z, 3);
		// Half a second of running moves the player 2.6 to 3 units beyond the walk position of
		// 0.1.
		Run("Run", "wait 0.5");
		Assert.InRange(player.position.z, 2.7f, 3.1f);
		Assert.True(SoundManager.instance.FootstepsAudioSource.isPlaying);
		float z = player.position.z;
		// The position stays the same over the next 0.5 s.
		Run("wait 0.5");
		Assert.Equal(z, player.position.z);
		Run("Stop");
		Assert.False(SoundManager.instance.FootstepsAudioSource.isPlaying);
	}

	[Fact]
	public void Pause()
	{
		Play("Level1", "OnBegin", "wait 0.6", "OnPause");
		Assert.Equal(4, Panel);
		Assert.Equal(LevelManager.instance.levelDescription, Gui.missionDescriptionOnPause.text);
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("Interstitial ad requested", log.ToString());
		// Escape switches between pause panel 4 and play panel 3.
		Run("key Escape");
		Assert.Equal(3, Panel);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Gui.actionCam.activeSelf);
		Run("key Escape");
		Assert.Equal(4, Panel);
		// Losing focus during play pauses again; on the main menu it leaves panel 0.
		Run("OnResume", "focus false");
		Assert.Equal(4, Panel);

		Play("MainMenu", "focus false");
		Assert.Equal(0, Panel);
	}

	[Fact]
	public void AfterLevel()
	{
		Play("Level3");
		var first = Gui;
		// Restarting reloads the same scene with a new GuiManager.
		Run("OnRestart", "wait 0.1");
		Assert.Equal("Level3", Scene);
		Assert.NotSame(first, Gui);
		Run("OnNext", "wait 0.1");
		Assert.Equal("Level4", Scene);
		Assert.True(Gui.NextButton.interactable);
		Run("OnMainMenu", "wait 0.1");
		Assert.Equal("MainMenu", Scene);
		Play("Level12");
		Assert.False(Gui.NextButton.interactable);
		// ShowInterstitialAd freezes time even after OnBegin.
		Run("OnBegin", "ShowInterstitialAd");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("Interstitial ad requested", log.ToString());
	}

	[Fact]
	public void StartLevelShowsBulletsThenLoads()
	{
		// The bullets show one at a time about 0.2 s apart, and then MainScene loads.
		Play("MainMenu", "OnStartLevel");
		Assert.True(Gui.bullet1.activeSelf);
		Assert.False(Gui.bullet2.activeSelf);
		Run("wait 0.22");
		Assert.True(Gui.bullet2.activeSelf);
		Assert.False(Gui.bullet3.activeSelf);
		Run("wait 0.2");
		Assert.True(Gui.bullet3.activeSelf);
		Run("wait 0.3");
		Assert.Equal("MainScene", Scene);
	}

	[Fact]
	public void HudEffects()
	{
		Play("Level1", "OnBegin", "ShowSpecsPanel 2", "ShowScarOnHit", "ShowHeadShot");
		Assert.Equal(new[] { false, false, true }, Gui.specsPanels.Select(p => p.activeSelf));
		Assert.Contains(Gui.scarImage, s => s.activeSelf);
		Assert.True(Gui.headShot.activeSelf);
		// SaveScore keeps the larger value, so 3 followed by 2 leaves 3.
		Gui.monstersKilled = 3;
		Run("SaveScore");
		Gui.monstersKilled = 2;
		Run("SaveScore");
		Assert.Equal(3, PlayerPrefs.GetInt("highscore"));
		Assert.Equal("3", Gui.highScore.text);
	}

	[Fact]
	public void Intro()
	{
		Play("Intro");
		var intro = Named("Intro").GetComponent<IntroAnimManager>();
		// Each pair is a delay and the object that must appear after it; the delays add up, so the
		// reply shows 18.5 s after the scene opens.
		foreach (var (wait, shown) in new[] { ("2.5", intro.phone), ("3", intro.phoneRing), ("5", intro.image2), ("2", intro.message),
			("1", intro.text1), ("1", intro.text2), ("4", intro.reply) })
		{
			Assert.False(shown.activeSelf);
			Run("wait " + wait);
			Assert.True(shown.activeSelf);
		}
		Assert.False(intro.phone.activeSelf);
		// Counts 0.02 s frames until scene 0 is active; 40 to 70 frames means 0.8 to 1.4 s.
		int frames = 0;
		for (; SceneManager.GetActiveScene().buildIndex != 0 && frames < 200; frames++)
			Run("wait 0.02");
		Assert.InRange(frames, 40, 70);
		Assert.Equal(1, PlayerPrefs.GetInt("fisrtplay"));
		Assert.Equal(0, PlayerPrefs.GetInt("gamestart"));
		Assert.StartsWith("panel 0", Run("wait 0.1"));
	}

	[Fact]
	public void TimeLeftUntilTargetHour()
	{
		Play("MainMenu");
		var timer = FindTimeLeft.instance;
		var now = DateTime.Now;
		int hour = timer.time - 1;
		// Whole hours until the hour before time, plus the rest of the current hour. With time 20
		// at 14:25 that gives (19 - 14) * 3600 + 35 * 60 = 20100, and at 21:10 it gives (19 + 24 -
		// 21) * 3600 + 50 * 60 = 82200.
		int expected = (now.Hour <= hour ? hour - now.Hour : hour + 24 - now.Hour) * 3600 + (60 - now.Minute) * 60;
		Assert.Equal(expected, timer.getTimer());
		// A repeated call must return the same value.
		Assert.Equal(expected, timer.getTimer());
	}

	[Fact]
	public void LaserBeamMeetsSurface()
	{
		Play("Level1", "wait 0.1");
		var laser = Named("Laser");
		var line = laser.GetComponent<LineRenderer>();
		// The beam runs from the laser to a surface about 10.4 units along z, at x 0 and y 1.
		Assert.Equal(laser.transform.position, line.GetPosition(0));
		var end = line.GetPosition(1);
		Assert.Equal(0, end.x, 3);
		Assert.Equal(1, end.y, 3);
		Assert.InRange(end.z, 10.3f, 10.5f);
	}

	[Fact]
	public void AnalyticsMadeOnce()
	{
		Play("MainMenu");
		Assert.Single(Engine.Objects, g => g.tag == "analytics");
		// Reloading scene 0 and adding a second analytics object still leaves only one after a
		// frame.
		Engine.Load(0);
		new GameObject("Analytics") { tag = "analytics" };
		Run("wait 0.1");
		Assert.Single(Engine.Objects, g => g.tag == "analytics");
	}
}
