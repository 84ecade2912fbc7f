/*
 * Checks sound rules through the Output log, where each played sound adds a line starting with ♪,
 * and through AudioSource state: how the saved score sizes the race music pool, and what the
 * sound-off setting mutes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundRuleTests : Play
{
	[Theory]
	[InlineData(1500, 1)]
	[InlineData(4500, 3)]
	[InlineData(6001, 4)]
	public void Race_music_is_drawn_from_a_pool_that_grows_with_the_saved_score(int score, int tracks)
	{
		Load("Title");
		PlayerPrefs.SetInt("Score", score);
		// Sixty draws give each pooled track room to appear; the distinct sorted lines must be
		// exactly bgm1 up to bgmN, so 4500 gives bgm1 to bgm3.
		for (int i = 0; i < 60; i++) Tagged<SoundController>("SoundCtl").PlayBgm("bgm");
		Assert.Equal(Enumerable.Range(1, tracks).Select(i => "♪ bgm" + i), Output.Split('\n').Where(l => l.StartsWith("♪ bgm")).Distinct().OrderBy(l => l));
	}

	[Fact]
	public void Sound_off_silences_every_call_the_fan_and_the_splash()
	{
		// Set before Main loads; afterwards only the fan is logged, its source stays silent, and
		// the splash sound plays at volume zero.
		PlayerPrefs.SetInt("isSoundOff", 1);
		Load("Main");
		Engine.Run(0.5f);
		SoundController sound = Tagged<SoundController>("SoundCtl");
		foreach (string name in new[] { "btn", "gamestart", "dead0", "jump1", "landing", "move1", "gameover" }) sound.PlaySe(name);
		sound.PlayBgm("title");
		Assert.Equal(new[] { "♪ fan" }, Output.Split('\n').Where(l => l.StartsWith("♪")));
		Assert.False(Named("fan").GetComponent<AudioSource>().isPlaying);
		Load("Splash");
		Engine.Run(2.2f);
		AudioSource splash = Get<AudioSource>(Named("splash").GetComponent<SplashController>(), "splashSound");
		Assert.True(splash.isPlaying);
		Assert.Equal(0f, splash.volume);
	}
}
