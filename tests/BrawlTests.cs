using UnityEngine;
using Xunit;

public class BrawlTests
{
	static PlayerController Fighter(string name) { return Play.Get<PlayerController>(name); }

	static GameObject FirstHealthBar() { return Engine.Objects().Find(go => go.name == "Health Bar(Clone)"); }

	// Runs frame by frame until the condition holds, at most the given frames.
	static bool Until(System.Func<bool> condition, int frames)
	{
		// The condition is checked before each frame, so no frame runs if it already holds; the
		// result is the check after the last frame.
		for (int i = 0; i < frames && !condition(); i++) Play.Do("run 1");
		return condition();
	}

	static string Striking(MobController mob)
	{
		// Left is checked first, so when both hands are harmful this gives "left".
		if (mob.leftArmLowerHand.tag == "Body Part (Harmful)") return "left";
		return mob.rightArmLowerHand.tag == "Body Part (Harmful)" ? "right" : null;
	}

	// Moves a part onto the Dummy target at a speed towards it, for one fixed step of contact.
	static void Hit(string part, float speed)
	{
		// Moving the part away and stopping it after the frame keeps the same contact from
		// counting again.
		Play.Do("move " + part + " -2 1.4 1.3", "push " + part + " 0 0 " + speed, "run 1", "move " + part + " -2 1.9 0", "push " + part + " 0 0 0");
	}

	[Fact]
	public void TheStickAndAGiveStatesWithTheirForcesAndTheFeetGiveGroundAndWater()
	{
		Play.Start("Brawl", "run 2");
		PlayerController fighter = Fighter("Player 0");
		Assert.True(fighter.onGround);
		Assert.Equal(PlayerController.state.standing, fighter.playerState);
		Play.Do("axis L_XAxis_1 1", "run 2");
		Assert.Equal(PlayerController.state.running, fighter.playerState);
		Assert.NotEqual(0f, fighter.ball.rigidbody.angularVelocity.magnitude);
		Play.Do("button A_1 1", "run 1");
		Assert.Equal(PlayerController.state.runningJump, fighter.playerState);
		Play.Do("run 1");
		Assert.True(fighter.torsoUpper.rigidbody.velocity.y > 400);
		// (-8, 0, -6) is in the water and (-2, 0, 0) is out of it.
		Play.Do("axis L_XAxis_1 0", "button A_1 0", "move Player 0 -8 0 -6", "run 2");
		Assert.True(fighter.inWater);
		Play.Do("move Player 0 -2 0 0", "run 2");
		Assert.False(fighter.inWater);
		// Two frames to a physics step: the jump waits for the step.
		Play.Start("Brawl", "fps 100", "run 3", "button A_1 1", "run 3");
		Assert.True(Fighter("Player 0").torsoUpper.rigidbody.velocity.y > 400);
	}

	[Fact]
	public void HitsCostHealthShowTheBarKnockOutAndHealthComesBack()
	{
		Play.Start("Brawl", "run 2");
		PlayerController fighter = Fighter("Player 0");
		Hit("Player 0/skin/head", 20);
		// A head hit at 20 takes 4 health without a knockout; 50 frames bring it back to 100 and
		// 110 more hide the bar.
		Assert.Equal(96f, fighter.health, 0);
		Assert.True(FirstHealthBar().renderer.enabled);
		Assert.Equal(PlayerController.state.standing, fighter.playerState);
		Play.Do("run 50");
		Assert.Equal(100f, fighter.health);
		Play.Do("run 110");
		Assert.False(FirstHealthBar().renderer.enabled);
		// At 60 the fighter is knocked out for 2 seconds, over within 150 frames.
		Hit("Player 0/skin/head", 60);
		Assert.Equal(PlayerController.state.unconscious, fighter.playerState);
		Assert.Equal(2f, fighter.knockoutTimer, 1);
		Play.Do("run 150");
		Assert.NotEqual(PlayerController.state.unconscious, fighter.playerState);
		// At 1000, health stops at 1 and the knockout time at 10.
		Hit("Player 0/skin/head", 1000);
		Assert.Equal(1f, fighter.health, 0);
		Assert.Equal(10f, fighter.knockoutTimer, 1);
	}

