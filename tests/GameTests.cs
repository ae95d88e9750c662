/*
 * Checks the game end to end: each test starts from a freshly reset engine and a newly built
 * level, drives it through Program.Command, then matches text in the run report or inspects player
 * and scene objects. Parallel runs are turned off because the engine's scene, time and input are
 * static and shared by all tests.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	PlayerCtrl player;

	public GameTests () {
		// Each test starts from an empty scene, zero time and cleared input.
		Engine.Reset();
		player = Program.BuildLevel();
	}

	/// <summary>
	/// Only run returns text, so the latest report survives later commands that return null; with
	/// no run at all, the result is null.
	/// </summary>
	string Run (params string[] commands) {
		string shown = null;
		foreach(string command in commands) {
			shown = Program.Command(player, command) ?? shown;
		}
		return shown;
	}

	/// <summary>
	/// Passes when the expected text appears anywhere in the last report.
	/// </summary>
	void Shows (string expected, params string[] commands) => Assert.Contains(expected, Run(commands));

	[Fact]
	public void TiltSteersAndSpeedSettles () {
		Shows("447KN", "run 1");
		Shows("1.06M 400ft", "tilt 0 0.5 -0.87", "calibrate", "run 60");
		Run("tilt 0.3 0.5 -0.87", "run 0.5");
		Assert.Equal(360 + player.roll*4.5f, player.planeModel.localRotation.eulerAngles.z, 1);
		Assert.NotEqual(0, player.yaw);
	}

	[Fact]
	public void DesktopControls () {
		Shows("400ft", "mouse 0 1", "run 1");
		Assert.Matches("M 3..ft .* warning=True", Run("press Space", "mouse 0 1", "hold LeftShift", "press LeftControl", "run 2"));
	}

	[Fact]
	public void TapLocksTheBotUnderIt () {
		// Bot1 lies straight ahead, near the screen centre at 480,270. The later tap at 10,10
		// changes nothing, as the unchanged lock and the single beep show.
		Shows("lock=Bot1", "tap 480 270", "run 0.1", "tap 10 10", "run 0.1");
		Assert.Equal(1, player.missileSelectBeep.audio.plays);
	}

	[Fact]
	public void MissilesNeedALockAndCooldown () {
		Shows("warning=True", "fire", "run 1.9");
		Shows("warning=False", "run 0.2", "tap 417 270", "run 0.1", "fire");
		// The first missile starts at the left hard point, x -3; the check at the end expects a
		// later one from the right hard point, x 3.
		Assert.Equal(-3, Object.FindObjectOfType<MissleCtrl>().transform.position.x, 1);
		Run("run 1", "fire");
		Assert.Equal(2, player.dryClickSound.audio.plays);
		// Sets the lock directly, bypassing tap selection.
		player.radarTarget = Object.FindObjectOfType<BotCtrl>();
		Shows("score=100", "run 4.1", "fire");
		Assert.Equal(3, Object.FindObjectOfType<MissleCtrl>().transform.position.x, 1);
	}

	[Fact]
	public void GunDestroysTheBotAhead () {
		Shows("score=100", "press Space", "hold Mouse1", "run 1");
		Assert.True(player.gunMuzzleEmitter.particleSystem.emitted == 1180 && player.gunSound.audio.volume > 0.9f);
		Run("release Mouse1", "run 0.2");
		Assert.Equal(0, player.gunSound.audio.volume);
	}

	[Fact]
	public void DestroyedBotScores () {
		Object.FindObjectOfType<BotCtrl>().Damage(10000);
		// Die adds the score at once during Damage, so one frame is enough for the HUD to show it.
		Shows("score=100", "run 0.02");
		Assert.True(player.scoreText.localScale.x > 1.25f && player.scoreSound.audio.plays == 1);
	}

	[Fact]
	public void HudShowsFlight () {
		Shows("400ft score=0 hud=True warning=False cooldown=0.20 lock=Bot1", "tap 480 270", "run 0.1", "fire", "run 1");
		Run("tilt 0.3 0 -0.95", "run 0.2");
		Assert.True(player.reticleInner.localPosition.x == player.roll*-15 && player.horizonIndicator.localRotation.eulerAngles.z > 0);
	}

	[Fact]
	public void AfterburnerAndContrails () {
		Run("tilt 0.5 0 -0.87", "run 0.5");
		Assert.True(player.leftContrail.particleSystem.startColor.a > 0);
		Run("tilt 0 0 -1", "press Space", "hold LeftShift", "run 1");
		Assert.True(player.rightContrail.particleSystem.startColor.a == 0 && player.exhaustLight.light.intensity > 4 && player.afterburnerSound.audio.volume > 0.9f);
	}

	[Fact]
	public void RadarShowsEachEntity () {
		Object.FindObjectsOfType<BotCtrl>()[1].Damage(10000);
		Shows("blips=4", "run 20");
		RadarBlip[] blips = Object.FindObjectsOfType<RadarBlip>();
		Assert.Equal(Color.white, blips[0].GetComponent<Image>().color);
		Assert.Equal(270, blips[0].transform.localRotation.eulerAngles.z, 1);
		Assert.Equal(200, ((RectTransform)blips[2].transform).anchoredPosition.y);
	}

	[Fact]
	public void CrashLosesPlaneAndCarrier () {
		Assert.Matches("hud=False .* alive=False camera=True", Run("run 0.1", "tilt 0 0.3 -0.95", "run 0.5", "tilt 0 0 -1", "run 2.4"));
		Assert.False(Object.FindObjectOfType<CarrierCtrl>().alive);
		Assert.Equal(1, player.deathSound.audio.plays);
		Shows("blips=4 alive=False camera=True 130", "run 10");
	}

	[Fact]
	public void TurntableTurns () {
		Shows("turntable=2 ", "run 2");
	}

	[Fact]
	public void OkayLoadsMainMenu () {
		Shows("turntable=1 level=MainMenu", "run 2", "okay", "run 1");
	}
}
