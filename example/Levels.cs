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

	static void Story() { }
	static void Brawl(bool follow) { }
}
