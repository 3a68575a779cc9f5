using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

/// <summary>Arena life, the device layout and the debug sound keys.</summary>
public class ArenaTests : GameTest
{
	static readonly FieldInfo paused = typeof(BasicAnimation).GetField("paused", BindingFlags.Instance | BindingFlags.NonPublic);

	static bool Running(BasicAnimation animation)
	{
		return !(bool)paused.GetValue(animation);
	}

	static GameObject[] All(string name)
	{
		return EngineLoop.SceneObjects().Where(o => o.name == name).ToArray();
	}

	/// <summary>Runs frame by frame for that many seconds and reads a value after each frame.</summary>
	float[] Sample(float seconds, Func<float> read)
	{
		List<float> values = new List<float>();
		for (int i = 0; i < seconds * 60f; i++)
		{
			Do("wait 0.0167");
			values.Add(read());
		}
		return values.ToArray();
	}

	static void Pulses(float[] scales, float min, float max)
	{
		Assert.All(scales, s => Assert.InRange(s, min, max));
		Assert.True(scales.Max() - scales.Min() > 0.005f);
	}

	[Fact]
	public void TheArenaLivesBehindTheMenuAndThroughAMatch()
	{
		Launch();
		QueenBehaviour queen = Named("queen").GetComponent<QueenBehaviour>();
		BasicAnimation figure = Named("LittleFigure").GetComponent<LittleFuckController>().anim;
		SunBehaviour sun = Named("Sun").GetComponent<SunBehaviour>();
		Transform sparkle = Named("LogoSparkle").transform;
		Color light = sun.directionalLight.color, sky = sun.sky.color;
		List<float> sleeping = new List<float>(), figureRuns = new List<float>();
		float sparkleScale = 0f;
		int sparkleChanges = 0;
		while (Time.time < 21.5f)
		{
			Do("wait 0.0167");
			if (queen.zzz.isPlaying) sleeping.Add(Time.time);
			if (Running(figure)) figureRuns.Add(Time.time);
			if (sparkle.localScale.x != sparkleScale) sparkleChanges++;
			sparkleScale = sparkle.localScale.x;
		}
		// The queen sleeps from 7 s and again once her 14 s cycle starts over; the little figure
		// plays every 10 s; the logo sparkle shows after its wait and hides again.
		Assert.InRange(sleeping.Min(), 7f, 7.05f);
		Assert.Contains(sleeping, t => t > 21f);
		Assert.InRange(figureRuns.Min(), 10f, 10.05f);
		Assert.All(figureRuns, t => Assert.InRange(t % 10f, 0f, 0.5f));
		Assert.Contains(figureRuns, t => t > 20f);
		Assert.True(sparkleChanges >= 2);
		// The sun climbed left of the middle and brightened the light, sky and mountains; the moon
		// wrapped from the right edge to the left.
		Assert.InRange(sun.transform.position.x, 14f, 16f);
		Assert.True(sun.transform.position.y > 150f);
		Assert.InRange(sun.moon.transform.position.x, -90f, -80f);
		Assert.True(sun.directionalLight.color.r > light.r && sun.sky.color.r > sky.r && sun.mountainsBack.color.r > 0.5f);
		float brightest = sun.directionalLight.color.r;

		Transform popup = Menu.RemoveAdsPopup.transform;
		Do("tap Settings", "wait 0.5", "tap RemoveAds", "wait 0.5");
		Assert.Equal(0f, popup.localPosition.y);
		Do("tap ClosePopup", "wait 0.5");
		Assert.Equal(-Screen.height, popup.localPosition.y);

		Do("tap SettingsBack", "wait 0.5", "tap Arcade", "wait 0.5");
		Transform play = Named("Play").transform;
		Pulses(Sample(2f, () => play.localScale.x), 0.95f, 1.05f);
		Do("tap Next", "wait 0.5");
		Assert.Equal(Vector3.one, play.localScale);

		Do("tap Previous", "tap Play", "wait 4", "tap CloseTutorial", "wait 2");
		Assert.Equal(Debug.isDebugBuild ? "FPS: 60" : string.Empty, Named("FPS").GetComponent<Text>().text);
		Rigidbody2D ball = Game.ball.GetComponent<Rigidbody2D>();
		GameObject glove = Named("Glove");
		float rest = glove.transform.position.x;
		Do("contact Football(Clone) BoxingGlove", "wait 3.05");
		Assert.NotEqual(rest, glove.transform.position.x);
		Do("contact Glove Football(Clone)");
		Assert.Equal(glove.GetComponent<GloveBehaviour>().forceDirection * 100000f, ball.velocity.x);
		Assert.Equal(50000f, ball.velocity.y);
		Do("wait 1", "contact Glove Football(Clone)");
		Assert.Equal(rest, glove.transform.position.x);
		Assert.Equal(50000f, ball.velocity.y);

		// Each gun recoils and shoots its one bullet; the 4th hit fades it, the next shot renews it.
		Assert.True(Named("GunLeft").GetComponent<Rigidbody2D>().velocity.y > 0f && Named("GunRight").GetComponent<Rigidbody2D>().velocity.y > 0f);
		GameObject[] bullets = All("bullet(Clone)");
		Assert.Equal(2, bullets.Length);
		Assert.Equal(20000f, Math.Abs(bullets[0].GetComponent<Rigidbody2D>().velocity.x));
		SpriteRenderer bullet = bullets[0].GetComponent<SpriteRenderer>();
		while (bullets[0].GetComponent<BulletBehaviour>().aliveTimer > 0.5f) Do("wait 0.0167");
		Do("contact bullet(Clone) Ground", "contact bullet(Clone) Ground", "contact bullet(Clone) Ground");
		Assert.Equal(1f, bullet.color.a);
		Do("contact bullet(Clone) Ground");
		Assert.Equal(0f, bullet.color.a);
		Assert.Equal(14, bullets[0].layer);
		Do("wait 4");
		Assert.Equal(1f, bullet.color.a);
		Assert.Equal(17, bullets[0].layer);

		// A goal: the camera shakes and comes to rest, the king laughs, confetti burst and go.
		KingBehaviour king = Named("king_front").GetComponent<KingBehaviour>();
		Transform shake = Camera.main.transform;
		Func<List<string>> sounds = SoundsFromNow();
		Do("contact Football(Clone) GoalRight");
		Assert.True(shake.localPosition.magnitude > 0f);
		Do("wait 0.5");
		Assert.Equal(Vector3.zero, shake.localPosition);
		Assert.False(Camera.main.GetComponent<CameraControl>().enabled);
		Assert.True(Running(king.animations[0]));
		Assert.NotNull(Named("ConfetteExplosion(Clone)"));
		// The laugh holds 2 s, then the king looks to the ball's side.
		Game.ball.transform.position = new Vector3(-50f, 60f, 0f);
		Do("wait 1.4");
		Assert.True(Running(king.animations[0]));
		Do("wait 0.2");
		Assert.True(Running(king.animations[1]));
		Game.ball.transform.position = new Vector3(50f, 60f, 0f);
		Do("wait 0.1");
		Assert.Equal(new[] { false, false, true, false }, king.animations.Select(Running));
		Do("wait 3.5");
		Assert.Null(Named("ConfetteExplosion(Clone)"));

		// The third goal: the executioner opens the winner's hatch and its lions pop up.
		HatchController left = Game.executionerController.hatchControllerLeft, right = Game.executionerController.hatchControllerRight;
		Transform lion = right.lionAnims[0].transform;
		float lionRest = lion.position.y;
		Do("contact Football(Clone) GoalRight", "wait 1", "contact Football(Clone) GoalRight", "wait 2.1");
		Assert.Equal(new[] { 11, 14 }, new[] { left.hatchPhysics.layer, right.hatchPhysics.layer });
		Assert.Contains("Trapdoor", sounds());
		Assert.True(Running(right.lionAnims[1]) && !Running(left.lionAnims[0]));
		Assert.True(Sample(0.5f, () => lion.position.y).Max() > lionRest);

		// The end screen: trumpets spin to their angle and pulse, Continue pulses.
		Do("wait 2");
		Assert.InRange(Game.trumpets[0].transform.localEulerAngles.z, 130f, 140f);
		Assert.InRange(Game.trumpets[1].transform.localEulerAngles.z, 30f, 40f);
		Pulses(Sample(0.5f, () => Game.trumpets[1].transform.localScale.x), 0.8f, 1.3f);
		Pulses(Sample(2f, () => Game.continueButton.transform.localScale.x), 0.95f, 1.05f);

		// Continue closes the hatches and lowers the lions; the old level's bullets end 5 s after
		// their last shot and the new guns make their own.
		Do("tap Continue");
		Assert.Equal(new[] { 11, 11 }, new[] { left.hatchPhysics.layer, right.hatchPhysics.layer });
		Assert.Equal(lionRest, lion.position.y);
		Do("wait 5.5");
		Assert.All(bullets, b => Assert.True(b == null));
		Assert.Equal(2, All("bullet(Clone)").Length);
		// Right of the middle the sun dimmed the light, and it wrapped to the left edge.
		Assert.True(sun.directionalLight.color.r < brightest);
		Assert.True(sun.transform.position.x < 0f);
	}

