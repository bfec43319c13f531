using UnityEngine;
using Xunit;

public class BattleTests
{
	// From the menu: two players, then Start on the first level, Battle.
	static SceneManager TwoPlayers(int pads)
	{
		// One click on Players turns One into Two; Start's fade needs the final 55 frames before
		// Battle is loaded.
		Play.Start("Menu", "run 1", "pads " + pads, "mouse Players", "click", "run 1", "mouse Start", "click", "run 55");
		Assert.Equal("Battle", Application.loadedLevelName);
		return Play.Get<SceneManager>("Scene Manager");
	}

	[Fact]
	public void AFighterWithNoPadLosesALifeEachRoundUntilTheOtherWins()
	{
		SceneManager manager = TwoPlayers(1);
		Assert.Single(GameObject.FindGameObjectsWithTag("Scene Manager"));
		// With one pad the second fighter is left untagged; with two it is tagged Player.
		Assert.Equal("Untagged", Play.Find("Player 1").tag);
		// The padless fighter is already one life down when the level is up.
		Assert.Equal(new[] { 5, 4 }, manager.score);
		Assert.Equal("4", Play.Get<GUIText>("Scoreboard (Player 1)").text);
		Play.Do("run 900");
		Assert.Equal(new[] { 5, 0 }, manager.score);
		Assert.Equal("Player 1\n\n\n Wins", Play.Get<GUIText>("text").text);
		Play.Do("run 350");
		Assert.Equal("Menu", Application.loadedLevelName);
		// The same manager's scores read 5 again after the return to the menu.
		Assert.Equal(new[] { 5, 5 }, manager.score);
	}

	[Fact]
	public void EachPlayersLivesShowInTheirColourForSixSeconds()
	{
		TwoPlayers(2);
		GUIText lives = Play.Get<GUIText>("Scoreboard (Player 1)");
		Assert.Equal("5", lives.text);
		Assert.Equal(new Color(0.2f, 0.4f, 0.8f, 0.8f), lives.color);
		Assert.True(lives.enabled);
		Play.Do("run 320");
		Assert.False(lives.enabled);
	}

	[Fact]
	public void MMutesAndUnmutesTheMusic()
	{
		Play.Start("Battle", "press m", "run 1");
		Assert.True(Play.Get<SceneManager>("Scene Manager").music.mute);
		Play.Do("press m", "run 1");
		Assert.False(Play.Get<SceneManager>("Scene Manager").music.mute);
	}

	[Fact]
	public void SlotsPastTheCountAndFightersWithoutLivesAreRemovedAtStart()
	{
		// Started without the menu, only one slot is kept.
		Play.Start("Battle", "run 1");
		Assert.NotNull(Play.Find("Player 0"));
		Assert.Null(Play.Find("Player 1"));
		SceneManager manager = TwoPlayers(2);
		Assert.Equal("Player", Play.Find("Player 1").tag);
		// Setting the lives to 0 before the restart is what removes Player 1 from the next round.
		manager.score[1] = 0;
		Play.Do("press r", "run 60");
		Assert.NotNull(Play.Find("Player 0"));
		Assert.Null(Play.Find("Player 1"));
	}

	[Fact]
	public void ThePadGivesDirectionJumpTauntAndHands()
	{
		Play.Start("Battle", "axis L_XAxis_1 1", "run 2");
		Player player = Play.Get<Player>("Player 0");
		Vector3 forward = Camera.main.transform.forward;
		forward.y = 0;
		forward = forward.normalized;
		// Full right on the stick moves along the camera's right on the ground: for flattened
		// forward (x, 0, z) that is (z, 0, -x), e.g. (0, 0, 1) gives (1, 0, 0).
		Assert.True(Vector3.Distance(new Vector3(forward.z, 0, -forward.x), player.direction) < 0.001f);
		Play.Do("button A_1 1", "button Y_1 1", "button LB_1 1", "button X_1 1", "run 15");
		Assert.Equal(Player.State.Jumping, player.state);
		Assert.True(player.taunt);
		Assert.True(player.leftGrab);
		Assert.True(player.leftLift);
		// Letting go after a 15-frame hold ends the grab and must not punch.
		Play.Do("button LB_1 0", "run 1");
		Assert.False(player.leftGrab);
		Assert.False(player.leftPunch);
	}

