using UnityEngine;

public static partial class Scenes
{
	static readonly Color[] colours = { new Color(0.8f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.8f), new Color(0.2f, 0.7f, 0.3f), new Color(0.8f, 0.7f, 0.2f) };

	static GameObject Part(string name, Transform parent, float x, float y, float z, float sx, float sy, float sz, string tag)
	{
		GameObject part = Block(name, x, y, z, sx, sy, sz, parent);
		part.tag = tag;
		part.AddComponent<Rigidbody>().isKinematic = true;
		return part;
	}

	// A ragdoll laid out as Player and CharacterIdentity look it up: hips, with the chest (head,
	// arms, targetFinder), stomach, groin, legs and ball under it. Player finds the stomach under
	// the hips, CharacterIdentity under the chest.
	static GameObject Ragdoll(string name, float x, float z, bool stomachOnChest)
	{
		GameObject root = Make(name, x, 0, z);
		root.AddComponent<Renderer>();
		Transform hips = Part("hips", root.transform, x, 1, z, 0.4f, 0.2f, 0.3f, "Body Part").transform;
		Transform chest = Part("chest", hips, x, 1.4f, z, 0.5f, 0.5f, 0.3f, "Body Part").transform;
		Part("head", chest, x, 1.9f, z, 0.35f, 0.35f, 0.35f, "Body Part (Weak Point)");
		foreach (string side in new[] { "left", "right" }) {
			float sx = side == "left" ? x - 0.4f : x + 0.4f;
			Transform arm = Part(side + "Arm", chest, sx, 1.5f, z, 0.15f, 0.3f, 0.15f, "Body Part").transform;
			Transform forarm = Part(side + "Forarm", arm, sx, 1.15f, z, 0.12f, 0.3f, 0.12f, "Body Part").transform;
			Part(side + "Hand", forarm, sx, 0.9f, z, 0.12f, 0.12f, 0.12f, "Body Part");
			float lx = side == "left" ? x - 0.12f : x + 0.12f;
			Transform thigh = Part(side + "Thigh", hips, lx, 0.65f, z, 0.15f, 0.35f, 0.15f, "Body Part").transform;
			Part(side + "Leg", thigh, lx, 0.25f, z, 0.12f, 0.4f, 0.12f, "Body Part");
		}
		Part("stomach", stomachOnChest ? chest : hips, x, 1.1f, z + 0.1f, 0.3f, 0.15f, 0.1f, "Body Part (Weak Point)");
		Part("groin", hips, x, 0.85f, z + 0.1f, 0.15f, 0.1f, 0.1f, "Body Part (Weak Point)");
		GameObject ball = Make("ball", x, 0.15f, z);
		ball.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		ball.transform.parent = hips;
		ball.AddComponent<Renderer>();
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<Rigidbody>().isKinematic = true;
		SphereCollider finder = Make("targetFinder", x, 1.4f, z + 0.6f, chest).AddComponent<SphereCollider>();
		finder.isTrigger = true;
		finder.radius = 1;
		return root;
	}

	static void Ground() { Block("Ground", 0, -0.5f, 0, 40, 1, 40); }

	// The battle level: up to four fighters of Player.cs, lives kept by the Scene Manager.
	static void Battle()
	{
		Camera camera = MainCamera(0, 4, -8);
		camera.gameObject.AddComponent<SceneCamera>().offset = new Vector3(0, 6, -10);
		GameObject managerObject = Make("Scene Manager", 0, 0, 0);
		managerObject.tag = "Scene Manager";
		SceneManager manager = managerObject.AddComponent<SceneManager>();
		manager.levelList = new[] { "Battle", "Brawl", "Story" };
		manager.guiFont = new Font { name = "score font" };
		manager.guiEndFont = new Font { name = "end font" };
		manager.music = managerObject.AddComponent<AudioSource>();
		Ground();
		for (int i = 0; i < 4; i++) {
			GameObject fighter = Ragdoll("Fighter " + i, i * 2 - 3, 0, false);
			Player player = fighter.AddComponent<Player>();
			player.player = i;
			player.actorColor = colours[i];
			fighter.AddComponent<PunchAndGrab>();
			fighter.AddComponent<CharacterHealth>();
			fighter.transform.Find("hips/chest/targetFinder").gameObject.AddComponent<Targeting>();
		}
		GameObject crate = Block("Crate", -3, 0.5f, 1.2f, 0.6f, 0.6f, 0.6f);
		crate.tag = "Prop";
		crate.AddComponent<Rigidbody>();
	}