	[Fact]
	public void ChandelierCrateAndPolesPostHardOrSoftSoundsByImpactSpeed()
	{
		Launch();
		Player.matchLevel = 5;
		SaveLoad.Save();
		for (int i = 0; i < 10 && Named("Box(Clone)") == null; i++)
		{
			Launch();
		}
		Func<List<string>> sounds = SoundsFromNow();
		foreach (string target in new[] { "Chandelier", "Box(Clone)", "GoalPoleLeft" })
		{
			foreach (string speed in new[] { "251", "201", "51", "50" })
			{
				Do("contact " + target + " Football(Clone) " + speed);
			}
		}
		Assert.Equal(new[] {
			"Chandelier/Hard", "Chandelier/Soft", "Chandelier/Soft",
			"Wooden Crate/Hard", "Wooden Crate/Soft", "Wooden Crate/Soft",
			"Pole/Hard", "Pole/Hard", "Pole/Soft"
		}, sounds().Where(s => s.StartsWith("Chandelier") || s.StartsWith("Wooden Crate") || s.StartsWith("Pole")));
	}

	/// <summary>Launches on that screen and device, starts an arcade match and reads the layout.</summary>
	float[] Layout(int width, int height, string deviceModel, bool useIPhoneXLayout)
	{
		Screen.width = width;
		Screen.height = height;
		Launch(deviceModel, useIPhoneXLayout);
		RectTransform safeArea = (RectTransform)Named("SafeArea").transform;
		List<float> layout = new List<float> {
			Camera.main.orthographicSize, Menu.bigKing.transform.localScale.x, safeArea.offsetMin.x, safeArea.offsetMin.y,
			safeArea.offsetMax.x, Named("Social").transform.position.x - width / 2f, Named("Logo").transform.localScale.x
		};
		// From stage 2 on there is no tutorial, so the ball spawns where the match start put it.
		Player.matchLevel = 1;
		Do("tap Arcade", "wait 1", "tap Play");
		// The plank comes down in steps of 10 and stops at the first step below its target.
		layout.Add(Sample(3f, () => Game.plankBehaviour == null ? 190f : Game.plankBehaviour.transform.position.y).Min());
		layout.Add(Game.level.transform.position.y);
		layout.Add(Game.ball.transform.position.y);
		return layout.Select(v => (float)Math.Round(v, 2)).ToArray();
	}

