/*
 * Checks single race rules: the constructor loads Main, and each test then sets fields, calls
 * private methods through Play's reflection helpers and steps a frame or a few. Timers, counters
 * and positions are written straight into private state, so each branch is reached at its edge
 * without playing up to it. The expected numbers are the rules' thresholds and results.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules and branches the race rests on: the runner, the rivals, the race's counters, the
// course, the commentary, the result and the saved records.
public class RaceRuleTests : Play
{
	public RaceRuleTests()
	{
		Load("Main");
	}

	static GameConroller Game() { return Tagged<GameConroller>("GameController"); }
	static BroadCastController Broadcast() { return Named("Broadcast").GetComponent<BroadCastController>(); }

	[Fact]
	public void Ranking_takes_a_score_above_sixth_place_sorted_and_only_once_a_run()
	{
		// Six ranks are preset. A distance of 40 only ties sixth place, so it is not taken. After
		// a reload, 65 goes between 70 and 60, pushing 40 out, and 85 in the same run is refused.
		int[] ranks = { 90, 80, 70, 60, 50, 40 };
		for (int i = 0; i < 6; i++) PlayerPrefs.SetInt("rank" + (i + 1), ranks[i]);
		Game().distance = 40;
		Call(Player(), "RecordDistance");
		Assert.Equal(ranks, Enumerable.Range(1, 6).Select(i => PlayerPrefs.GetInt("rank" + i)));
		Load("Main");
		Game().distance = 65;
		Call(Player(), "RecordDistance");
		Game().distance = 85;
		Call(Player(), "RecordDistance");
		Assert.Equal(new[] { 90, 80, 70, 65, 60, 50 }, Enumerable.Range(1, 6).Select(i => PlayerPrefs.GetInt("rank" + i)));
	}

	[Fact]
	public void High_score_flag_is_set_only_by_a_score_above_the_saved_one()
	{
		// 50 is below the saved 100, so the flag stays 0 and the score is kept; 150 sets the flag
		// and replaces the score.
		PlayerPrefs.SetInt("Score", 100);
		Game().distance = 50;
		Call(Player(), "RecordDistance");
		Assert.Equal(0, PlayerPrefs.GetInt("IsHighScore"));
		Assert.Equal(100, PlayerPrefs.GetInt("Score"));
		Game().distance = 150;
		Call(Player(), "RecordDistance");
		Assert.Equal(1, PlayerPrefs.GetInt("IsHighScore"));
		Assert.Equal(150, PlayerPrefs.GetInt("Score"));
	}

	[Fact]
	public void Third_jump_comes_only_in_its_timing_window()
	{
		Engine.Run(0.5f);
		PlayerController player = Player();
		player.Jump();
		player.Jump();
		// At a timerJump of 0.1 the third jump is refused and isConJumpAble reads 3; at 0.2 the
		// third jump is taken and its sound plays.
		Set(player, "timerJump", 0.1f);
		player.Jump();
		Assert.Equal(2, player.countJump);
		Assert.Equal(3, Get<int>(player, "isConJumpAble"));
		Set(player, "timerJump", 0.2f);
		player.Jump();
		Assert.Equal(3, player.countJump);
		Assert.Contains("♪ jump3", Output);
	}

	[Fact]
	public void Landing_bounces_and_tilts_by_fall_speed()
	{
		Engine.Run(0.5f);
		PlayerController player = Player();
		// Landing at a fall speed of -21 tilts the runner to -18 degrees about x and ends the
		// jump; -13 gives -10, so a faster fall tilts it further.
		player.isJump = true;
		player.lastMoveY = -21f;
		Engine.Step();
		Assert.Equal(Quaternion.Euler(-18f, 0f, 0f), player.transform.rotation);
		Assert.False(player.isJump);
		// A second's wait lets the first bounce finish before the second landing.
		Engine.Run(1f);
		player.isJump = true;
		player.lastMoveY = -13f;
		Engine.Step();
		Assert.Equal(Quaternion.Euler(-10f, 0f, 0f), player.transform.rotation);
	}

	[Fact]
	public void Damage_adds_blood_by_the_hp_left_and_a_spent_hp_starts_again()
	{
		BleedBehavior.BloodAmount = 0f;
		// 3 damage adds 0.18 blood and sets the minimum to 0.003; 97 more uses up the hp, adding 1
		// and zeroing the minimum.
		Player().Damage(3);
		Assert.Equal(0.18f, BleedBehavior.BloodAmount, 4);
		Assert.Equal(0.003f, BleedBehavior.minBloodAmount, 4);
		Player().Damage(97);
		Assert.Equal(1.18f, BleedBehavior.BloodAmount, 4);
		Assert.Equal(0f, BleedBehavior.minBloodAmount, 4);
	}

	[Fact]
	public void A_fall_into_the_stage_end_ends_the_run()
	{
		// Moving the runner 30 units to the side makes it fall into the stage end within 3
		// seconds; EndType 2 marks this end.
		Player().transform.position = new Vector3(30f, 0f, 0f);
		Engine.Run(3f);
		Assert.True(Player().IsDead());
		Assert.Equal(2, PlayerPrefs.GetInt("EndType"));
		Assert.Contains("♪ gameOver", Output);
	}

	[Fact]
	public void Place_counts_the_runners_ahead_and_the_score_is_never_below_zero()
	{
		GameObject[] rivals = Rivals().Select(r => r.gameObject).ToArray();
		// Rivals are dropped 50 units below the course, three ahead at z 5 and four behind at z
		// -5, so Rank counts three ahead and gives 4.
		for (int i = 0; i < 7; i++) rivals[i].transform.position = new Vector3(0f, -50f, i < 3 ? 5f : -5f);
		Assert.Equal(4, (int)Call(Game(), "Rank"));
		// A negative distance must still give a score of 0.
		Game().distance = -5;
		Assert.Equal(0, Game().ScoreSum());
	}

	[Fact]
	public void Speed_label_and_time_step_stop_at_their_caps()
	{
		// With curSpeed just under 500 and timePlayer above its cap, one step must hold the label
		// at 500km and timePlayer at 0.062.
		Set(Game(), "curSpeed", 499.9f);
		Game().timePlayer = 0.07f;
		Engine.Step();
		Assert.Equal("500km", Label("speed"));
		Assert.Equal(0.062f, Game().timePlayer, 5);
	}

	[Fact]
	public void Rival_speed_follows_its_distance_to_the_player()
	{
		EnemyController rival = Rivals()[0];
		PlayerController player = Player();
		player.speedZ = 5f;
		// Each row gives how far the rival trails the player and the speed added to the player's
		// 5: 2.5 behind gives 6.6, 3.5 ahead gives 4, and level gives exactly 5.
		float[,] bands = { { 2.5f, 1.6f }, { 1.8f, 1.2f }, { 1f, 0.8f }, { -3.5f, -1f }, { -2.5f, -0.8f }, { -1.5f, -0.6f }, { -0.8f, -0.4f }, { -0.4f, -0.2f }, { 0.3f, -0.1f }, { 0f, 0f } };
		for (int i = 0; i < bands.GetLength(0); i++)
		{
			rival.transform.position = player.transform.position - new Vector3(0f, 0f, bands[i, 0]);
			Call(rival, "setSpeed");
			Assert.Equal(5f + bands[i, 1], rival.speedZ, 4);
		}
	}

	[Fact]
	public void Rival_revives_while_revivals_last_and_a_long_fall_kills()
	{
		EnemyController rival = Rivals()[0];
		// With revivalCnt at 2, the first kill ends in a revival once the timer has run out, and
		// the second kill stays dead; a groundTime over 5 kills the faller and logs DOWN_KILL.
		Set(rival, "revivalCnt", 2);
		Call(rival, "Kill");
		Set(rival, "timerRevial", -1f);
		Engine.Step();
		Assert.False(rival.IsDead());
		Call(rival, "Kill");
		Set(rival, "timerRevial", -1f);
		Engine.Step();
		Assert.True(rival.IsDead());
		EnemyController faller = Rivals()[1];
		Set(faller, "groundTime", 5.1f);
		Engine.Step();
		Assert.True(faller.IsDead());
		Assert.Contains("DOWN_KILL", Output);
	}

	[Fact]
	public void Rival_jumps_at_a_wall_trigger_and_dodges_a_wall_it_sees_ahead()
	{
		Engine.Run(0.3f);
		EnemyController jumper = Rivals()[0];
		// A trigger wall on the jumper makes it jump within two steps. For the dodger, a low wall
		// 2 ahead and a wall 1 to its right, with the ray check due next frame, make it pick L and
		// move left.
		Box("Wall", jumper.transform.position, new Vector3(1f, 1f, 1f), true);
		Engine.Step();
		Engine.Step();
		Assert.True(jumper.isJump);
		EnemyController dodger = Rivals()[6];
		Vector3 at = dodger.transform.position;
		Box("WallNoJump", at + new Vector3(0f, 0f, 2f), new Vector3(0.8f, 2.5f, 0.5f));
		Box("Wall", at + new Vector3(1f, 0f, 0f), new Vector3(0.5f, 2.5f, 0.5f));
		Set(dodger, "rayCheckCnt", 1);
		Engine.Step();
		Assert.Equal("L", Get<string>(dodger, "avoidDirection"));
		Assert.True(dodger.transform.position.x < at.x);
	}

	[Fact]
	public void Rival_contact_shoves_by_weight_and_from_above_stamps()
	{
		Engine.Run(0.3f);
		PlayerController player = Player();
		EnemyController rival = Rivals()[0];
		// Set 0.65 behind and nudged forward, the rival shoves the player forward at 7 for 0.06
		// seconds; dropped onto the player from 1.05 above, it bounces the player up with a y
		// speed of 10.
		rival.transform.position = player.transform.position - new Vector3(0f, 0f, 0.65f);
		rival.GetComponent<CharacterController>().Move(new Vector3(0f, 0f, 0.1f));
		Assert.Equal(7f, player.moveDirectionHit.z, 3);
		Assert.Equal(0.06f, player.timeCollision, 3);
		rival.transform.position = player.transform.position + new Vector3(0f, 1.05f, 0f);
		rival.GetComponent<CharacterController>().Move(new Vector3(0f, -0.1f, 0f));
		Assert.Equal(10f, player.moveDirection.y);
		Assert.True(player.isJump);
	}

	[Fact]
	public void Course_is_built_ahead_and_keeps_at_most_three_sections()
	{
		// At z 250 the course has sections at 200, 300 and 400 only, currentTipIndex reads 4, and
		// the generator's distance matches the game's.
		Player().transform.position = new Vector3(0f, 20f, 250f);
		Engine.Step();
		StageGenerator stages = Tagged<StageGenerator>("StageGene");
		Assert.Equal(4, stages.currentTipIndex);
		Assert.Equal(new[] { 200f, 300f, 400f }, Engine.Objects.Where(o => o.tag == "Stage" && o.name.StartsWith("stage")).Select(o => o.transform.position.z));
		Assert.Equal(Game().distance, stages.distance);
	}

	[Fact]
	public void Event_lines_wait_for_five_lines_shown_and_a_living_player()
	{
		BroadCastController broadcast = Broadcast();
		// At a count of 4 every event line is dropped; at 5 a rival's death is still dropped while
		// the player is dead, but an appearance line is queued.
		broadcast.broadcastCnt = 4;
		broadcast.getBroadcastEnemyAppear();
		broadcast.getBroadcastJump(1);
		broadcast.getBroadcastEnemyDead(1);
		Assert.Empty(broadcast.broadcastList);
		broadcast.broadcastCnt = 5;
		Player().isDead = true;
		broadcast.getBroadcastEnemyDead(1);
		Assert.Empty(broadcast.broadcastList);
		broadcast.getBroadcastEnemyAppear();
		Assert.NotEmpty(broadcast.broadcastList);
	}

	[Fact]
	public void Filler_line_comes_after_silence_but_not_after_the_interview()
	{
		BroadCastController broadcast = Broadcast();
		// 7.9 seconds of silence leave the label empty, while 8.1 fill it and count one line;
		// after SetInterview even 20 seconds bring no filler.
		Set(broadcast, "timerBroadCast", 7.9f);
		Engine.Step();
		Assert.Equal("", Label("broadcast"));
		Set(broadcast, "timerBroadCast", 8.1f);
		Engine.Step();
		Assert.NotEqual("", Label("broadcast"));
		Assert.Equal(1, broadcast.broadcastCnt);
		broadcast.SetInterview();
		broadcast.broadcastList.Clear();
		Set(broadcast, "timerBroadCast", 20f);
		Engine.Step();
		Assert.Equal(1, broadcast.broadcastCnt);
	}

	[Fact]
	public void Reward_tiers_have_their_edges()
	{
		ResultController result = Named("ResultController").GetComponent<ResultController>();
		(int score, string first)[] edges = { (99, "まだまだ"), (500, "まだまだ"), (501, "なかなかの"), (5000, "恐るべき"), (5001, "伝説の"), (10001, "田中も脱帽の") };
		foreach (var (score, first) in edges)
		{
			result.shouList.Clear();
			Call(result, "SetRewordTxt", score);
			Assert.Equal(first, Label("txt1"));
		}
	}

	[Fact]
	public void Share_picks_the_tier_of_the_saved_score()
	{
		// The score is set again after Crash because the crash writes its own PresentScore; share
		// must read the saved 5000 and pick that tier.
		PlayerPrefs.SetInt("PresentScore", 5000);
		Crash();
		PlayerPrefs.SetInt("PresentScore", 5000);
		Scenes.Tap("share");
		Engine.Step();
		Assert.Contains("share: 5000mを記録！「恐るべき 韋駄天」", Output);
	}

	[Fact]
	public void A_shorter_run_leaves_the_best_distance_file_as_it_was()
	{
		string file = Path.Combine(data, "saveData.xml");
		// A saved best of 9999 shows on load and is kept after a shorter run.
		File.WriteAllText(file, "<savedata><distance>9999</distance></savedata>");
		Load("Main");
		Assert.Equal("9999m", Label("best"));
		Crash();
		Assert.Contains("<distance>9999</distance>", File.ReadAllText(file));
	}
}