	[Fact]
	public void ATapUnderATwoTenthsSecondPunchesAndBothHandsShareTheRetriggerDelay()
	{
		Play.Start("Battle", "button RB_1 1", "run 9", "button RB_1 0", "run 1");
		Player player = Play.Get<Player>("Player 0");
		Assert.True(player.rightPunch);
		// Both are tapped in the same frames: the left punches and the shared delay keeps the
		// right from punching too.
		Play.Do("run 40", "button LB_1 1", "button RB_1 1", "run 2", "button LB_1 0", "button RB_1 0", "run 1");
		Assert.True(player.leftPunch);
		Assert.False(player.rightPunch);
	}

	[Fact]
	public void APunchStrikesTheNearestWeakPointInFrontWithAHarmfulHandUntilSixTenths()
	{
		TwoPlayers(2);
		// Puts Player 1 close in front of Player 0 so its head becomes the punch target.
		Play.Do("move Player 1 -2 0 0.8", "run 2");
		Targeting finder = Play.Get<Targeting>("Player 0/chest/targetFinder");
		Assert.Equal("head", finder.punchTarget.name);
		Play.Do("button RB_1 1", "run 1", "button RB_1 0", "run 14");
		GameObject hand = Play.Find("Player 0/rightHand");
		Assert.Equal("Body Part (Harmful)", hand.tag);
		Vector3 toHead = Play.Find("Player 1/head").transform.position - hand.transform.position;
		Assert.True(Vector3.Dot(hand.rigidbody.velocity, toHead) > 0);
		// Twenty more frames pass the six tenths, so the hand is harmless again and the punch is
		// over.
		Play.Do("run 20");
		Assert.Equal("Body Part", hand.tag);
		Assert.False(Play.Get<Player>("Player 0").rightPunch);
	}

	[Fact]
	public void AGrabReachesLiftPullsAHoldingHandUpAndLettingGoDropsTheHinge()
	{
		Play.Start("Battle", "run 1");
		GameObject hand = Play.Find("Player 0/leftHand");
		// The left hand starts hinged to the Bar.
		Assert.Equal(Play.Find("Bar").rigidbody, hand.GetComponent<HingeJoint>().connectedBody);
		Play.Do("button LB_1 1", "button X_1 1", "run 2");
		Assert.True(hand.rigidbody.velocity.y > 0);
		Play.Do("button LB_1 0", "button X_1 0", "run 2");
		Assert.Null(hand.GetComponent<HingeJoint>());
		// Zeroed so the reach towards the Crate is measured from rest.
		hand.rigidbody.velocity = Vector3.zero;
		Play.Do("button LB_1 1", "run 14");
		Vector3 toCrate = Play.Find("Crate").transform.position - hand.transform.position;
		Assert.True(Vector3.Dot(hand.rigidbody.velocity, toCrate) > 0);
	}

	[Fact]
	public void ATauntRaisesTheHandsThatHoldNothing()
	{
		Play.Start("Battle", "button Y_1 1", "run 2");
		// The left hand still holds the Bar, so only the right rises.
		Assert.Equal(0f, Play.Find("Player 0/leftHand").rigidbody.velocity.y);
		Assert.True(Play.Find("Player 0/rightHand").rigidbody.velocity.y > 0);
	}

	[Fact]
	public void TheCameraFramesTheChestsZoomsBySpreadAndRAndEscapeLeave()
	{
		Play.Start("Battle", "run 100");
		SceneCamera camera = Play.Get<SceneCamera>("Main Camera");
		Assert.Equal(0.5f, camera.zoom);
		Assert.Equal(Play.Find("Player 0/chest").transform.position, camera.targetPosition);
		TwoPlayers(2);
		// Nine units of spread take the zoom from 0.5 to 1.
		Play.Do("move Player 1 9 0 0", "run 2");
		camera = Play.Get<SceneCamera>("Main Camera");
		Assert.Equal(1f, camera.zoom, 3);
		Play.Do("press r", "run 60");
		// The restart puts Player 1 back at x = -1.
		Assert.Equal(-1f, Play.Find("Player 1").transform.position.x);
		Play.Do("press escape", "run 60");
		Assert.Equal("Menu", Application.loadedLevelName);
	}
}