	[Fact]
	public void CameraKingPlankBallLevelAndSafeZonesFollowTheScreenAndTheDevice()
	{
		// camera, big king, safe zone left, bottom, right, Social moved by, logo, plank, level, ball.
		// A 4:3 screen sets camera, king and plank even on the iPhone X model; the movers, scalers
		// and safe zones follow useIPhoneXLayout.
		Assert.Equal(new[] { 120f, 1.15f, 0f, 0f, 0f, 0f, 1f, 90f, 20f, 40f }, Layout(1024, 768, "iPhone10,3", false));
		Assert.Equal(new[] { 80f, 0.8f, 132f, 63f, -132f, 40f, 0.8f, 50f, 20f, 40f }, Layout(2436, 1125, "iPhone10,3", true));
		Assert.Equal(new[] { 99f, 1f, 0f, 0f, 0f, 0f, 1f, 70f, 0f, 60f }, Layout(1920, 1080, string.Empty, false));
	}

	[Fact]
	public void TheDebugSoundKeysSwitchMixesStopTheMusicAndPostTheirEvents()
	{
		Launch();
		Do("key P");
		Assert.Equal("MenuMix", AudioMixerSnapshot.current.name);
		Do("key O");
		Assert.Equal("FightMix", AudioMixerSnapshot.current.name);
		Assert.False(Menu.MenuMusicComponent.IsStopped);
		Do("key I");
		Assert.True(Menu.FightMusicComponentRandom.IsStopped && Menu.MenuMusicComponent.IsStopped);

		// Two players: no AI jumps among the sounds.
		Do("tap 2 Players", "wait 5");
		Func<List<string>> sounds = SoundsFromNow();
		foreach (string key in new[] { "P", "O", "I", "U", "Y", "T", "G", "H", "J", "K", "L" })
		{
			Do("key " + key);
		}
		Assert.Equal(new[] {
			"Menu/Tap", "Trapdoor", "VO/King/Positive", "Fool/Burn", "VO/King/Info", "King/Laugh", "Hit/Kick",
			"Player/Jump", "Score/Left", "Score/Right", "Chandelier/Hard", "Wooden Crate/Hard"
		}, sounds());
	}
}
