/*
 * Builds every scene of the game in code when the engine loads it: Engine.Load calls Build with a
 * build index, and the name at that index in Names picks what to make. Every scene but Intro gets
 * the GUI with its thirteen panels, sound, ads and a LevelManager. The menu then adds the shop and
 * its cameras, and each other index adds a player, ground, three deer and, for levels 10 to 12, a
 * gate. Obj makes an object with its tag, world position and active flag, Add puts one component
 * on a fresh object, and the fields are filled in right after, as an inspector would.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds each scene of the build list in code, with the objects, tags and inspector values that
/// the scripts expect, as the editor's scenes would. Art is left out: pictures are blank.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Index 0 is MainMenu, 1 to 12 are Level1 to Level12, 13 is MainScene and 14 is Intro, so a
	/// level's build index equals its number.
	/// </summary>
	public static readonly string[] Names = new[] { "MainMenu" }
		.Concat(Enumerable.Range(1, 12).Select(n => "Level" + n)).Concat(new[] { "MainScene", "Intro" }).ToArray();

	public static void Build(int index)
	{
		if (Names[index] == "Intro")
		{
			Intro();
			return;
		}
		var gui = Gui();
		var level = Add<LevelManager>("LevelManager");
		// Only index 0 is the menu; every other index, MainScene (13) included, is built as a
		// level, so 13 gets 1 + 13 % 3 = 2 kills with one head shot and no gate.
		if (index == 0)
			Menu(gui);
		else
			Level(index, level);
	}

	/// <summary>
	/// The position is set after the parent, so x, y and z are world coordinates; an inactive
	/// object is still built and listed, only hidden.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged", bool active = true)
	{
		var g = new GameObject(name) { tag = tag };
		if (parent) g.transform.parent = parent.transform;
		g.transform.position = new Vector3(x, y, z);
		g.SetActive(active);
		return g;
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	static GuiManager Gui()
	{
		var gui = Add<GuiManager>("GUI");
		// Panels are Panel0 to Panel12, and their index in uiPanels is the panel number the labels
		// below use; a Picture starts hidden unless shown is true.
		var panels = gui.uiPanels = Enumerable.Range(0, 13).Select(i => Obj("Panel" + i, gui.gameObject)).ToArray();
		Text Label(string name, int panel) => Add<Text>(name, panels[panel]);
		GameObject Picture(string name, int panel, bool shown = false) => Obj(name, panels[panel], active: shown).AddComponent<Image>().gameObject;

		gui.totalCurrencyOnMenu = Label("Currency", 0);
		gui.hintImage = Picture("Hint", 0, true);
		gui.removeAdsButton = Add<Button>("RemoveAds", panels[0]).gameObject;
		gui.bullet1 = Picture("Bullet1", 0);
		gui.bullet2 = Picture("Bullet2", 0);
		gui.bullet3 = Picture("Bullet3", 0);
		gui.totalCurrencyOnGunSelection = Label("Currency", 1);
		gui.gunPriceOnSelection = Label("Price", 1);
		gui.buyButton = Add<Button>("Buy", panels[1]);
		gui.specsPanels = new[] { Picture("Specs0", 1, true), Picture("Specs1", 1), Picture("Specs2", 1) };
		gui.levelButtons = Enumerable.Range(1, 12).Select(n => Add<Button>("Level" + n, panels[2])).ToArray();
		gui.totalkillsRequired = Label("Kills", 3);
		gui.totalheadShotsRequired = Label("HeadShots", 3);
		gui.totalbodyShotsRequired = Label("BodyShots", 3);
		gui.bulletsLeft = Label("Bullets", 3);
		gui.timeIndicator = Add<Image>("Time", panels[3]);
		gui.zoomSlider = Add<Slider>("ZoomSlider", panels[3]);
		gui.headShot = Picture("HeadShot", 3);
		gui.scarImage = new[] { Picture("Scar1", 3), Picture("Scar2", 3) };
		gui.missionDescriptionOnPause = Label("Mission", 4);
		gui.NextButton = Add<Button>("Next", panels[6]);
		gui.aboutUsVersionText = Label("Version", 8);
		gui.highScore = Label("HighScore", 10);
		gui.loadingBar = Add<Image>("Loading", panels[11]);
		gui.loadingBar.fillAmount = 0;
		gui.descriptionText = Label("Description", 12);

		Add<EventSystem>("EventSystem");
		var sound = Add<SoundManager>("Sound");
		sound.MusicAudioSource = Add<AudioSource>("Music", sound.gameObject);
		sound.ButtonAudioSource = Add<AudioSource>("Button", sound.gameObject);
		sound.FootstepsAudioSource = Add<AudioSource>("Footsteps", sound.gameObject);
		Add<AdsManager>("Ads");
		Obj("ActionCam", tag: "actioncam");
		return gui;
	}

	/// <summary>
	/// The shop's guns, on the player in levels: the last one is unlimited.
	/// </summary>
	static GunHanddle Guns(GameObject holder)
	{
		Gun Gun(string name, int clip, params float[] zoom)
		{
			var gun = Add<Gun>(name, holder);
			gun.Clip = gun.ClipSize = clip;
			gun.ZoomFOVLists = zoom;
			return gun;
		}
		var handle = holder.AddComponent<GunHanddle>();
		// The order matches gunPrices in Menu by index; the Minigun's clip of 100 reaches the size
		// GunHanddle.Shoot treats as unlimited, so it never runs down.
		handle.Guns = new[] { Gun("Rifle", 5, 40, 30, 20, 10), Gun("Sniper", 3, 30, 15, 8), Gun("Minigun", 100, 50, 40) };
		return handle;
	}

	static void Menu(GuiManager gui)
	{
		var cam = Obj("MainCamera", tag: "MainCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<Animator>();
		var selection = Add<GunSelection>("GunSelection");
		selection.MainCam = cam;
		selection.GunSelectionCam = Add<Camera>("GunSelectionCamera").gameObject;
		selection.gunPrices = new[] { 0, 1000, 3000 };
		gui.gunHanddle = Guns(Obj("Shop"));
		// Prefab takes the analytics object out of Engine.Objects, so it gets no Awake, Start or
		// Update until something copies it into the scene.
		Add<DontDestroy>("DontDestroy").AnalyticsObj = Engine.Prefab(new GameObject("Analytics") { tag = "analytics" });
		Add<FindTimeLeft>("TimeLeft").time = 20;
	}

	/// <summary>
	/// The goals differ from level to level; 10 to 12 defend a gate from deer that run at once.
	/// </summary>
	static void Level(int index, LevelManager level)
	{
		bool gateLevel = index > 9 && index < 13;
		// Goals cycle with index % 3: level 4 gives 4 % 3 = 1, so 2 kills with one head shot;
		// level 5 gives 3 kills with one body shot; level 6 gives 1 kill and no shot rule.
		level.killsRequired = 1 + index % 3;
		level.headShotRequired = index % 3 == 1 ? 1 : 0;
		level.bodyShotRequired = index % 3 == 2 ? 1 : 0;
		level.levelDescription = "Kill " + level.killsRequired + " deer" + (level.headShotRequired > 0 ? ", one with a head shot" : "")
			+ (level.bodyShotRequired > 0 ? ", one with a body shot" : "") + (gateLevel ? ", before they break the gate" : "");

		var player = Obj("Player", tag: "Player");
		player.AddComponent<FPSController>();
		Guns(player);
		Obj("MainCamera", player, 0, 2, 0, "MainCamera").AddComponent<Camera>();
		var laser = Add<LaserBeam>("Laser", player);
		laser.transform.position = new Vector3(0.3f, 1.5f, 0.5f);
		laser.lineMaterial = new Material();
		// Read as screen coordinates: 100 pixels below the centre, so the beam meets the ground.
		laser.endPoint = Obj("LaserEnd", null, 400, 230, 50);
		var ground = Add<BoxCollider>("Ground");
		ground.center = new Vector3(0, -0.5f, 0);
		ground.size = new Vector3(1000, 1, 1000);
		Obj("Target", null, 0, 1, gateLevel ? -30 : 150, "target");

		level.animalParentObj = Obj("Animals");
		for (int i = 1; i <= 3; i++)
		{
			// Deer stand at x -6, 0 and 6, 40 ahead; the head is a child at y 2, z 41, so an
			// unturned camera at (0, 2, 0) first meets Head2's box at z 40.7, a head shot on
			// Deer2.
			var deer = Obj("Deer" + i, level.animalParentObj, (i - 2) * 6, 1, 40, "Enemy");
			deer.AddComponent<DeerAnimator>().deerState = gateLevel ? DeerAnimator.deerAnimationState.Run : DeerAnimator.deerAnimationState.Idle;
			deer.AddComponent<Animation>();
			deer.AddComponent<MapMarker>();
			deer.AddComponent<BoxCollider>().size = new Vector3(1, 1.5f, 2);
			Obj("Head" + i, deer, (i - 2) * 6, 2, 41, "Head").AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.6f);
		}

		if (!gateLevel)
			return;
		var gate = Add<GateHealth>("Gate");
		gate.transform.position = new Vector3(0, 1, 12);
		gate.gateHealthValue = 10;
		gate.gateObj = gate.gameObject.AddComponent<Rigidbody>();
		gate.gateObj.useGravity = false;
		gate.gateObj.isKinematic = true;
		// The trigger spans x -20 to 20 and z 10 to 14, across all three deer; while a deer's box
		// overlaps it, the engine sends OnTriggerStay with that box to the gate's behaviours every
		// frame that time runs.
		var trigger = gate.gameObject.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = new Vector3(40, 4, 4);
		gate.syrenWarning = Obj("Siren", gate.gameObject);
		gate.syrenWarning.AddComponent<Animator>();
		gate.syrenWarning.AddComponent<AudioSource>();
		gate.explosionParticles = new[] { Obj("Explosion1", active: false), Obj("Explosion2", active: false) };
	}

	static void Intro()
	{
		var intro = Add<IntroAnimManager>("Intro");
		GameObject Picture(string name) => Add<Image>(name).gameObject;
		GameObject Words(string name) => Add<Text>(name).gameObject;
		intro.image1 = Picture("Image1");
		intro.image2 = Picture("Image2");
		intro.phone = Picture("Phone");
		intro.phoneRing = Picture("PhoneRing");
		intro.message = Words("Message");
		intro.reply = Words("Reply");
		intro.text1 = Words("Text1");
		intro.text2 = Words("Text2");
		intro.musicAd = Picture("MusicAd");
	}
}
