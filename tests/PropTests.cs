/*
 * Checks scene props by playing the "Story" and "Brawl" scenes through Play: each test types
 * commands that move or push objects and advance time, then reads components, tags, physics state
 * or printed output. Every test begins with Play.Start, which captures fresh output and loads the
 * scene again. Tests also share global state such as Physics.gravity and Time, so they run one at
 * a time.
 */
using UnityEngine;
using Xunit;

public class PropTests
{
	/// <summary>
	/// Used by the push tests, which compare velocities directly.
	/// </summary>
	static Vector3 Velocity(string name) { return Play.Find(name).rigidbody.velocity; }

	[Fact]
	public void APlayerStayingInTheKillZoneDiesAfterTheDelay()
	{
		// The player stays alive through 45 runs inside the kill zone and must be dead 10 runs
		// later.
		Play.Start("Story", "run 2", "move Player 1 -12 0 8", "run 45");
		CharacterHealth health = Play.Get<CharacterHealth>("Player 1");
		Assert.False(health.dead);
		Play.Do("run 10");
		Assert.True(health.dead);
		Assert.True(health.canDie);
	}

	[Fact]
	public void APlayerEnteringTheRespawnIsReplacedAtItsSpawnPointOnceASecond()
	{
		Play.Start("Story", "run 2");
		GameObject first = Play.Find("Player 1");
		Play.Do("move Player 1 12 0 8", "run 2");
		GameObject copy = Play.Find("Player 1");
		// A destroyed GameObject converts to false in Unity, so this checks that the old player
		// was destroyed and not just moved.
		Assert.False(first);
		Assert.Equal(new Vector3(-3, 0, -4), copy.transform.position);
		Assert.Equal("Player", copy.tag);
		// Entering again 20 runs later must not replace the player. After 30 more runs it does.
		// Player 2 uses its own spawn point at (3, 0, -4).
		Play.Do("move Player 1 12 0 8", "run 20");
		Assert.Equal(copy, Play.Find("Player 1"));
		Play.Do("run 30", "move Player 1 -3 0 -4", "run 2", "move Player 1 12 0 8", "run 2");
		Assert.NotEqual(copy, Play.Find("Player 1"));
		Assert.Equal(new Vector3(-3, 0, -4), Play.Find("Player 1").transform.position);
		Play.Do("move Player 2 12 0 8", "run 2");
		Assert.Equal(new Vector3(3, 0, -4), Play.Find("Player 2").transform.position);
	}

	[Fact]
	public void APlayerEnteringTheWarpZoneReloadsTheLevelAfterTheFade()
	{
		// The position is unchanged 40 runs after entering the warp zone and reset to z 0 after 20
		// more.
		Play.Start("Story", "run 2", "move Player 1 0 0 16", "run 40");
		Assert.Equal(16f, Play.Find("Player 1").transform.position.z);
		Play.Do("run 20");
		Assert.Equal(0f, Play.Find("Player 1").transform.position.z);
	}

	[Fact]
	public void WaterPushesTheBodiesInsideEachStepAndNotOnceTheyLeave()
	{
		Play.Start("Story", "run 2", "move Crate -12 0.5 -8", "run 5");
		// Inside the water the crate reaches x velocity 4. Moved out to (-5, 0.5, 3), it reaches
		// 5, and the area list must be empty.
		Assert.Equal(4f, Velocity("Crate").x, 3);
		Play.Do("move Crate -5 0.5 3", "run 5");
		Assert.Equal(5f, Velocity("Crate").x, 3);
		Assert.Empty(Play.Get<Water>("Water").targetsInArea);
		// Body parts entering and leaving the water must never make the output name
		// Water.FixedUpdate.
		Play.Do("move Player 1/leftHand -12 0.5 -8", "run 2", "move Player 1/chest 12 1 8", "run 2");
		Assert.DoesNotContain("(Water.FixedUpdate)", Play.Output);
	}

	[Fact]
	public void WindSetsGravityEachFrameAndGrassSwaysAndBendsAwayFromWhatTouchesIt()
	{
		Play.Start("Brawl", "run 1");
		Vector3 first = Physics.gravity;
		Assert.InRange(first.x, 1f, 3f);
		Assert.Equal(-10f, first.y);
		Play.Do("run 1");
		Assert.NotEqual(first.x, Physics.gravity.x);
		GameObject blade = Play.Find("Grass");
		Assert.True(blade.rigidbody.velocity.x > 0);
		// A Dummy at z 4.2 and one at z 3.8 must spin the blade in opposite directions. The Post
		// check repeats this with a non-character.
		Play.Do("move Dummy 13 0.5 4.2", "run 2");
		Assert.True(blade.rigidbody.angularVelocity.x > 0);
		Play.Do("move Dummy 13 0.5 3.8", "run 2");
		Assert.True(blade.rigidbody.angularVelocity.x < 0);
		Play.Do("move Dummy -2 1.4 1.5", "move Grass 13 0.5 -4", "run 1", "move Post 13 0.5 -3.85", "run 2");
		Assert.True(blade.rigidbody.angularVelocity.x > 0);
		// Pausing restores gravity to (0, -9.81, 0).
		Play.Do("press escape", "run 1");
		Assert.Equal(new Vector3(0, -9.81f, 0), Physics.gravity);
	}