	[Fact]
	public void TheHeadIsHurtFromTenAndTheBodyFromFifteen()
	{
		Play.Start("Brawl", "run 2");
		PlayerController fighter = Fighter("Player 0");
		// The head takes no harm at 9 and some at 10; the arm none at 14 and some at 15.
		Hit("Player 0/skin/head", 9);
		Assert.Equal(100f, fighter.health);
		Hit("Player 0/skin/head", 10);
		Assert.True(fighter.health < 100);
		// Lets health return to 100 so the arm hit is measured from full.
		Play.Do("run 100");
		Hit("Player 0/skin/left_arm_upper", 14);
		Assert.Equal(100f, fighter.health);
		Hit("Player 0/skin/left_arm_upper", 15);
		Assert.True(fighter.health < 100);
	}

	[Fact]
	public void ATapPunchesTheNearestTargetInFrontAndAHoldGrabsWithALockedHinge()
	{
		// Held for 3 frames is a tap: a punch along +z, harmful 14 frames later and untagged 15
		// after that.
		Play.Start("Brawl", "run 2", "button LB_1 1", "run 3", "button LB_1 0", "run 14");
		GameObject hand = Play.Find("Player 0/skin/left_arm_lower_hand");
		Assert.Equal("Body Part (Harmful)", hand.tag);
		Assert.True(hand.rigidbody.velocity.z > 0);
		Play.Do("run 15");
		Assert.Equal("Untagged", hand.tag);
		// Held for 15 frames is a grab; the Dummy is moved into the hand to be caught.
		Play.Do("button LB_1 1", "run 15", "move Dummy -2.4 0.9 0", "run 1");
		HingeJoint hinge = hand.GetComponent<HingeJoint>();
		Assert.Equal(0f, hinge.limits.max);
		Assert.True(hinge.useLimits);
		Assert.Contains("Attaching to World", Play.Output);
		// Velocity is zeroed before each one-frame sample so it holds only that frame's pull; X
		// doubles it.
		hand.rigidbody.velocity = Vector3.zero;
		Play.Do("run 1");
		float pull = hand.rigidbody.velocity.y;
		hand.rigidbody.velocity = Vector3.zero;
		Play.Do("button X_1 1", "run 1");
		hand.rigidbody.velocity = Vector3.zero;
		Play.Do("run 1");
		Assert.Equal(pull * 2, hand.rigidbody.velocity.y, 3);
		Play.Do("button LB_1 0", "run 1");
		Assert.Null(hand.GetComponent<HingeJoint>());
	}

