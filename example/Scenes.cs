// The scenes Unity would load (Splash, Pass, Title, Main), built as objects with the fields the
// Inspector would set and the buttons wired as their onClick would be. Art is a blank
// placeholder: boxes with tags, silent clips with a name and a length.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Keyed by caption, and each scene clears it first, so Tap reaches only the current scene's
	/// buttons. A repeated caption replaces the earlier button.
	/// </summary>
	static readonly Dictionary<string, (GameObject button, (Component target, string method)[] handlers)> buttons =
		new Dictionary<string, (GameObject, (Component, string)[])>();

	public static void Register()
	{
		Engine.AddScene("Splash", Splash);
		Engine.AddScene("Pass", () => { buttons.Clear(); Obj("PassMainSc").AddComponent<PassMainSc>(); });
		Engine.AddScene("Title", Title);
		Engine.AddScene("Main", MainScene);
	}

	// Presses a button as its onClick would; false when it is not showing. A button's caption is
	// its name.
	public static bool Tap(string name)
	{
		// activeInHierarchy is false under an inactive parent too, so buttons on the result panel
		// or under rank count as not showing while that parent is off.
		if (!buttons.ContainsKey(name) || !buttons[name].button.activeInHierarchy) return false;
		// Handlers run in the listed order. For sound, SetSoundOnOff runs before OnClickBtn.
		foreach (var (target, method) in buttons[name].handlers)
		{
			// NonPublic lets private handlers be found. Invoke passes no arguments, so only
			// parameterless methods fit. A name that is not found gives null here and Invoke
			// throws.
			try { target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
		return true;
	}

	static GameObject Button(string name, GameObject button, params (Component, string)[] handlers)
	{
		buttons[name] = (button, handlers);
		// The caption is also a Text, so Show prints each button as a label under its name.
		button.AddComponent<Text>().text = name;
		return button;
	}

	static GameObject Obj(string name, string tag = "Untagged", Transform parent = null, Vector3 position = default)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.position = position;
		go.transform.parent = parent;
		return go;
	}

	static Text Label(string name, Transform parent = null, string text = "")
	{
		Text label = Obj(name, "Untagged", parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// centerX is always 0. With centerY at half the height, the box sits on the origin: height 3
	/// with centerY 1.5 spans y 0 to 3.
	/// </summary>
	static BoxCollider Box(GameObject go, Vector3 size, float centerY, bool trigger = false, float centerZ = 0f)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.center = new Vector3(0f, centerY, centerZ);
		box.isTrigger = trigger;
		return box;
	}

	static GameObject Prefab(string name, string tag = "Untagged")
	{
		return Engine.MakePrefab(Obj(name, tag));
	}

	static GoogleAnalyticsV3 Analytics()
	{
		return Obj("GAv3").AddComponent<GoogleAnalyticsV3>();
	}

	static SoundController Sound()
	{
		SoundController sound = Obj("Sound", "SoundCtl").AddComponent<SoundController>();
		// Every public AudioClip field gets a clip named after the field with every "Clip"
		// removed, so a field xClip gets clip x.
		foreach (FieldInfo field in typeof(SoundController).GetFields())
			if (field.FieldType == typeof(AudioClip))
			{
				string clip = field.Name.Replace("Clip", "");
				// Clips starting with bgm, and title, last 60 s. Every other clip lasts 1 s.
				field.SetValue(sound, new AudioClip(clip, clip.StartsWith("bgm") || clip == "title" ? 60f : 1f));
			}
		return sound;
	}

	/// <summary>
	/// Radius 0.3, height 1 and centerY 0.5 put the capsule between y 0 and 1, so the position is
	/// at the feet.
	/// </summary>
	static CharacterController Runner(GameObject go)
	{
		CharacterController body = go.AddComponent<CharacterController>();
		body.radius = 0.3f;
		body.height = 1f;
		body.center = new Vector3(0f, 0.5f, 0f);
		return body;
	}

	// A course section: a solid box whose top is its position, with a StageEnd trigger far below.
	// The boxes do not tilt, so each section's box reaches back under the one before: a runner
	// that falls off a section's end lands on the next.
	static GameObject Section()
	{
		GameObject stage = Obj("stage", "Stage");
		// Half of 6 below centerY -3 puts the top at y 0. Length 140 around centerZ -20 spans z
		// -90 to 50, so it reaches 90 back under the previous section.
		Box(stage, new Vector3(20f, 6f, 140f), -3f, false, -20f);
		// At y -30 the 2-high trigger spans y -31 to -29, 200 wide, so a runner that misses every
		// surface falls into it.
		Box(Obj("StageEnd", "StageEnd", stage.transform, new Vector3(0f, -30f, 0f)), new Vector3(200f, 2f, 100f), 0f, true);
		return Engine.MakePrefab(stage);
	}

	static void Splash()
	{
		buttons.Clear();
		GameObject image = Obj("splash");
		image.AddComponent<Image>();
		image.AddComponent<SplashController>().splashClip = new AudioClip("splash", 2f);
		Obj("Adgene").AddComponent<Adgene>().googleAnalytics = Analytics();
		Obj("Zucks").AddComponent<ZucksController>();
	}

	static void Title()
	{
		buttons.Clear();
		SoundController sound = Sound();
		TitleController title = Obj("TitleController").AddComponent<TitleController>();
		title.scoreLabel = Label("score", null, "0m");
		title.googleAnalytics = Analytics();
		title.rank = Obj("rank");
		Text[] places = new Text[6];
		// Parented to rank, so the six places show only while rank is active.
		for (int i = 0; i < 6; i++) places[i] = Label("no" + (i + 1), title.rank.transform);
		title.no1 = places[0]; title.no2 = places[1]; title.no3 = places[2];
		title.no4 = places[3]; title.no5 = places[4]; title.no6 = places[5];
		title.radio1 = Obj("radio1").AddComponent<Toggle>();
		title.radio2 = Obj("radio2").AddComponent<Toggle>();
		title.radio3 = Obj("radio3").AddComponent<Toggle>();

		GameObject soundButton = Obj("soundImage");
		soundButton.AddComponent<Image>();
		SoundButtonController soundImage = soundButton.AddComponent<SoundButtonController>();
		soundImage.onImage = Obj("on").AddComponent<Image>();
		soundImage.onImage.sprite = new Sprite { name = "sound on" };
		soundImage.offImage = Obj("off").AddComponent<Image>();
		soundImage.offImage.sprite = new Sprite { name = "sound off" };

		GameObject runner = Obj("runner", "Untagged", null, new Vector3(0f, 0f, 0f));
		TitleMapGenerator map = runner.AddComponent<TitleMapGenerator>();
		map.character = runner.transform;
		map.player = Runner(runner);
		map.stageTips = new[] { Section() };
		map.treeTips = new GameObject[13];
		for (int i = 0; i < 13; i++)
		{
			map.treeTips[i] = Prefab("tree" + i, "Tree");
			Box(map.treeTips[i], new Vector3(1f, 3f, 1f), 1.5f, true);
		}
		map.rockTips = Prefab("rock");
		map.dustTips = Prefab("dust");
		map.preInstantiate = 2;
		TitleCameraController camera = Obj("Camera", "MainCamera", null, new Vector3(0f, 3f, -6f)).AddComponent<TitleCameraController>();
		camera.target = runner;
		camera.followSpeed = 5f;
		Obj("logo").AddComponent<KeyMove>();

		Button("start", Obj("start"), (title, "OnStartButtonClicked"));
		Button("sound", soundButton, (sound, "SetSoundOnOff"), (soundImage, "OnClickBtn"));
		Button("rank", Obj("rank button"), (title, "ClickRankOn"));
		// Under rank, so Tap refuses rankclose while the rank panel is off.
		Button("rankclose", Obj("rankclose", "Untagged", title.rank.transform), (title, "ClickRankOff"));
	}

	static void MainScene()
	{
		buttons.Clear();
		GameConroller game = Obj("GameController", "GameController").AddComponent<GameConroller>();
		game.scoreLabel = Label("distance", null, "0m");
		game.rankLabel = Label("place");
		game.speedLabel = Label("speed");
		game.fps = Label("fps");
		GameObject hitTip = Prefab("hitTip");

		// The course is made before the runner, so it reads each frame's distance before the runner
		// moves, as the run's records do.
		GameObject stageGene = Obj("StageGene", "StageGene");
		StageGenerator stages = stageGene.AddComponent<StageGenerator>();
		GameObject playerObject = Obj("Player", "Player");
		Runner(playerObject);
		playerObject.AddComponent<Animator>();
		PlayerController player = playerObject.AddComponent<PlayerController>();
		game.player = player;
		player.gameCtl = game;
		player.hitTip = hitTip;
		player.googleAnalytics = Analytics();
		player.speedJump = 8f;
		player.accelerationZ = 10f;
		player.gravity = 32f;

		BroadCastController broadcast = Obj("Broadcast").AddComponent<BroadCastController>();
		broadcast.player = player;
		broadcast.broadcastLabel = Label("broadcast");

		GameObject[] rivals = new GameObject[7];
		for (int i = 0; i < 7; i++)
		{
			// Rivals alternate left and right, 0.8 farther out per pair, each 0.5 farther back:
			// rival1 at x -0.8 z -1, rival2 at x 0.8 z -1.5, rival7 at x -3.2 z -4.
			rivals[i] = Obj("rival" + (i + 1), "Enemy", null, new Vector3((i % 2 == 0 ? -1f : 1f) * (i / 2 + 1) * 0.8f, 0f, -1f - i * 0.5f));
			Runner(rivals[i]);
			rivals[i].AddComponent<Animator>();
			EnemyController rival = rivals[i].AddComponent<EnemyController>();
			// charNum is 1 to 7 and picks each rival's "dead" sound.
			rival.charNum = i + 1;
			// Weights cycle 1, 2, 3, so rivals 1, 4 and 7 weigh 1 and rivals 3 and 6 weigh 3.
			rival.weight = i % 3 + 1;
			rival.hitTip = hitTip;
			rival.broad = broadcast.gameObject;
			rival.accelerationZ = 10f;
			rival.gravity = 32f;
		}
		game.enemy1 = rivals[0]; game.enemy2 = rivals[1]; game.enemy3 = rivals[2]; game.enemy4 = rivals[3];
		game.enemy5 = rivals[4]; game.enemy6 = rivals[5]; game.enemy7 = rivals[6];
		// The only PeopleBody. Every rival finds this one by tag, so all of them turn the same
		// object.
		Obj("body", "PeopleBody", rivals[0].transform);

		CameraController camera = Obj("Main Camera", "MainCamera", null, new Vector3(0f, 3f, -6f)).AddComponent<CameraController>();
		camera.target = playerObject;
		camera.followSpeed = 5f;
		// Tagged SoundCtl. Each rival looks up the sound controller by that tag.
		Sound();

		stages.character = playerObject.transform;
		stages.player = player;
		stages.gameCtl = game;
		stages.stageTips = new[] { Section() };
		stages.treeTips = new GameObject[18];
		for (int i = 0; i < 18; i++)
		{
			// Low walls that rivals jump (a trigger in front tells them), tall ones they dodge,
			// and a few trees to run through.
			string tag = i % 6 == 5 ? "Tree" : i % 2 == 0 ? "Wall" : "WallNoJump";
			GameObject tree = stages.treeTips[i] = Prefab("tree" + i, tag);
			tree.AddComponent<deleteShow>();
			if (tag == "Tree") Box(tree, new Vector3(1f, 3f, 1f), 1.5f, true);
			else if (tag == "WallNoJump") Box(tree, new Vector3(0.8f, 2.5f, 0.5f), 1.25f);
			else
			{
				// Only 0.3 high, unlike the 2.5-high WallNoJump.
				Box(tree, new Vector3(1.5f, 0.3f, 0.4f), 0.15f);
				// A Wall-tagged trigger 1 in front of the low wall. A rival entering it gets a
				// jump request before it reaches the box.
				Box(Engine.MakePrefab(Obj("jump", "Wall", tree.transform, new Vector3(0f, 0f, -1f))), new Vector3(1.5f, 1f, 1f), 0.5f, true);
			}
		}
		stages.rockTips = new[] { Prefab("rock") };
		stages.dustTips = Prefab("dust");
		stages.bicWallTips = Prefab("bigWall");
		stages.bicWallTips.AddComponent<deleteShowW>();
		stages.wireTips = Prefab("wire");
		stages.preInstantiate = 2;
		stageGene.AddComponent<SaveController>().scoreLabel = Label("best");

		SubCareraCloudController sky = Obj("Sky").AddComponent<SubCareraCloudController>();
		sky.player = player;
		sky.clould = Obj("cloud", "Untagged", null, new Vector3(0f, 60f, 0f));
		sky.clould.AddComponent<Renderer>();
		sky.sun = Obj("sun");
		sky.sun.AddComponent<Renderer>();
		GameObject[][] clouds = new GameObject[4][];
		for (int i = 0; i < 4; i++)
		{
			clouds[i] = new[] { Prefab("cloud" + (i + 1)) };
			clouds[i][0].AddComponent<Renderer>();
		}
		sky.cloud1 = clouds[0]; sky.cloud2 = clouds[1]; sky.cloud3 = clouds[2]; sky.cloud4 = clouds[3];

		ResultController result = Obj("ResultController").AddComponent<ResultController>();
		player.resultCtl = result;
		result.gameCtl = game;
		result.broadcast = broadcast;
		result.resultPannel = Obj("result");
		Transform panel = result.resultPannel.transform;
		result.txt1 = Label("txt1", panel);
		result.txt2 = Label("txt2", panel);
		result.scoreLabel = Label("resultScore", panel);
		result.explain = Label("explain", panel);
		result.startBtn = Button("retry", Obj("retry", "Untagged", panel), (result, "OnStartButtonClicked"));
		Button("title", Obj("title", "Untagged", panel), (result, "OnTitleButtonClicked"));
		GameObject share = Obj("share", "Untagged", panel);
		Button("share", share, (share.AddComponent<twitterController>(), "OnPushShare"));
		// Turned off after its buttons are made, so retry, title and share report not showing
		// until the panel is activated.
		result.resultPannel.SetActive(false);
		Button("jump", Obj("jump"), (player, "ClickJump"));

		// The start: the first stretch of ground, the gate, and what stands on it.
		StageFirst first = Obj("StageFirst").AddComponent<StageFirst>();
		first.gameCtl = game;
		first.startGate = Obj("startGate", "Untagged", null, new Vector3(0f, 0f, 2f));
		first.stageFirst = Obj("stageFirst", "Stage");
		// Top at y 0 like a section, 30 long centred on the start.
		Box(first.stageFirst, new Vector3(20f, 6f, 30f), -3f);
		GameObject coin = Obj("coin", "Untagged", null, new Vector3(3f, 0f, 4f));
		Box(coin, new Vector3(0.5f, 0.5f, 0.5f), 0.2f, true);
		// CoinCon turns this body's gravity off on its second Update.
		coin.AddComponent<Rigidbody>();
		coin.AddComponent<CoinCon>();
		Box(Obj("spring", "Untagged", null, new Vector3(0f, 0f, 6f)), new Vector3(1f, 1f, 1f), 0.5f, true).gameObject.AddComponent<SpringCon>();
		Obj("showFalse").AddComponent<ShowFalse>().dust = Obj("startDust");
		GameObject fan = Obj("fan", "Untagged", null, new Vector3(6f, 2f, 8f));
		fan.AddComponent<FanCon>().fanOb = fan;
		AudioSource fanSound = fan.AddComponent<AudioSource>();
		fanSound.clip = new AudioClip("fan", 2f);
		fanSound.loop = true;
		fanSound.Play();
		Obj("wheel").AddComponent<wheelScript>().wheel = Obj("wheelBody");
		Obj("eTrigger").AddComponent<EtriggerCon>();
		Obj("SkyBox").AddComponent<SkyBoxController>();
	}
}
