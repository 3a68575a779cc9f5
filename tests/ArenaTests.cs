using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

/// <summary>Arena life, the device layout and the debug sound keys.</summary>
public class ArenaTests : GameTest
{
	/// <summary>A paused animation shows its first frame; a running one moves on from it.</summary>
	static bool Running(BasicAnimation animation)
	{
		return animation.spriteObj.GetComponent<SpriteRenderer>().sprite != animation.sprites[0];
	}

	static GameObject[] All(string name)
	{
		return EngineLoop.SceneObjects().Where(o => o.name == name).ToArray();
	}

	/// <summary>Runs frame by frame for that many seconds and reads a value after each frame.</summary>
	T[] Sample<T>(float seconds, Func<T> read)
	{
		List<T> values = new List<T>();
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
		Assert.InRange(figureRuns.Min(), 10f, 10.2f);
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

		Do("tap Arcade", "wait 0.5");
		Transform play = Named("Play").transform;
		Pulses(Sample(2f, () => play.localScale.x), 0.95f, 1.05f);
		Do("tap Next", "wait 0.5");
		Assert.Equal(Vector3.one, play.localScale);

		Do("tap Previous", "tap Play", "wait 4", "tap CloseTutorial", "wait 2");
		Assert.Equal(Debug.isDebugBuild ? "FPS: 60" : string.Empty, Named("FPS").GetComponent<Text>().text);
		// The glove counts only while the fool stays in its corner, punches after 3 s and pushes
		// only while out.
		Rigidbody2D ball = Game.ball.GetComponent<Rigidbody2D>();
		GameObject glove = Named("Glove");
		float rest = glove.transform.position.x;
		Do("contact Football(Clone) BoxingGlove", "wait 2", "part Football(Clone) BoxingGlove", "wait 2");
		Assert.Equal(rest, glove.transform.position.x);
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

		// After a goal's laugh the king looks to the ball's side; its confetti end by themselves.
		KingBehaviour king = Named("king_front").GetComponent<KingBehaviour>();
		Do("contact Football(Clone) GoalRight", "wait 1");
		Game.ball.transform.position = new Vector3(-50f, 60f, 0f);
		Assert.Contains(true, Sample(1.5f, () => Running(king.animations[1])));
		Game.ball.transform.position = new Vector3(50f, 60f, 0f);
		Assert.Contains(true, Sample(0.3f, () => Running(king.animations[2])));
		Assert.DoesNotContain(true, Sample(0.3f, () => Running(king.animations[1])));
		Do("wait 4");
		Assert.Null(Named("ConfetteExplosion(Clone)"));

		// The third goal: the winner's lions pop up, then the trumpets spin to their angle and pulse.
		HatchController right = Game.executionerController.hatchControllerRight;
		Transform lion = right.lionAnims[0].transform;
		float lionRest = lion.position.y;
		Do("contact Football(Clone) GoalRight", "wait 1", "contact Football(Clone) GoalRight", "wait 2.1");
		Assert.True(Sample(0.5f, () => lion.position.y).Max() > lionRest);
		Do("wait 2");
		Assert.InRange(Game.trumpets[0].transform.localEulerAngles.z, 130f, 140f);
		Assert.InRange(Game.trumpets[1].transform.localEulerAngles.z, 30f, 40f);
		Pulses(Sample(0.5f, () => Game.trumpets[1].transform.localScale.x), 0.8f, 1.3f);

		// Continue lowers the lions; the old level's bullets end 5 s after their last shot and the
		// new guns make their own.
		Do("tap Continue");
		Assert.Equal(lionRest, lion.position.y);
		Do("wait 5.5");
		Assert.All(bullets, b => Assert.True(b == null));
		Assert.Equal(2, All("bullet(Clone)").Length);
		// Right of the middle the sun dimmed the light, and it wrapped to the left edge.
		Assert.True(sun.directionalLight.color.r < brightest);
		Assert.True(sun.transform.position.x < 0f);
	}

	[Fact]
	public void ImpactsPostHardOrSoftSoundsBySpeedAndWeapon()
	{
		Launch();
		Player.matchLevel = 5;
		SaveLoad.Save();
		for (int i = 0; i < 10 && Named("Box(Clone)") == null; i++)
		{
			Launch();
		}
		Func<List<string>> sounds = SoundsFromNow();
		foreach (string target in new[] { "Chandelier 251", "Box(Clone) 251", "GoalPoleLeft 201", "barbarian(Clone)/ShoulderRight/Weapon 351" })
		{
			string[] parts = target.Split(' ');
			foreach (string speed in new[] { parts[1], "121", "50" })
			{
				Do("contact " + parts[0] + " Football(Clone) " + speed);
			}
		}
		// The barbarian's hand axe sounds as a fast blade; a weapon under 121 makes no sound.
		Assert.Equal(new[] {
			"Chandelier/Hard", "Chandelier/Soft", "Wooden Crate/Hard", "Wooden Crate/Soft",
			"Pole/Hard", "Pole/Soft", "Hit/Fast Blade/Hard", "Hit/Fast Blade/Soft"
		}, sounds().Where(s => s.StartsWith("Chandelier/") || s.StartsWith("Wooden Crate") || s.StartsWith("Pole") || s.StartsWith("Hit/")));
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