	[Fact]
	public void TheOldCameraFollowsZoomsTakesAZoneAndLeavesOnROrEscape()
	{
		Play.Start("Brawl", "run 50");
		OldCameraController camera = Play.Get<OldCameraController>("Main Camera");
		Assert.Equal(2f, camera.targetPosition.x, 3);
		Assert.Equal(4f / 6, camera.zoom, 3);
		Play.Do("move Player 0 -20 0 0", "move Player 1 4 0 0", "move Player 2 1 0 0", "run 1");
		// Spreading the players from x -20 to 4 takes the zoom from 4/6 to 15/6.
		Assert.Equal(15f / 6, camera.zoom, 3);
		// With all three between x 9 and 11, 200 frames give the zone's offset.
		Play.Do("move Player 0 9 0 0", "move Player 1 10 0 0", "move Player 2 11 0 0", "run 200");
		Assert.Equal(new Vector3(0, 3, -5), camera.offset);
		Play.Do("press r", "run 1");
		Assert.Equal(-2f, Play.Find("Player 0").transform.position.x);
		Play.Do("press escape", "run 1");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void TheFollowCameraFramesThePlayersAndEscapeQuits()
	{
		Play.Start("Brawl Follow", "run 50");
		CameraController camera = Play.Get<CameraController>("Main Camera");
		Assert.Equal(2f, camera.targetPosition.x, 3);
		Assert.Equal(0.6f, camera.zoom, 3);
		Play.Do("move Player 0 -20 0 0", "move Player 1 4 0 0", "move Player 2 1 0 0", "run 1");
		Assert.Equal(1.5f, camera.zoom, 3);
		Play.Do("press escape", "run 1");
		// Escape quits here, where the old camera goes back to the menu.
		Assert.True(Engine.Quitting);
	}

	[Fact]
	public void AMobChasesTheNearestTargetPunchesHandByHandAndDiesUntagged()
	{
		Play.Start("Brawl", "run 2");
		MobController mob = Play.Get<MobController>("mob 1");
		NavMeshAgent agent = Play.Get<NavMeshAgent>("mob 1/agent");
		Assert.True(Until(() => agent.destination.Equals(new Vector3(-2, 1.9f, 0)), 600));
		Play.Do("run 10");
		// Ten frames on, the body is not at the agent it follows.
		Assert.NotEqual(mob.torsoUpper.position, agent.transform.position);
		Assert.Equal(MobController.state.running, mob.mobState);
		Play.Do("move mob 1 -2 0 -1.2");
		Assert.True(Until(() => Striking(mob) != null, 2000));
		string first = Striking(mob);
		// The next strike must come from the other hand.
		Assert.True(Until(() => Striking(mob) != null && Striking(mob) != first, 2000));
		mob.health = 0;
		Play.Do("run 1");
		Assert.Equal(MobController.state.dead, mob.mobState);
		Assert.Equal("Untagged", mob.tag);
	}

	[Fact]
	public void HitsHurtAMobAndHardOnesKnockItOut()
	{
		Play.Start("Brawl", "run 2", "move Post 0 1.9 -2.8", "push mob 1/skin/head 0 0 30", "run 1");
		MobController mob = Play.Get<MobController>("mob 1");
		// A head hit at 30 takes 6 health and no knockout; at 60 it knocks out for 2 seconds.
		Assert.Equal(94f, mob.health, 0);
		Assert.Equal(MobController.state.standing, mob.mobState);
		// The Post moves away for a frame so the 60 hit is a fresh contact.
		Play.Do("move Post 2 1 4", "run 1", "move Post 0 1.9 -2.8", "push mob 1/skin/head 0 0 60", "run 1");
		Assert.Equal(MobController.state.unconscious, mob.mobState);
		Assert.Equal(2f, mob.knockoutTimer, 1);
	}

	[Fact]
	public void AMobSeesTargetsInFrontWithinTenOrAnywhereWithinTwo()
	{
		// The players are sent far off so only the Post and the Dummy can be seen.
		Play.Start("Brawl", "move Player 0 -20 0 20", "move Player 1 -20 0 20", "move Player 2 -20 0 20", "move Post 0 1.45 5.9", "move Dummy 0 1.45 -13.5");
		NavMeshAgent agent = Play.Get<NavMeshAgent>("mob 1/agent");
		Assert.True(Until(() => agent.destination.Equals(new Vector3(0, 1.45f, 5.9f)), 2000));
		// From the agent at z -3 the Post is 1.5 away, inside two in any direction; the Dummy at
		// 7.1 is 10.1 away, past ten.
		Play.Do("move Post 0 1.45 -4.5", "move Dummy 0 1.45 7.1", "move mob 1/agent 0 1.45 -3");
		Assert.True(Until(() => agent.destination.Equals(new Vector3(0, 1.45f, -4.5f)), 2000));
		// The Dummy is 2.5 away, past two, so it must not be chosen within 1000 frames.
		Play.Do("move Post 0 1.45 -20", "move Dummy 0 1.45 -5.5", "move mob 1/agent 0 1.45 -3");
		Assert.False(Until(() => agent.destination.Equals(new Vector3(0, 1.45f, -5.5f)), 1000));
	}

	[Fact]
	public void KeyZeroSwapsTheSkinForTheColliderView()
	{
		// Key 0 hides the skin and shows the body parts; a second press swaps back.
		Play.Start("Brawl", "press 0", "run 1");
		MobController mob = Play.Get<MobController>("mob 1");
		Assert.False(mob.skin.renderer.enabled);
		Assert.True(mob.head.renderer.enabled);
		Play.Do("press 0", "run 1");
		Assert.True(mob.skin.renderer.enabled);
		Assert.False(mob.head.renderer.enabled);
	}
}
