/*
 * Builds the objects of the Battle, Brawl and Story levels and the ragdolls they use, with Make
 * and Block from the other half of this partial class doing the placing and scaling. Ragdoll,
 * SkinRagdoll and Model each lay a body out under fixed child names. The level code here and the
 * scripts it adds reach parts by paths such as "hips/chest/targetFinder", so renaming or
 * reparenting a part breaks those lookups. Positions passed down are world positions, because Make
 * sets the parent before the position. Each level method builds one whole scene when the engine
 * runs it as that scene's build action.
 */
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// One colour per player number. Battle uses indexes 0 to 3, Character only 1 and 2, and
	/// LevelManager copies the array for the score text; a player number of 4 or more throws
	/// IndexOutOfRangeException.
	/// </summary>
	static readonly Color[] colours = { new Color(0.8f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.8f), new Color(0.2f, 0.7f, 0.3f), new Color(0.8f, 0.7f, 0.2f) };

	// A body part at unit scale, its box size in its collider, so scaling it keeps its proportions.
	static GameObject Part(string name, Transform parent, float x, float y, float z, float sx, float sy, float sz, string tag)
	{
		GameObject part = Make(name, x, y, z, parent);
		part.AddComponent<Renderer>();
		part.AddComponent<BoxCollider>().size = new Vector3(sx, sy, sz);
		part.tag = tag;
		// Kinematic, so the part holds where it was placed; SkinRagdoll switches this off for its
		// parts.
		part.AddComponent<Rigidbody>().isKinematic = true;
		return part;
	}

	// A ragdoll laid out as Player and CharacterIdentity look it up: hips, with the chest (head,
	// arms, targetFinder), stomach, groin, legs and ball under it. Player finds the stomach under
	// the hips, CharacterIdentity under the chest; the newest generation's parts relay their contacts
	// through CharacterCollision, and are tagged "Target" when FemurSceneManager is to sort them.
	static GameObject Ragdoll(string name, float x, float z, bool newest, bool toSort = false)
	{
		GameObject root = Make(name, x, 0, z);
		root.AddComponent<Renderer>();
		// A local function, so every part shares the caller's newest and toSort: toSort replaces
		// each tag, weak points included, with "Target", and newest adds the contact relay.
		GameObject BodyPart(string partName, Transform parent, float px, float py, float pz, float sx, float sy, float sz, string tag)
		{
			GameObject part = Part(partName, parent, px, py, pz, sx, sy, sz, toSort ? "Target" : tag);
			if (newest) part.AddComponent<CharacterCollision>();
			return part;
		}
		// Heights are measured from the floor at y 0: hips at 1, chest at 1.4, head at 1.9, hands
		// at 0.9 and lower legs at 0.25.
		Transform hips = BodyPart("hips", root.transform, x, 1, z, 0.4f, 0.2f, 0.3f, "Body Part").transform;
		Transform chest = BodyPart("chest", hips, x, 1.4f, z, 0.5f, 0.5f, 0.3f, "Body Part").transform;
		Transform head = BodyPart("head", chest, x, 1.9f, z, 0.35f, 0.35f, 0.35f, "Body Part (Weak Point)").transform;
		Make("eyes", x, 1.95f, z + 0.15f, head).AddComponent<Renderer>();
		foreach (string side in new[] { "left", "right" }) {
			// Arms sit 0.4 either side of the centre; for Fighter 0 at x -3 that is -3.4 on the
			// left and -2.6 on the right.
			float sx = side == "left" ? x - 0.4f : x + 0.4f;
			Transform arm = BodyPart(side + "Arm", chest, sx, 1.5f, z, 0.15f, 0.3f, 0.15f, "Body Part").transform;
			Transform forarm = BodyPart(side + "Forarm", arm, sx, 1.15f, z, 0.12f, 0.3f, 0.12f, "Body Part").transform;
			BodyPart(side + "Hand", forarm, sx, 0.9f, z, 0.12f, 0.12f, 0.12f, "Body Part");
			// Legs sit closer in, 0.12 either side, and hang from the hips rather than the chest.
			float lx = side == "left" ? x - 0.12f : x + 0.12f;
			Transform thigh = BodyPart(side + "Thigh", hips, lx, 0.65f, z, 0.15f, 0.35f, 0.15f, "Body Part").transform;
			BodyPart(side + "Leg", thigh, lx, 0.25f, z, 0.12f, 0.4f, 0.12f, "Body Part");
		}
		BodyPart("stomach", newest ? chest : hips, x, 1.1f, z + 0.1f, 0.3f, 0.15f, 0.1f, "Body Part (Weak Point)");
		BodyPart("groin", hips, x, 0.85f, z + 0.1f, 0.15f, 0.1f, 0.1f, "Body Part (Weak Point)");
		// The ball is made with Make, not BodyPart, so no tag is set on it even when toSort is
		// true. Its size comes from the collider radius, not from the scale.
		GameObject ball = Make("ball", x, 0.15f, z, hips);
		ball.AddComponent<Renderer>();
		ball.AddComponent<SphereCollider>().radius = 0.2f;
		ball.AddComponent<Rigidbody>().isKinematic = true;
		if (newest) ball.AddComponent<CharacterCollision>();
		// Sits 0.6 ahead of the chest on z with a trigger radius of 1. Battle and Character reach
		// it as "hips/chest/targetFinder", so its name and parent must stay.
		SphereCollider finder = Make("targetFinder", x, 1.4f, z + 0.6f, chest).AddComponent<SphereCollider>();
		finder.isTrigger = true;
		finder.radius = 1;
		return root;
	}

	/// <summary>
	/// Centred at y -0.5 and 1 thick, so its top is the floor at y 0, 40 by 40 around the origin.
	/// </summary>
	static void Ground() { Block("Ground", 0, -0.5f, 0, 40, 1, 40); }

	// The battle level: up to four fighters of Player.cs, lives kept by the Scene Manager.
	static void Battle()
	{
		Camera camera = MainCamera(0, 4, -8);
		camera.gameObject.AddComponent<SceneCamera>().offset = new Vector3(0, 6, -10);
		LevelManager();
		Ground();
		for (int i = 0; i < 4; i++) {
			// x = i * 2 - 3 spreads the four fighters at -3, -1, 1 and 3 on z 0. Because newest is
			// false they get the older layout, with the stomach under the hips and no contact
			// relays.
			GameObject fighter = Ragdoll("Fighter " + i, i * 2 - 3, 0, false);
			Player player = fighter.AddComponent<Player>();
			// The same index picks the fighter's colour from colours.
			player.player = i;
			player.actorColor = colours[i];
			fighter.AddComponent<PunchAndGrab>();
			fighter.AddComponent<CharacterHealth>();
			fighter.transform.Find("hips/chest/targetFinder").gameObject.AddComponent<Targeting>();
		}
		// A centre at 0.5 and a height of 0.6 put its bottom 0.2 above the floor; unlike the
		// ragdoll parts, its body is not set kinematic.
		GameObject crate = Block("Crate", -3, 0.5f, 1.2f, 0.6f, 0.6f, 0.6f);
		crate.tag = "Prop";
		crate.AddComponent<Rigidbody>();
		// Player 0 starts the round gripping a bar with its left hand.
		GameObject bar = Block("Bar", -3.4f, 0.75f, 0.2f, 0.1f, 0.1f, 1);
		bar.AddComponent<Rigidbody>();
		// Engine.Find matches the root by name and then walks the rest of the path, which must
		// follow the names Ragdoll gives.
		GameObject hand = Engine.Find("Fighter 0").transform.Find("hips/chest/leftArm/leftForarm/leftHand").gameObject;
		// The hinge ties the kinematic hand to the bar's body; leftGrab is set just after it so
		// that Player's flag agrees with the joint.
		hand.AddComponent<HingeJoint>().connectedBody = bar.rigidbody;
		Engine.Find("Fighter 0").GetComponent<Player>().leftGrab = true;
	}

	// A ragdoll laid out as PlayerController and MobController look it up: every part under "skin",
	// each with its own body and the relay that passes its contacts to the root.
	static GameObject SkinRagdoll<Relay>(string name, float x, float z) where Relay : Component
	{
		GameObject root = Make(name, x, 0, z);
		Transform skin = Make("skin", x, 0, z, root.transform).transform;
		skin.gameObject.AddComponent<Renderer>();
		// names and at are parallel: row i of at gives part i its x offset from the body's centre
		// and its height, so a part added to one needs a matching row in the other.
		string[] names = { "head", "torso_upper", "torso_lower", "left_arm_upper", "left_arm_lower", "left_arm_lower_hand", "left_arm_lower_fingers",
			"right_arm_upper", "right_arm_lower", "right_arm_lower_hand", "right_arm_lower_fingers", "left_leg_upper", "left_leg_lower", "right_leg_upper", "right_leg_lower" };
		float[,] at = { { 0, 1.9f }, { 0, 1.45f }, { 0, 1.05f }, { -0.4f, 1.5f }, { -0.4f, 1.15f }, { -0.4f, 0.9f }, { -0.4f, 0.78f },
			{ 0.4f, 1.5f }, { 0.4f, 1.15f }, { 0.4f, 0.9f }, { 0.4f, 0.78f }, { -0.12f, 0.65f }, { -0.12f, 0.25f }, { 0.12f, 0.65f }, { 0.12f, 0.25f } };
		for (int i = 0; i < names.Length; i++) {
			// Index 0, the head, is 0.35; indexes 1 and 2, the torso halves, are 0.45; every later
			// part is 0.12.
			float size = i == 0 ? 0.35f : i < 3 ? 0.45f : 0.12f;
			// Limb segments past the torso are stretched to 0.35 tall while hands and fingers stay
			// cubes. For example, left_arm_upper is 0.12 by 0.35 by 0.12, left_arm_lower_hand is
			// 0.12 on every side, and torso_upper is 0.45 on every side.
			GameObject part = Part(names[i], skin, x + at[i, 0], at[i, 1], z, size, i > 2 && !names[i].Contains("hand") && !names[i].Contains("fingers") ? 0.35f : size, size, "Untagged");
			// Part made the body kinematic; these parts are freed so that physics moves them.
			part.rigidbody.isKinematic = false;
			// The caller picks the relay type: CollisionCheck for the brawlers, MobCollisionCheck
			// for the mob.
			part.AddComponent<Relay>();
		}
		// Made without a parent and moved under skin after scaling, so, unlike Ragdoll's ball, its
		// size comes from a 0.4 scale on a sphere collider left at its default radius.
		GameObject ball = Make("ball", x, 0.15f, z);
		ball.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		ball.transform.parent = skin;
		ball.AddComponent<Renderer>();
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<Relay>();
		// Only the head is tagged "Target"; every other part keeps the "Untagged" that Part gave
		// it.
		skin.Find("head").tag = "Target";
		return root;
	}

	/// <summary>
	/// Made inactive so that it serves as a template; Brawl hands this one object to every brawler
	/// and to the mob.
	/// </summary>
	static GameObject HealthBarPrefab()
	{
		GameObject bar = Make("Health Bar", 0, 0, 0);
		bar.AddComponent<Renderer>();
		bar.SetActive(false);
		return bar;
	}

	// The level of PlayerController.cs: three fighters, a mob, targets and a pool; the camera is
	// OldCameraController with a trigger zone, or CameraController ("Brawl Follow").
	static void Brawl(bool follow)
	{
		Camera camera = MainCamera(0, 4, -8);
		// With follow, the camera is a following CameraController and no zone is built. Otherwise
		// it is OldCameraController, plus a trigger zone at x 10 that carries a closer offset and
		// a zoom of 2.
		if (follow) {
			CameraController controller = camera.gameObject.AddComponent<CameraController>();
			controller.offset = new Vector3(0, 6, -10);
			controller.follow = true;
		}
		else {
			camera.gameObject.AddComponent<OldCameraController>().offset = new Vector3(0, 6, -10);
			GameObject zone = Block("Camera Zone", 10, 1, 0, 4, 4, 4);
			zone.collider.isTrigger = true;
			OldCameraTriggerZone trigger = zone.AddComponent<OldCameraTriggerZone>();
			trigger.offset = new Vector3(0, 3, -5);
			trigger.zoom = 2;
		}
		Ground();
		// A centre at 0.25 and a thickness of 0.5 make the pool fill y 0 to 0.5 on the floor; as a
		// trigger tagged "Water", it overlaps bodies rather than blocking them.
		GameObject pool = Block("Pool", -8, 0.25f, -6, 4, 0.5f, 4);
		pool.tag = "Water";
		pool.collider.isTrigger = true;
		GameObject healthBar = HealthBarPrefab();
		for (int i = 0; i < 3; i++) {
			// x = i * 4 - 2 places the brawlers at -2, 2 and 6, all on z 0.
			GameObject fighter = SkinRagdoll<CollisionCheck>("Brawler " + i, i * 4 - 2, 0);
			fighter.tag = "Player";
			PlayerController controller = fighter.AddComponent<PlayerController>();
			controller.playerNumber = i;
			controller.healthBarPrefab = healthBar;
			controller.hurtSound = Clip("hurt", 0.3f);
			// Both lower legs get GroundCheck and all four hand and finger parts get Grab, found
			// through the "skin" level that SkinRagdoll puts every part under.
			foreach (string foot in new[] { "left_leg_lower", "right_leg_lower" }) fighter.transform.Find("skin/" + foot).gameObject.AddComponent<GroundCheck>();
			foreach (string hand in new[] { "left_arm_lower_hand", "left_arm_lower_fingers", "right_arm_lower_hand", "right_arm_lower_fingers" })
				fighter.transform.Find("skin/" + hand).gameObject.AddComponent<Grab>();
		}
		GameObject mob = SkinRagdoll<MobCollisionCheck>("Mob", 0, -3);
		mob.tag = "Mob";
		// The agent is a child of the mob, at torso_upper's height over the mob's own x 0, z -3.
		GameObject agent = Make("agent", 0, 1.45f, -3, mob.transform);
		agent.AddComponent<NavMeshAgent>();
		agent.AddComponent<MobAgentController>();
		MobController mobController = mob.AddComponent<MobController>();
		mobController.mobNumber = 1;
		mobController.healthBarPrefab = healthBar;
		Wind wind = Make("Wind", 0, 6, 0).AddComponent<Wind>();
		wind.windDirection = new Vector3(1, 0, 0);
		wind.min = 1;
		wind.max = 3;
		wind.triggerDelay = 2;
		for (int i = 0; i < 3; i++) {
			// Three blades at x 12, 12.5 and 13, each a trigger collider with a body.
			GameObject blade = Trigger("Grass", 12 + i * 0.5f, 0.5f, 4, 0.1f, 1, 0.1f);
			blade.AddComponent<Rigidbody>();
			blade.AddComponent<Grass>();
		}
		// Plain blocks with no body, tagged as targets.
		Block("Dummy", -2, 1.4f, 1.5f, 0.5f, 0.5f, 0.5f).tag = "Target";
		Block("Post", 2, 1, 4, 0.3f, 2, 0.3f).tag = "Target";
	}

	// A character of the newest generation. A scene's characters have their parts tagged "Target"
	// for FemurSceneManager to sort; a prefab's come sorted.
	static GameObject Character(string name, int player, float x, float z, bool prefab)
	{
		// prefab is the inverse of toSort: scene characters get every part tagged "Target", while
		// prefab copies keep their Body Part tags.
		GameObject root = Ragdoll(name, x, z, true, !prefab);
		CharacterIdentity identity = root.AddComponent<CharacterIdentity>();
		identity.player = player;
		// Story passes players 1 and 2, which take the second and third colours.
		identity.actorColor = colours[player];
		root.AddComponent<CharacterPlayer>();
		root.AddComponent<CharacterPhysics>();
		root.AddComponent<CharacterHealth>();
		// The same path as in Battle, but with CharacterTargeting in place of Targeting.
		root.transform.Find("hips/chest/targetFinder").gameObject.AddComponent<CharacterTargeting>();
		// Deactivated so that the prefab's scripts are neither awoken nor run, since the engine
		// awakes only objects that are active in the hierarchy.
		if (prefab) root.SetActive(false);
		return root;
	}

	// A plain model as FemurCreateCharacter finds it: parts with renderers only, and a target finder.
	static void Model(float x, float z)
	{
		// The model has renderers only, at Shape's fixed 0.2 scale with no colliders or bodies.
		// Unlike Ragdoll, it also has fingers under each hand.
		GameObject model = Make("Model", x, 0, z);
		model.AddComponent<Renderer>();
		Transform hips = Shape("hips", model.transform, x, 1, z);
		Transform chest = Shape("chest", hips, x, 1.4f, z);
		Shape("eyes", Shape("head", chest, x, 1.9f, z), x, 1.95f, z + 0.15f);
		Shape("stomach", chest, x, 1.1f, z + 0.1f);
		Shape("groin", hips, x, 0.85f, z + 0.1f);
		foreach (string side in new[] { "left", "right" }) {
			float sx = side == "left" ? x - 0.4f : x + 0.4f;
			// Nested calls run innermost first, so each arm exists before the forearm parented to
			// it, and each forearm before its hand.
			Transform hand = Shape(side + "Hand", Shape(side + "Forarm", Shape(side + "Arm", chest, sx, 1.5f, z), sx, 1.15f, z), sx, 0.9f, z);
			Shape(side + "Fingers", hand, sx, 0.8f, z);
			Shape(side + "Leg", Shape(side + "Thigh", hips, side == "left" ? x - 0.12f : x + 0.12f, 0.65f, z), side == "left" ? x - 0.12f : x + 0.12f, 0.25f, z);
		}
		// The radius is left at the collider's default, not the 1 that Ragdoll sets.
		SphereCollider finder = Make("targetFinder", x, 1.4f, z + 0.6f, chest).AddComponent<SphereCollider>();
		finder.isTrigger = true;
		finder.gameObject.AddComponent<CharacterTargeting>();
		model.AddComponent<FemurCreateCharacter>();
	}

	static Transform Shape(string name, Transform parent, float x, float y, float z)
	{
		GameObject shape = Make(name, x, y, z, parent);
		shape.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		shape.AddComponent<Renderer>();
		return shape.transform;
	}

	static GameObject Trigger(string name, float x, float y, float z, float sx, float sy, float sz)
	{
		GameObject zone = Block(name, x, y, z, sx, sy, sz);
		zone.collider.isTrigger = true;
		return zone;
	}

	/// <summary>
	/// A cube block with a body that is left non-kinematic.
	/// </summary>
	static GameObject Body(string name, float x, float y, float z, float size)
	{
		GameObject body = Block(name, x, y, z, size, size, size);
		body.AddComponent<Rigidbody>();
		return body;
	}

	// The story level: the newest characters, a rigged model, the level props and the pause menu,
	// made after the level manager so that its time stop holds. While hidden the menu holds the
	// time scale at 1, so "Story Sandbox" is the same level without it, for the time keys. The
	// model is rigged in the editor, so it comes before the manager sorts.
	static void Story(bool pauseMenu)
	{
		Model(0, 4);
		Make("Femur Scene Manager", 0, 0, 0).AddComponent<FemurSceneManager>();
		Camera camera = MainCamera(0, 4, -8);
		FemurCameraController follow = camera.gameObject.AddComponent<FemurCameraController>();
		follow.offset = new Vector3(0, 6, -10);
		// The camera zone is a trigger 4 on each side at z -10, giving a closer offset and a zoom
		// of 2.
		CameraTriggerZone cameraZone = Trigger("Camera Zone", 0, 1.4f, -10, 4, 4, 4).AddComponent<CameraTriggerZone>();
		cameraZone.offset = new Vector3(0, 3, -5);
		cameraZone.zoom = 2;
		Ground();
		Character("Player 1", 1, -3, 0, false);
		// Only Player 2 has scaleMe set.
		Character("Player 2", 2, 3, 0, false).GetComponent<CharacterIdentity>().scaleMe = true;
		Block("button", -6, 0.5f, 3, 0.4f, 0.4f, 0.4f).tag = "Target";
		Block("lever", -7, 0.5f, 3, 0.2f, 1, 0.2f).tag = "Target";
		// The crate is made with Body, so, unlike the button and the lever, it has a non-kinematic
		// body.
		Body("Crate", -5, 0.5f, 3, 0.6f).tag = "Target";

		Trigger("Kill Zone", -12, 1, 8, 3, 2, 3).AddComponent<KillZone>();
		Respawn respawn = Trigger("Respawn", 12, 1, 8, 3, 2, 3).AddComponent<Respawn>();
		// Respawn gets two inactive prefab characters whose parts keep their Body Part tags, with
		// spawn points set at those characters' own start positions, (-3, -4) and (3, -4).
		respawn.p1 = Character("Character 1", 1, -3, -4, true);
		respawn.p2 = Character("Character 2", 2, 3, -4, true);
		respawn.spawnPointA = Make("Spawn A", -3, 0, -4).transform;
		respawn.spawnPointB = Make("Spawn B", 3, 0, -4).transform;
		Trigger("Warp Zone", 0, 1, 16, 3, 2, 3).AddComponent<WarpZone>();
		Trigger("Water", -12, 0.5f, -8, 4, 1, 4).AddComponent<Water>().forceDirection = new Vector3(1, 0, 0);

		GameObject window = Block("Window", 8, 1.5f, 12, 2, 2, 0.1f);
		window.AddComponent<ParticleSystem>();
		window.AddComponent<AudioSource>();
		window.AddComponent<Window>().breakSound = new[] { Clip("glass break 1", 1), Clip("glass break 2", 1) };
		Body("Rock", 8, 1.5f, 10, 0.4f);
		Body("Spike", 10, 1.5f, 10, 0.4f).tag = "Harmful";
		GlassBreak glass = Block("Glass", -8, 1.5f, 12, 2, 2, 0.1f).AddComponent<GlassBreak>();
		glass.particleEffectA = Make("Glass Shards", -8, 1.5f, 12).AddComponent<ParticleSystem>();
		glass.particleEffectB = Make("Glass Dust", -8, 1.5f, 12).AddComponent<ParticleSystem>();
		Body("boneloaf", -8, 1.5f, 10, 0.5f);
		Make("Bomb", 0, 0.5f, -16).AddComponent<Boom>();
		Body("Barrel", 2, 0.5f, -16, 0.6f);
		Body("Far Barrel", 7, 0.5f, -16, 0.6f);
		GameObject lamp = Block("Lamp", 6, 3, -4, 0.3f, 0.3f, 0.3f);
		LightFlicker flicker = Make("Lights", 6, 3, -4).AddComponent<LightFlicker>();
		// The lamp block is both the flickering object and the holder of the Light that flickers.
		flicker.lightObject = new[] { lamp };
		flicker.lightEmitter = new[] { lamp.AddComponent<Light>() };
		// A block 0.02 thin lying just above the floor.
		Block("River", -4, 0.01f, -12, 4, 0.02f, 8).AddComponent<ScrollUVs>().scrollSpeedX = 0.5f;
		ScrollUVs clouds = Block("Clouds", 0, 12, 0, 20, 0.1f, 20).AddComponent<ScrollUVs>();
		clouds.scrollSpeedX = 0.2f;
		clouds.scrollSpeedY = 0.1f;
		clouds.random = true;

		if (pauseMenu) MenuButtons(false, new[] { "Resume", "Restart", "Exit to Menu", "Quit" },
			new[] { MenuController.Actions.ResumeGame, MenuController.Actions.RestartLevel, MenuController.Actions.ExitToMainMenu, MenuController.Actions.ExitToDesktop });
	}
}