	// A ragdoll laid out as PlayerController and MobController look it up: every part under "skin",
	// each with its own body and the relay that passes its contacts to the root.
	static GameObject SkinRagdoll<Relay>(string name, float x, float z, GameObject healthBar) where Relay : Component
	{
		GameObject root = Make(name, x, 0, z);
		Transform skin = Make("skin", x, 0, z, root.transform).transform;
		skin.gameObject.AddComponent<Renderer>();
		string[] names = { "head", "torso_upper", "torso_lower", "left_arm_upper", "left_arm_lower", "left_arm_lower_hand", "left_arm_lower_fingers",
			"right_arm_upper", "right_arm_lower", "right_arm_lower_hand", "right_arm_lower_fingers", "left_leg_upper", "left_leg_lower", "right_leg_upper", "right_leg_lower" };
		float[,] at = { { 0, 1.9f }, { 0, 1.45f }, { 0, 1.05f }, { -0.4f, 1.5f }, { -0.4f, 1.15f }, { -0.4f, 0.9f }, { -0.4f, 0.78f },
			{ 0.4f, 1.5f }, { 0.4f, 1.15f }, { 0.4f, 0.9f }, { 0.4f, 0.78f }, { -0.12f, 0.65f }, { -0.12f, 0.25f }, { 0.12f, 0.65f }, { 0.12f, 0.25f } };
		for (int i = 0; i < names.Length; i++) {
			float size = i == 0 ? 0.35f : i < 3 ? 0.45f : 0.12f;
			GameObject part = Part(names[i], skin, x + at[i, 0], at[i, 1], z, size, i > 2 && !names[i].Contains("hand") && !names[i].Contains("fingers") ? 0.35f : size, size, "Untagged");
			part.rigidbody.isKinematic = false;
			part.AddComponent<Relay>();
		}
		GameObject ball = Make("ball", x, 0.15f, z);
		ball.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		ball.transform.parent = skin;
		ball.AddComponent<Renderer>();
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<Relay>();
		skin.Find("head").tag = "Target";
		return root;
	}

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
		GameObject pool = Block("Pool", -8, 0.25f, -6, 4, 0.5f, 4);
		pool.tag = "Water";
		pool.collider.isTrigger = true;
		GameObject healthBar = HealthBarPrefab();
		for (int i = 0; i < 3; i++) {
			GameObject fighter = SkinRagdoll<CollisionCheck>("Brawler " + i, i * 4 - 2, 0, healthBar);
			fighter.tag = "Player";
			PlayerController controller = fighter.AddComponent<PlayerController>();
			controller.playerNumber = i;
			controller.healthBarPrefab = healthBar;
			controller.hurtSound = Clip("hurt", 0.3f);
			foreach (string foot in new[] { "left_leg_lower", "right_leg_lower" }) fighter.transform.Find("skin/" + foot).gameObject.AddComponent<GroundCheck>();
			foreach (string hand in new[] { "left_arm_lower_hand", "left_arm_lower_fingers", "right_arm_lower_hand", "right_arm_lower_fingers" })
				fighter.transform.Find("skin/" + hand).gameObject.AddComponent<Grab>();
		}
		GameObject mob = SkinRagdoll<MobCollisionCheck>("Mob", 0, -3, healthBar);
		mob.tag = "Mob";
		GameObject agent = Make("agent", 0, 1.45f, -3, mob.transform);
		agent.AddComponent<NavMeshAgent>();
		agent.AddComponent<MobAgentController>();
		MobController mobController = mob.AddComponent<MobController>();
		mobController.mobNumber = 1;
		mobController.healthBarPrefab = healthBar;
		Block("Dummy", -2, 1.4f, 1.5f, 0.5f, 0.5f, 0.5f).tag = "Target";
		Block("Post", 2, 1, 4, 0.3f, 2, 0.3f).tag = "Target";
	}

	static void Story() { }
}