	[Fact]
	public void AHardHitBreaksTheWindowAndHarmfulThingsBreakItSooner()
	{
		// Speed decides the break: a Rock at 29 leaves the window whole and at 31 breaks it, while
		// a Spike already breaks it at 21, though not at 19.
		Play.Start("Story", "run 2", "move Rock 8 1.5 11.85", "push Rock 0 0 29", "run 1");
		GameObject window = Play.Find("Window");
		Assert.True(window.renderer.enabled);
		Play.Do("move Rock 8 1.5 10", "run 1", "move Spike 8 1.5 11.85", "push Spike 0 0 19", "run 1");
		Assert.True(window.renderer.enabled);
		Play.Do("move Spike 10 1.5 10", "run 1", "move Spike 8 1.5 11.85", "push Spike 0 0 21", "run 1");
		Assert.False(window.renderer.enabled);
		Assert.False(window.collider.enabled);
		Assert.True(window.particleSystem.isPlaying);
		Assert.Contains("sound glass break", Play.Output);
		Play.Start("Story", "run 2", "move Rock 8 1.5 11.85", "push Rock 0 0 31", "run 1");
		Assert.False(Play.Find("Window").renderer.enabled);
		// The broken window still exists 245 runs later and is gone 10 runs after that.
		Play.Do("run 245");
		Assert.NotNull(Play.Find("Window"));
		Play.Do("run 10");
		Assert.Null(Play.Find("Window"));
	}

	[Fact]
	public void OnlyTheNamedBodyBreaksTheGlassTurningGravityToPlusZ()
	{
		// A Rock hitting the Glass leaves it whole; only the body named boneloaf breaks it.
		Play.Start("Story", "run 2", "move Rock -8 1.5 11.85", "push Rock 0 0 5", "run 1");
		Assert.True(Play.Find("Glass").renderer.enabled);
		Play.Do("move Rock 8 1.5 10", "move boneloaf -8 1.5 11.8", "run 1");
		GameObject glass = Play.Find("Glass");
		Assert.False(glass.renderer.enabled);
		Assert.False(glass.collider.enabled);
		Assert.True(Play.Get<ParticleSystem>("Glass Shards").isPlaying);
		Assert.True(Play.Get<ParticleSystem>("Glass Dust").isPlaying);
		Assert.Equal(new Vector3(0, 0, 5), Physics.gravity);
	}

	[Fact]
	public void WhenTheTimerRunsOutEveryBodyInTheRadiusIsPushedAway()
	{
		Play.Start("Story", "run 245");
		Assert.Equal(Vector3.zero, Velocity("Barrel"));
		Play.Do("run 10");
		Assert.True(Velocity("Barrel").x > 0);
		Assert.True(Velocity("Barrel").y > 0);
		Assert.Equal(Vector3.zero, Velocity("Far Barrel"));
		Vector3 pushed = Velocity("Barrel");
		// The velocity is unchanged 10 runs later, so the push is applied once and not every step.
		Play.Do("run 10");
		Assert.Equal(pushed, Velocity("Barrel"));
	}

	[Fact]
	public void EachFrameTheLightAndItsObjectShareARandomIntensity()
	{
		Play.Start("Story", "run 1");
		float first = Play.Get<Light>("Lamp").intensity;
		// The intensity equals the material alpha times 8, e.g. alpha 0.5 gives 4.
		Assert.Equal(first, Play.Find("Lamp").renderer.material.color.a * 8, 4);
		Play.Do("run 1");
		Assert.NotEqual(first, Play.Get<Light>("Lamp").intensity);
		Assert.InRange(Play.Get<Light>("Lamp").intensity, 0f, 8f);
		Assert.Equal(Play.Get<Light>("Lamp").intensity, Play.Find("Lamp").renderer.material.color.a * 8, 4);
	}

	[Fact]
	public void TheTextureOffsetGrowsWithTimeAndRandomRedrawsTheSpeeds()
	{
		Play.Start("Story", "run 50");
		// Clouds speeds are redrawn at random, so only their ranges are checked.
		Assert.Equal(Time.time * 0.5f, Play.Find("River").renderer.material.mainTextureOffset.x, 4);
		ScrollUVs clouds = Play.Get<ScrollUVs>("Clouds");
		Assert.NotEqual(0.2f, clouds.scrollSpeedX);
		Assert.InRange(clouds.scrollSpeedX, -0.2f, 0.2f);
		Assert.InRange(clouds.scrollSpeedY, -0.1f, 0.1f);
	}
}
