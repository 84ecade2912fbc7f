/*
 * Drives the game end to end through its scenes, checking what it prints, the labels it shows, the
 * objects it holds and the prefs it saves. Each test inherits Play, so it gets a fresh engine,
 * data folder and seed, and Load steps one frame after loading a scene. Simulated time moves
 * through Engine.Run, Engine.Step, Tilt, Press, Axis and Scenes.Tap, so each assertion checks the
 * state reached after a set number of seconds or frames.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each thing the game does, started through the example's scenes as a player would.
public class GameplayTests : Play
{
	[Fact]
	public void Splash_fades_in_plays_its_sound_fades_out_and_opens_the_title()
	{
		Load("Splash");
		Engine.Run(0.5f);
		// Half a second in, the splash image's alpha is expected partway through its fade, neither
		// fully clear nor fully opaque.
		Assert.InRange(Named("splash").GetComponent<Image>().color.a, 0.3f, 0.9f);
		// The next 4 seconds, 4.5 in all, cover the rest of the fade-in, the sound, the fade-out
		// and the switch to the title.
		Engine.Run(4f);
		Assert.Contains("♪ splash", Output);
		Assert.Contains("ad: banner set up for YOUR_ANDROID_LOCATION_ID", Output);
		Assert.Equal("Title", Engine.SceneName);
	}

	[Fact]
	public void Ads_and_analytics_are_set_up_and_the_conversion_is_reported_on_start_and_resume()
	{
		Load("Splash");
		Assert.Contains("analytics: session started", Output);
		Assert.Contains("ad: interstitial set up for YOUR_ANDROID_INTER_LOCATION_ID", Output);
		Assert.Equal(new[] { 0, 10, 0, 0 }, ADGUnitySDK.Margin);
		// A pause and a resume report the conversion once more, so together with the report on
		// start exactly two output lines begin with that text.
		Engine.Pause(true);
		Engine.Pause(false);
		Assert.Equal(2, Count("ad measurement: conversion"));
	}

	[Fact]
	public void Pass_scene_forwards_to_main()
	{
		Load("Pass");
		Assert.Equal("Main", Engine.SceneName);
	}

	[Fact]
	public void Title_shows_the_best_score_the_ranking_the_ads_the_music_and_the_course()
	{
		// Both prefs are seeded before the scene loads so the title reads them at start; rank2 is
		// unset, so GetInt gives 0 and the label reads "2. 0m".
		PlayerPrefs.SetInt("Score", 12345);
		PlayerPrefs.SetInt("rank1", 12345);
		Load("Title");
		Assert.Equal("12,345m", Label("score"));
		Assert.Equal("1. 12,345m", Label("no1"));
		Assert.Equal("2. 0m", Label("no2"));
		Engine.Run(1f);
		Assert.Contains("ad: banner shown", Output);
		Assert.Contains("analytics: screen Title Screen", Output);
		Assert.Contains("♪ title", Output);
		// After one second the title runner and camera are expected to have moved forward along z,
		// and the title course to hold three objects tagged Stage.
		Assert.True(Named("runner").transform.position.z > 2f);
		Assert.True(Named("Camera").transform.position.z > -5f);
		Assert.Equal(3, Engine.Objects.Count(o => o.tag == "Stage"));
	}

	[Fact]
	public void Ranking_panel_opens_and_closes()
	{
		Load("Title");
		// The close button takes no tap while the ranking panel is closed, so Tap returns false
		// here.
		Assert.False(Scenes.Tap("rankclose"));
		Scenes.Tap("rank");
		Assert.True(Named("rank").activeSelf);
		Scenes.Tap("rankclose");
		Assert.False(Named("rank").activeSelf);
	}

	[Fact]
	public void Sound_button_flips_the_flag_the_title_music_and_the_image()
	{
		Load("Title");
		// One step starts the title music before its AudioSource is read, by reflection, from the
		// private titleSound field of the object tagged SoundCtl.
		Engine.Step();
		AudioSource music = Get<AudioSource>(Tagged<SoundController>("SoundCtl"), "titleSound");
		Image image = Named("soundImage").GetComponent<Image>();
		Assert.True(music.isPlaying);
		Scenes.Tap("sound");
		// Each tap flips the saved isSoundOff pref between 1 and 0 and with it the music and the
		// sprite, so the second tap restores the starting state.
		Assert.Equal(1, PlayerPrefs.GetInt("isSoundOff"));
		Assert.False(music.isPlaying);
		Assert.Equal("sound off", image.sprite.name);
		Scenes.Tap("sound");
		Assert.Equal(0, PlayerPrefs.GetInt("isSoundOff"));
		Assert.True(music.isPlaying);
		Assert.Equal("sound on", image.sprite.name);
	}

	[Fact]
	public void Start_plays_the_button_sound_and_opens_main_after_a_short_wait()
	{
		Load("Title");
		Scenes.Tap("start");
		Assert.Contains("♪ btn", Output);
		// The scene must still be Title 0.2 seconds after the tap and Main by 0.4, which puts the
		// switch between the two.
		Engine.Run(0.2f);
		Assert.Equal("Title", Engine.SceneName);
		Engine.Run(0.2f);
		Assert.Equal("Main", Engine.SceneName);
	}

	[Fact]
	public void Race_ramps_up_shows_its_labels_builds_the_course_and_moves_the_scenery()
	{
		Load("Main");
		// The starting speed is read before running, with the trailing k and m stripped, e.g.
		// "120km" gives 120, so the later label can be compared with it.
		int speed = int.Parse(Label("speed").TrimEnd('k', 'm'));
		Quaternion fan = Named("fan").transform.rotation;
		// Three seconds in the clear lane keep the runner from crashing before all of the checks
		// below.
		Lane(3f);
		Transform player = Player().transform;
		// The distance is expected grouped by commas in threes with an m suffix, e.g. 1,234m, and
		// above 100 after three seconds.
		Assert.Matches(@"^\d{1,3}(,\d{3})*m$", Label("distance"));
		Assert.True(int.Parse(Label("distance").TrimEnd('m').Replace(",", "")) > 100);
		// Place reads n/8: the player and the seven rivals.
		Assert.Matches(@"^[1-8]/8$", Label("place"));
		Assert.True(int.Parse(Label("speed").TrimEnd('k', 'm')) > speed);
		// The start-only objects must be gone, a Stage section must already lie more than 100
		// units ahead, and no object with deleteShow may stay more than 4 units behind the runner.
		Assert.DoesNotContain(Engine.Objects, o => o.name == "startGate" || o.name == "stageFirst");
		Assert.Contains(Engine.Objects, o => o.tag == "Stage" && o.transform.position.z > player.position.z + 100f);
		Assert.DoesNotContain(Engine.Objects, o => o.GetComponent<deleteShow>() != null && o.transform.position.z < player.position.z - 4f);
		Assert.Contains(Engine.Objects, o => o.name.StartsWith("cloud") && o.GetComponent<Renderer>().material.color.a > 0f);
		Assert.NotEqual(0f, Named("sun").transform.rotation.z);
		Assert.True(Named("Main Camera").transform.position.z > 0f);
		Assert.NotEqual(fan.y, Named("fan").transform.rotation.y);
		Assert.NotEqual(0f, Named("wheelBody").transform.rotation.y);
		// The coin is expected to have moved back past z = -20, and the start dust to be switched
		// off.
		Assert.True(Named("coin").transform.position.z < -20f);
		Assert.False(Named("startDust").activeSelf);
		// A cloud behind the front one passes the far limit first: it goes, and the front one stays.
		List<GameObject> clouds = Named("Sky").GetComponent<SubCareraCloudController>().cloudList;
		// clouds[0] is the front cloud; moving clouds[1] back to z = -20 must remove only that
		// cloud and leave index 0 unchanged.
		GameObject front = clouds[0], passed = clouds[1];
		passed.transform.position = new Vector3(0f, 0f, -20f);
		Engine.Step();
		Assert.Same(front, clouds[0]);
		// Assert.False on a GameObject uses Unity's implicit bool, which is false once the object
		// is destroyed.
		Assert.False(passed);
	}

	[Fact]
	public void Tilt_steers_and_jumps_go_twice_then_land_and_reset()
	{
		Load("Main");
		// Half a second lets the runner settle on the ground, so isGrounded is true before it
		// steers.
		Engine.Run(0.5f);
		PlayerController player = Player();
		Assert.True(player.GetComponent<CharacterController>().isGrounded);
		// A tilt of 0.5 held for 0.3 seconds must carry the runner past x = 0.5 and play the move
		// sound.
		Engine.Tilt(0.5f);
		Engine.Run(0.3f);
		Engine.Tilt(0f);
		Assert.True(player.transform.position.x > 0.5f);
		Assert.Contains("♪ move1", Output);
		// The first jump comes from the space key and the second, a step later, from the on-screen
		// button; a third tap right after is refused, leaving countJump at 2.
		Engine.Press("space");
		Engine.Step();
		Assert.Equal(1, player.countJump);
		Engine.Step();
		Scenes.Tap("jump");
		Engine.Step();
		Assert.Equal(2, player.countJump);
		Scenes.Tap("jump");
		Engine.Step();
		Assert.Equal(2, player.countJump);
		Assert.Contains("♪ jump1", Output);
		Assert.Contains("♪ jump2", Output);
		// Within 1.5 seconds the runner lands, which sets countJump back to 0 and plays the
		// landing sound.
		Engine.Run(1.5f);
		Assert.Equal(0, player.countJump);
		Assert.Contains("♪ landing", Output);
	}

	[Fact]
	public void Rivals_keep_pace_fall_and_come_back_near_the_player()
	{
		Load("Main");
		// Two seconds in the lane let every rival settle within 5 units of the player's z.
		Lane(2f);
		EnemyController[] rivals = Rivals();
		Assert.Equal(7, rivals.Length);
		Assert.All(rivals, r => Assert.InRange(r.transform.position.z, Player().transform.position.z - 5f, Player().transform.position.z + 5f));
		// The k key must kill all seven rivals in one step; 4.5 seconds later every one is back,
		// between 10 units behind and 5 ahead of the player.
		Engine.Press("k");
		Engine.Step();
		Assert.All(rivals, r => Assert.True(r.IsDead()));
		Engine.Run(4.5f);
		float z = Player().transform.position.z;
		Assert.All(rivals, r => Assert.False(r.IsDead()));
		Assert.All(rivals, r => Assert.InRange(r.transform.position.z, z - 10f, z + 5f));
	}

	[Fact]
	public void Commentary_fills_silence_and_speaks_event_lines_with_the_names()
	{
		Load("Main");
		// After 8.5 seconds with no event, a filler line must show, one of three fixed lines.
		Lane(8.5f);
		Assert.Contains(Label("broadcast"), new[] { "鈴木選手、快調に飛ばしています！", "実況は田中がお送りしています。", "佐藤選手も負けていません！" });
		BroadCastController broadcast = Named("Broadcast").GetComponent<BroadCastController>();
		// Event lines are dropped until five lines have been shown, so the count is set to 5
		// before the appearance line is asked for.
		broadcast.broadcastCnt = 5;
		broadcast.getBroadcastEnemyAppear();
		// 1.2 seconds let the queued line reach the label; a jump count of 2 then shows the fixed
		// two-jump line within half a second.
		Engine.Run(1.2f);
		Assert.Contains("佐藤選手", Label("broadcast"));
		broadcast.getBroadcastJump(2);
		Engine.Run(0.5f);
		Assert.Equal("二段ジャンプ！", Label("broadcast"));
	}

	[Fact]
	public void A_rivals_death_gets_its_commentary_line()
	{
		Load("Main");
		Lane(1f);
		// With five lines counted, killing the rivals with the k key must bring a death line that
		// starts with a rival's name within a second.
		Named("Broadcast").GetComponent<BroadCastController>().broadcastCnt = 5;
		Engine.Press("k");
		Engine.Run(1f);
		Assert.StartsWith("高橋選手", Label("broadcast"));
	}

	[Fact]
	public void A_wall_crash_ends_the_run_and_records_it()
	{
		Load("Main");
		// A wall 4 wide, 2 tall and 0.5 deep, 3 units ahead, stops the runner; at its speed the
		// run scores between 20 and 30.
		Box("Wall", new Vector3(0f, 0f, 3f), new Vector3(4f, 2f, 0.5f));
		Engine.Run(2f);
		Assert.True(Player().IsDead());
		// A first run on empty prefs makes this score the best, the only rank entry and the total,
		// so all of them equal it; EndType 1 marks a wall crash.
		int score = PlayerPrefs.GetInt("PresentScore");
		Assert.InRange(score, 20, 30);
		Assert.Equal(1, PlayerPrefs.GetInt("EndType"));
		Assert.Equal(1, PlayerPrefs.GetInt("IsHighScore"));
		Assert.Equal(score, PlayerPrefs.GetInt("Score"));
		Assert.Equal(score, PlayerPrefs.GetInt("PresentDistance"));
		Assert.Equal(score, PlayerPrefs.GetInt("TotalDistance"));
		Assert.Equal(score, PlayerPrefs.GetInt("rank1"));
		// The prefs file itself must hold rank1, so the run has called PlayerPrefs.Save.
		Assert.Contains("rank1=" + score, File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt")));
		Assert.Contains("♪ dead0", Output);
		Assert.Contains("analytics: screen Distance_100", Output);
		Assert.Contains(Engine.Objects, o => o.name == "hitTip(Clone)");
		Assert.True(BleedBehavior.BloodAmount > 0f);
	}

	[Fact]
	public void Result_shows_the_interview_rewards_score_and_ads_and_its_buttons_open_main_and_title()
	{
		Load("Main");
		// Crash puts a wide wall 1.5 units ahead, so the score is small and falls in the lowest
		// reward tier, whose two lines are checked.
		Crash();
		int score = PlayerPrefs.GetInt("PresentScore");
		Assert.Equal("まだまだ", Label("txt1"));
		Assert.Equal("見習いランナー", Label("txt2"));
		Assert.Equal(score + "m", Label("resultScore"));
		Assert.Equal("距離 +" + score, Label("explain"));
		Assert.True(File.Exists(Path.Combine(data, "screenShot.png")));
		Assert.Contains("ad: interstitial shown", Output);
		// Retry stays hidden for at least 1.4 seconds after the panel opens; by then the interview
		// line shows, and the button then takes a tap.
		Assert.False(Named("retry").activeInHierarchy);
		Engine.Run(0.6f);
		Assert.False(Named("retry").activeInHierarchy);
		Engine.Run(0.8f);
		Assert.Equal("レースを終えた鈴木選手に話を聞きます。", Label("broadcast"));
		Assert.True(Scenes.Tap("retry"));
		Engine.Step();
		Assert.Equal("Main", Engine.SceneName);
		// Reloading Main hides the result panel again, and a second crash leads to the title
		// button.
		Assert.False(Named("result").activeSelf);
		Crash();
		Scenes.Tap("title");
		Engine.Step();
		Assert.Equal("Title", Engine.SceneName);
	}

	[Fact]
	public void Share_sends_the_score_the_reward_lines_the_link_and_the_screenshot()
	{
		Load("Main");
		Crash();
		// The shared text joins the score, the two reward lines and a hashtag, and the screenshot
		// path follows in brackets after the link.
		Scenes.Tap("share");
		Engine.Step();
		string score = PlayerPrefs.GetInt("PresentScore").ToString();
		Assert.Contains("share: " + score + "mを記録！「まだまだ 見習いランナー」と言われた！ #", Output);
		Assert.Contains("http://goo.gl/uJfyKk [" + data + "/screenshot.png]", Output);
		Assert.True(File.Exists(Path.Combine(data, "screenshot.png")));
	}

	[Fact]
	public void Best_distance_file_is_made_shown_and_keeps_a_longer_run()
	{
		// saveData.xml in the data folder holds the best distance, and loading Main creates it
		// with 0 when it is absent.
		string file = Path.Combine(data, "saveData.xml");
		Load("Main");
		Assert.Contains("<distance>0</distance>", File.ReadAllText(file));
		Assert.Equal("0m", Label("best"));
		Crash();
		int distance = PlayerPrefs.GetInt("PresentDistance");
		Assert.Contains("<distance>" + distance + "</distance>", File.ReadAllText(file));
		// A second load of Main reads the saved distance back into the best label.
		Load("Main");
		Assert.Equal(distance + "m", Label("best"));
	}

	[Fact]
	public void Arrow_keys_turn_the_logo()
	{
		Load("Title");
		// The Horizontal axis turns the logo about z only; the Vertical axis then adds a turn
		// about x.
		Engine.Axis("Horizontal", 1f);
		Engine.Run(0.5f);
		Assert.NotEqual(0f, Named("logo").transform.rotation.z);
		Assert.Equal(0f, Named("logo").transform.rotation.x);
		Engine.Axis("Vertical", 1f);
		Engine.Step();
		Assert.NotEqual(0f, Named("logo").transform.rotation.x);
	}

	[Fact]
	public void Script_file_api_loads_renders_and_picks_lines_by_condition()
	{
		// The script API is used here without a scene: OnEvent fills the list with lines for an
		// event key, and OnEventWithCond with 10000 ends it with the two reward lines for that
		// score.
		ScriptsManager.ForceInit(true);
		List<string> lines = new List<string>();
		ScriptsManager.OnEvent("on_enemy_dead3", lines);
		Assert.StartsWith("渡邊選手", lines[0]);
		ScriptsManager.OnEventWithCond("on_reward", lines, 10000);
		Assert.Equal(new[] { "田中も脱帽の", "坂の覇者" }, lines.Skip(lines.Count - 2));
		// Render replaces each {name} with its variable, here the preset playerName and the team
		// just set.
		ScriptsManager.SetVariable("team", "東組");
		Assert.Equal("鈴木と東組", ScriptsManager.Render("{playerName}と{team}"));
	}
}
