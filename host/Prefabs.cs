/*
 * Builds every prefab the game loads through Resources and registers each under its load path, so
 * lookups find them without asset files. Register walks the character list once, adding a player-1
 * and a player-2 fighter per name and four frame sprites for each fighter animation. It then adds
 * the ball, both levels, the items, the bullet, the plank holder and the confetti burst. Each
 * prefab goes to EngineLoop.BuildAsset as a builder method or lambda, not as a finished object.
 * The builders share the tables at the top and Build's helpers, and set the script fields that an
 * inspector would otherwise fill.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs that the game loads through Resources, built in code as the project's Resources
/// folder would hold them. Art is a blank placeholder sprite.
/// </summary>
public static class Prefabs
{
	/// <summary>Every character that the stage tables and the missions name.</summary>
	public static readonly string[] CharacterNames = {
		"knight", "skeleton", "peasant", "duke", "thief", "satyr", "princess", "troubadour", "samurai", "barbarian",
		"viking", "amazon", "pirate", "spartan", "centaur", "templar", "minotaur", "valkyrie", "golem", "serpent",
		"angel", "dreadlord", "werewolf", "champion"
	};

	/// <summary>
	/// Both loops below read this array, so adding a name here adds a BaseAnimation to every
	/// fighter body and registers that animation's four frame sprites.
	/// </summary>
	static readonly string[] FighterAnimations = { "idle", "walk", "jump", "attack", "kick", "damage" };

	/// <summary>
	/// Names missing here fall back to Fist in Character, for example peasant, duke or princess.
	/// Keys must match CharacterNames exactly, because the default string comparer is
	/// case-sensitive.
	/// </summary>
	static readonly Dictionary<string, WeaponController.WeaponTypes> Weapons = new Dictionary<string, WeaponController.WeaponTypes> {
		{ "knight", WeaponController.WeaponTypes.Sword }, { "templar", WeaponController.WeaponTypes.Sword },
		{ "champion", WeaponController.WeaponTypes.Sword }, { "samurai", WeaponController.WeaponTypes.Blade },
		{ "thief", WeaponController.WeaponTypes.Blade }, { "pirate", WeaponController.WeaponTypes.Blade },
		{ "satyr", WeaponController.WeaponTypes.Blade }, { "viking", WeaponController.WeaponTypes.HandAxe },
		{ "barbarian", WeaponController.WeaponTypes.HandAxe }, { "dreadlord", WeaponController.WeaponTypes.HandAxe },
		{ "golem", WeaponController.WeaponTypes.Mace }, { "minotaur", WeaponController.WeaponTypes.Mace },
		{ "troubadour", WeaponController.WeaponTypes.Mace }, { "skeleton", WeaponController.WeaponTypes.Mace },
	};

	public static void Register()
	{
		// With 24 names this adds 48 fighter prefabs and 24 × 6 × 4 = 576 frame sprites. Each
		// lambda captures name, and a foreach variable is fresh on every pass, so each builder
		// keeps its own character however late it runs.
		foreach (string name in CharacterNames)
		{
			Resources.Add("Characters/" + name, EngineLoop.BuildAsset(() => Character(name, 1)));
			Resources.Add("Characters/" + name + "2", EngineLoop.BuildAsset(() => Character(name, 2)));
			foreach (string animation in FighterAnimations)
			{
				// Indices 0 to 3 match the animationSize of 4 that Character gives every
				// BaseAnimation; for example, knight's attack yields
				// Images/Characters/knight-attack_0 through knight-attack_3.
				for (int i = 0; i < 4; i++)
				{
					string path = "Images/Characters/" + name + "-" + animation + "_" + i;
					Resources.Add(path, new Sprite(path));
				}
			}
		}
		Resources.Add("Balls/Football", EngineLoop.BuildAsset(Football));
		// Level1 puts the boxing glove trap in the left corner and Level2 puts it in the right;
		// Level shows what the flag changes.
		Resources.Add("Levels/Level1", EngineLoop.BuildAsset(() => Level("Level1", true)));
		Resources.Add("Levels/Level2", EngineLoop.BuildAsset(() => Level("Level2", false)));
		Resources.Add("Items/Box", EngineLoop.BuildAsset(Box));
		Resources.Add("Items/Barrel", EngineLoop.BuildAsset(() => Item("Barrel")));
		Resources.Add("Items/Table", EngineLoop.BuildAsset(() => Item("Table")));
		Resources.Add("Items/bullet", EngineLoop.BuildAsset(Bullet));
		Resources.Add("PlankHolder", EngineLoop.BuildAsset(PlankHolder));
		Resources.Add("ParticleEffects/ConfetteExplosion", EngineLoop.BuildAsset(ConfetteExplosion));
	}

	/// <summary>A fighter: NAME is player 1's (P1, on the left), NAME2 the opponent's (P2, on the right).</summary>
	static GameObject Character(string name, int player)
	{
		// Player 1 gets tag P1, start x -60 and hatch x -100. Player 2 gets tag P2, start x 60 and
		// hatch x 100. These hatch values match the HatchLeft and HatchRight that Scene places at
		// x -100 and 100.
		GameObject root = new GameObject(player == 1 ? name : name + "2");
		root.tag = "P" + player;
		root.layer = 10;
		root.AddComponent<Rigidbody2D>();
		root.AddComponent<Collider2D>();
		CharacterController controller = root.AddComponent<CharacterController>();
		controller.playerTag = "P" + player;
		controller.startingPosition = new Vector2(player == 1 ? -60f : 60f, -60f);
		controller.hatchPositionX = player == 1 ? -100f : 100f;
		// Only spartan gets an empty ID. Every other name gets the prefix followed by its
		// upper-case form, so knight ends in _KNIGHT.
		controller.androidLeaderboardID = name == "spartan" ? string.Empty : "YOUR_LEADERBOARD_ID_" + name.ToUpper();

		GameObject body = Build.Child("Body", root.transform);
		SpriteRenderer bodyRenderer = body.AddComponent<SpriteRenderer>();
		bodyRenderer.material = new Material("Sprites-Default");
		FrameAnimation frameAnimation = body.AddComponent<FrameAnimation>();
		frameAnimation.characterName = name;
		frameAnimation.image = body;
		frameAnimation.playerNumber = player;
		List<BaseAnimation> animations = new List<BaseAnimation>();
		foreach (string animation in FighterAnimations)
		{
			// Each animation is a separate BaseAnimation on the same body object, told apart only
			// by animationName. The array keeps the FighterAnimations order.
			BaseAnimation baseAnimation = body.AddComponent<BaseAnimation>();
			baseAnimation.animationName = animation;
			baseAnimation.animationSize = 4;
			animations.Add(baseAnimation);
		}
		frameAnimation.animations = animations.ToArray();
		controller.frameAnimation = frameAnimation;

		// The right-facing areas start active and the left-facing ones start inactive. Hit areas
		// are triggers; kick areas are solid colliders.
		controller.hitAreaRight = Area("HitAreaRight", root.transform, "HitArea", true, true);
		controller.hitAreaLeft = Area("HitAreaLeft", root.transform, "HitArea", true, false);
		controller.kickAreaRight = Area("KickAreaRight", root.transform, "KickArea", false, true);
		controller.kickAreaLeft = Area("KickAreaLeft", root.transform, "KickArea", false, false);

		List<HingeJoint2D> shoulders = new List<HingeJoint2D>();
		// Index 0 is the left shoulder and index 1 the right, so shoulderJoints keeps that order
		// and shoulders[1] below is the right arm.
		foreach (string side in new[] { "ShoulderLeft", "ShoulderRight" })
		{
			GameObject arm = Build.Child(side, root.transform);
			arm.AddComponent<SpriteRenderer>();
			arm.AddComponent<Rigidbody2D>();
			HingeJoint2D joint = arm.AddComponent<HingeJoint2D>();
			// Each shoulder hinge gets a motor of speed 500 with torque up to 10000, and has its
			// limits switched on.
			joint.motor = new JointMotor2D { motorSpeed = 500f, maxMotorTorque = 10000f };
			joint.useLimits = true;
			shoulders.Add(joint);
		}
		controller.shoulderJoints = shoulders.ToArray();

		GameObject weapon = Build.Child("Weapon", shoulders[1].transform);
		weapon.layer = 17;
		weapon.AddComponent<SpriteRenderer>();
		// Its own body, so that what it hits sees the weapon (layer 17) and not the shoulder.
		weapon.AddComponent<Rigidbody2D>();
		weapon.AddComponent<Collider2D>();
		WeaponController.WeaponTypes weaponType;
		// TryGetValue leaves Fist for any name that is not a key in Weapons.
		weapon.AddComponent<WeaponController>().weaponType = Weapons.TryGetValue(name, out weaponType) ? weaponType : WeaponController.WeaponTypes.Fist;

		controller.speechBubble = Build.Child("SpeechBubble", root.transform);
		// The bubble starts hidden with empty text; the controller holds references to both the
		// bubble and its text.
		controller.speechBubble.SetActive(false);
		controller.speechBubbleText = Build.Text("SpeechText", controller.speechBubble.transform, string.Empty);

		AIBehaviour ai = root.AddComponent<AIBehaviour>();
		ai.characterController = controller;
		// The heavy ones guard their goal; the rest chase the fool.
		ai.aiType = name == "golem" || name == "templar" ? AIBehaviour.AIType.Defender : AIBehaviour.AIType.Dog;
		return root;
	}

	/// <summary>
	/// trigger sets isTrigger on the area's collider, and active sets whether the area starts
	/// switched on.
	/// </summary>
	static GameObject Area(string name, Transform parent, string tag, bool trigger, bool active)
	{
		GameObject area = Build.Child(name, parent);
		area.tag = tag;
		area.AddComponent<Collider2D>().isTrigger = trigger;
		area.SetActive(active);
		return area;
	}

	static GameObject Football()
	{
		GameObject root = new GameObject("Football");
		root.tag = "Ball";
		root.layer = 9;
		root.transform.position = new Vector3(0f, 60f, 0f);
		root.AddComponent<SpriteRenderer>();
		root.AddComponent<Rigidbody2D>();
		root.AddComponent<Collider2D>();
		BallBehaviour ball = root.AddComponent<BallBehaviour>();
		// The start position equals the ball's own initial position, (0, 60); the alternative
		// layout starts 20 lower, at (0, 40).
		ball.startPosition = new Vector3(0f, 60f, 0f);
		ball.iPhoneXStartPosition = new Vector3(0f, 40f, 0f);

		ball.burnEffect = Build.Child("BurnEffect", root.transform);
		// The burn effect gets six blank frames on its own object and starts hidden.
		Build.Animation(ball.burnEffect, 6);
		ball.burnEffect.SetActive(false);
		ball.eyes = Build.Child("Eyes", root.transform).AddComponent<SpriteRenderer>();
		ball.confette = Build.Child("Confetti", root.transform).AddComponent<ParticleSystem>();

		// The hat has its own Rigidbody2D and the BallPart tag. Its Bell child carries only a
		// sprite.
		GameObject hat = Build.Child("Hat", root.transform);
		hat.tag = "BallPart";
		hat.AddComponent<SpriteRenderer>();
		hat.AddComponent<Rigidbody2D>();
		Build.Child("Bell", hat.transform).AddComponent<SpriteRenderer>();
		return root;
	}

	/// <summary>An arena: ground, goals and their poles, the chandelier, the boxing glove trap and two guns.</summary>
	static GameObject Level(string name, bool gloveOnLeft)
	{
		GameObject root = new GameObject(name);
		GameObject ground = Build.Child("Ground", root.transform, 0f, -90f);
		ground.tag = "Ground";
		ground.AddComponent<Collider2D>();

		// Side -1 builds the left goal at x -150 with its pole at x -140; side 1 builds the right
		// ones at 150 and 140. A goal scores for the player on the other side: the left goal for
		// 2, the right goal for 1.
		foreach (int side in new[] { -1, 1 })
		{
			GameObject goal = Build.Child(side < 0 ? "GoalLeft" : "GoalRight", root.transform, 150f * side, -50f);
			goal.AddComponent<Collider2D>().isTrigger = true;
			GoalBehaviour goalBehaviour = goal.AddComponent<GoalBehaviour>();
			goalBehaviour.scoringPlayer = side < 0 ? 2 : 1;
			goalBehaviour.easing = Build.PingPong();
			GameObject pole = Build.Child(side < 0 ? "GoalPoleLeft" : "GoalPoleRight", root.transform, 140f * side, -20f);
			pole.AddComponent<Collider2D>();
			pole.AddComponent<GoalPole>();
		}

		GameObject chandelier = Build.Child("Chandelier", root.transform, 0f, 110f);
		chandelier.AddComponent<SpriteRenderer>();
		chandelier.AddComponent<Rigidbody2D>();
		chandelier.AddComponent<Collider2D>();
		chandelier.AddComponent<ChandelierController>();

		// The right-corner glove moves the other way and its limits swap sides.
		GameObject boxing = Build.Child("BoxingGlove", root.transform, gloveOnLeft ? -130f : 130f, -70f);
		boxing.AddComponent<Collider2D>().isTrigger = true;
		BoxingBehaviour boxingBehaviour = boxing.AddComponent<BoxingBehaviour>();
		if (!gloveOnLeft)
		{
			boxingBehaviour.atLeftCorner = false;
			boxingBehaviour.gloveMinX = 139f;
			boxingBehaviour.gloveMaxX = 112f;
			boxingBehaviour.gloveMoveSpeed = -5f;
		}
		boxingBehaviour.glove = Build.Child("Glove", boxing.transform);
		boxingBehaviour.glove.AddComponent<SpriteRenderer>();
		boxingBehaviour.glove.AddComponent<Rigidbody2D>().isKinematic = true;
		boxingBehaviour.glove.AddComponent<Collider2D>();
		// forceDirection is 1 for the left-corner glove and -1 for the right-corner glove,
		// matching the sign of gloveMoveSpeed's flip above.
		boxingBehaviour.glove.AddComponent<GloveBehaviour>().forceDirection = gloveOnLeft ? 1f : -1f;
		boxingBehaviour.spring = Build.Child("Spring", boxing.transform);
		boxingBehaviour.spring.AddComponent<SpriteRenderer>();

		foreach (int side in new[] { -1, 1 })
		{
			// The guns stand at x -170 and 170, at height 40; only the right one is mirrored.
			GameObject gun = Build.Child(side < 0 ? "GunLeft" : "GunRight", root.transform, 170f * side, 40f);
			gun.AddComponent<SpriteRenderer>();
			gun.AddComponent<Rigidbody2D>();
			GunBehaviour gunBehaviour = gun.AddComponent<GunBehaviour>();
			gunBehaviour.mirrored = side > 0;
			gunBehaviour.smoke = Build.Child("Smoke", gun.transform).AddComponent<ParticleSystem>();
		}
		return root;
	}

	static GameObject Item(string name)
	{
		// Barrel and Table are exactly this plain item; Box builds on it.
		GameObject item = new GameObject(name);
		item.tag = "Item";
		item.layer = 13;
		item.AddComponent<SpriteRenderer>();
		item.AddComponent<Rigidbody2D>();
		item.AddComponent<Collider2D>();
		return item;
	}

	static GameObject Box()
	{
		GameObject box = Item("Box");
		GameObject back = Build.Child("Back", box.transform);
		back.AddComponent<SpriteRenderer>();
		// The crate's back sprite is a child object whose reference is handed to CrateBehaviour.
		box.AddComponent<CrateBehaviour>().back = back;
		return box;
	}

	static GameObject Bullet()
	{
		GameObject bullet = new GameObject("bullet");
		// The bullet shares layer 17 and a WeaponController with the fighters' weapons, and its
		// weapon type is fixed at Fist.
		bullet.layer = 17;
		bullet.AddComponent<SpriteRenderer>();
		bullet.AddComponent<Rigidbody2D>();
		bullet.AddComponent<Collider2D>();
		bullet.AddComponent<WeaponController>().weaponType = WeaponController.WeaponTypes.Fist;
		bullet.AddComponent<BulletBehaviour>();
		return bullet;
	}

	static GameObject PlankHolder()
	{
		GameObject holder = new GameObject("PlankHolder");
		// The holder sits at (0, 190), well above the ground at -90, and its text starts empty.
		holder.transform.position = new Vector3(0f, 190f, 0f);
		holder.AddComponent<SpriteRenderer>();
		holder.AddComponent<PlankBehaviour>().text = Build.Text("PlankText", holder.transform, string.Empty);
		return holder;
	}

	static GameObject ConfetteExplosion()
	{
		GameObject confetti = new GameObject("ConfetteExplosion");
		confetti.AddComponent<ParticleSystem>();
		confetti.AddComponent<AutoDestroy>();
		return confetti;
	}
}
