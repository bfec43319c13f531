/*
 * Checks character control, health, rigging, camera, pause menu and level manager by playing
 * scenes through Play with key, pad-button, axis and mouse commands, then reading component
 * fields. Pad commands name a pad after the underscore: in "Story", pad 2 drives Player 1 and pad
 * 3 drives Player 2. Hit is the one helper that builds commands from data, and it formats floats
 * with F so that positions parse the same under any culture.
 */
using InControl;
using UnityEngine;
using Xunit;

public class StoryTests
{
	/// <summary>
	/// These are properties, so each use looks up the current Player 1 and still works after a
	/// respawn or reload.
	/// </summary>
	static CharacterPhysics Physics1 { get { return Play.Get<CharacterPhysics>("Player 1"); } }
	static CharacterHealth Health1 { get { return Play.Get<CharacterHealth>("Player 1"); } }

	// Moves a heavy rock onto a part at a speed towards it, for one fixed step of contact.
	static void Hit(string part, float speed)
	{
		// The rock starts 0.2 behind the part on z and is pushed along +z, giving one step of
		// contact at the given speed. It is then parked at (8, 1.5, 10) with zero push so it
		// cannot strike again.
		GameObject target = Play.Find(part);
		Vector3 at = target.transform.position;
		Play.Find("Rock").rigidbody.mass = 10;
		Play.Do("move Rock " + F(at.x) + " " + F(at.y) + " " + F(at.z - 0.2f), "push Rock 0 0 " + F(speed), "run 1", "move Rock 8 1.5 10", "push Rock 0 0 0", "run 1");
	}

	/// <summary>
	/// Invariant culture always writes a dot as the decimal sign, e.g. 11.65 and never 11,65, so
	/// the command parses the same on every machine.
	/// </summary>
	static string F(float f) { return f.ToString(System.Globalization.CultureInfo.InvariantCulture); }

	[Fact]
	public void ThePauseMenuStopsTimeMovesItsHighlightAndRunsEachAction()
	{
		// Opening the menu must set Time.timeScale to 0 and play the accept sound.
		Play.Start("Story", "run 2", "press escape", "run 1");
		MenuController menu = Play.Get<MenuController>("Pause Menu");
		Assert.True(menu.renderer.enabled);
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("sound accept", Play.Output);
		// Holding down moves the highlight two steps within 8 runs; after 14 more runs it has
		// wrapped back to 0.
		Play.Do("hold down", "run 8");
		Assert.Equal(2, menu.selection);
		Assert.Contains("sound select", Play.Output);
		Play.Do("run 14");
		Assert.Equal(0, menu.selection);
		// Pushing the stick up from 0 wraps round to entry 3.
		Play.Do("release down", "run 10", "axis L_YAxis_2 1", "run 1", "axis L_YAxis_2 0");
		Assert.Equal(3, menu.selection);
		// Hovering the mouse over an entry selects it, so Restart gives 1.
		Play.Do("mouse Restart", "run 10");
		Assert.Equal(1, menu.selection);
		Play.Do("mouse Resume", "run 1", "click", "run 2");
		Assert.False(menu.renderer.enabled);
		Assert.Equal(1f, Time.timeScale);
		// The pad Start button opens the menu just as escape does.
		Play.Do("button Start_1 1", "run 1", "button Start_1 0", "run 1");
		Assert.True(menu.renderer.enabled);
		// After Restart the player is back at x -3, though it had been moved to z -5, and the menu
		// is fetched again from the reloaded scene.
		Play.Do("mouse Restart", "run 6", "button A_1 1", "run 1", "button A_1 0", "move Player 1 0 0 -5", "run 60");
		Assert.Equal(-3f, Play.Find("Player 1").transform.position.x);
		menu = Play.Get<MenuController>("Pause Menu");
		Play.Do("press escape", "run 1", "mouse Exit to Menu", "run 6", "press return", "run 60");
		Assert.Equal("Main Menu", Application.loadedLevelName);
		Play.Start("Story", "run 2", "press escape", "run 1", "mouse Quit", "run 6", "press return", "run 60");
		Assert.True(Engine.Quitting);
	}

	[Fact]
	public void TheHiddenPauseMenuShowsNoLabelsUntilEscape()
	{
		// "screen" prints the visible labels; the hidden menu must print none.
		Play.Start("Story", "run 2", "screen");
		Assert.DoesNotContain("text Resume", Play.Output);
		Play.Do("press escape", "run 1", "screen");
		Assert.Contains("text Resume: Resume", Play.Output);
	}

	[Fact]
	public void ACharacterIsNamedByItsIndexAndThePadGivesItsStates()
	{
		Play.Start("Story", "run 2");
		Assert.Equal("Player", Play.Find("Player 1").tag);
		Assert.Equal("Mob", Play.Find("Mob 1").tag);
		CharacterPhysics physics = Physics1;
		Assert.Equal("standing", physics.state);
		// States follow the inputs: the stick alone walks, X with the stick crawls, X alone ducks,
		// and A is a standing jump from rest or a running jump while walking.
		Play.Do("axis L_XAxis_2 1", "run 1");
		Assert.Equal("walking", physics.state);
		Play.Do("button X_2 1", "run 1");
		Assert.Equal("crawling", physics.state);
		Play.Do("axis L_XAxis_2 0", "run 1");
		Assert.Equal("ducking", physics.state);
		Play.Do("button X_2 0", "button A_2 1", "run 1");
		Assert.Equal("standing jump", physics.state);
		Assert.True(physics.jumping);
		Play.Do("button A_2 0", "run 10", "axis L_XAxis_2 1", "run 1", "button A_2 1", "run 1");
		Assert.Equal("running jump", physics.state);
		// A short RB press of 2 runs punches; holding RB for 12 runs grabs.
		Play.Do("button A_2 0", "axis L_XAxis_2 0", "button Y_2 1", "button RB_2 1", "run 2", "button RB_2 0", "run 1");
		Assert.True(physics.taunting);
		Assert.True(physics.rightPunch);
		Assert.False(physics.rightGrab);
		Play.Do("button RB_2 1", "run 12");
		Assert.True(physics.rightGrab);
	}

	[Fact]
	public void APunchingHandIsHarmfulOnlyUntilThePunchEnds()
	{
		// The hand is tagged harmful 15 runs after a punch and plain 15 runs later. A new punch
		// makes it harmful again.
		Play.Start("Story", "run 2", "button RB_2 1", "run 2", "button RB_2 0", "run 15");
		GameObject hand = Play.Find("Player 1/rightHand");
		Assert.Equal("Body Part (Harmful)", hand.tag);
		Play.Do("run 15");
		Assert.Equal("Body Part", hand.tag);
		Play.Do("button RB_2 1", "run 2", "button RB_2 0", "run 15");
		Assert.Equal("Body Part (Harmful)", hand.tag);
	}

	[Fact]
	public void WithTwoPadsTheSecondCharacterPlaysOnTheKeyboard()
	{
		// With two pads plus the keyboard, three devices are listed, and holding W walks Player 2
		// forward.
		Play.Start("Story", "pads 2", "press escape", "run 1", "mouse Restart", "run 6", "press return", "run 60");
		Assert.Equal(3, InputManager.Devices.Count);
		Play.Do("hold w", "run 2");
		Assert.Equal("walking", Play.Get<CharacterPhysics>("Player 2").state);
		Assert.True(Play.Get<CharacterPhysics>("Player 2").inputDirection.z > 0.9f);
	}

	[Fact]
	public void AJumpHoldsForHalfASecondAfterTheFeetLeaveTheGround()
	{
		// A player falls from y 5. A jump pressed 20 runs later still starts; one pressed 30 runs
		// later does not.
		Play.Start("Story", "run 2", "move Player 1 -3 5 0", "run 20", "button A_2 1", "run 1");
		Assert.True(Physics1.jumping);
		Play.Start("Story", "run 2", "move Player 1 -3 5 0", "run 30", "button A_2 1", "run 1");
		Assert.False(Physics1.canJump);
		Assert.False(Physics1.jumping);
	}

	[Fact]
	public void OnlyFootContactsUpToFortyFiveDegreesCountAsGround()
	{
		// A crate touching the feet from the side, at (-3.2, 5.25), is not ground. One underneath,
		// at (-3.12, 4.7), is ground and allows a jump.
		Play.Start("Story", "run 2", "move Player 1 -3 5 0", "run 2");
		Assert.False(Physics1.onGround);
		Play.Do("move Crate -3.2 5.25 0", "run 2");
		Assert.False(Physics1.onGround);
		Play.Do("move Crate -3.12 4.7 0", "run 1");
		Assert.True(Physics1.onGround);
		Assert.True(Physics1.canJump);
	}

	[Fact]
	public void AGrabbingHandThatTouchesSomethingHoldsItByALockedHingeUntilLetGo()
	{
		// The crate is first placed at x 2.6, away from the reaching hand, then on it at x -2.6.
		// The joint must be locked at limits 0 to 0 and break at force 150.
		Play.Start("Story", "run 2", "button RB_2 1", "run 12", "move Crate 2.6 0.9 0", "run 1");
		Play.Do("move Crate -2.6 0.9 0", "run 1");
		HingeJoint hinge = Play.Find("Player 1/rightHand").GetComponent<HingeJoint>();
		Assert.Equal(Play.Find("Crate").rigidbody, hinge.connectedBody);
		Assert.Equal(0f, hinge.limits.min);
		Assert.Equal(0f, hinge.limits.max);
		Assert.Equal(150f, hinge.breakForce);
		Play.Do("button RB_2 0", "run 2");
		Assert.Null(Play.Find("Player 1/rightHand").GetComponent<HingeJoint>());
		Assert.Contains("destroying joint", Play.Output);
	}

	[Fact]
	public void ImpactsOverFifteenCostHealthDoubleOnWeakPointsAndHardOnesStun()
	{
		Play.Start("Story", "run 2");
		// Speed 15 costs nothing. Speed 20 costs 2 on the arm and 4 on the head, a weak point, and
		// the bar shows at alpha 0.5 while the character is hurt.
		Hit("Player 1/leftArm", 15);
		Assert.Equal(100f, Health1.health);
		Hit("Player 1/leftArm", 20);
		Assert.Equal(98f, Health1.health, 0);
		GameObject bar = Play.Find("Player 1/healthBar");
		Assert.True(bar.renderer.enabled);
		Assert.Equal(0.5f, bar.renderer.material.color.a);
		// Health is back to 100 after 50 runs, and the bar is hidden within 200 more.
		Play.Do("run 50");
		Assert.Equal(100f, Health1.health);
		Hit("Player 1/head", 20);
		Assert.Equal(96f, Health1.health, 0);
		Assert.False(Health1.stunned);
		Play.Do("run 200");
		Assert.False(bar.renderer.enabled);
		// A hit at speed 100 stuns, and the stun ends between 95 and 105 runs later.
		Hit("Player 1/head", 100);
		Assert.True(Health1.stunned);
		Play.Do("run 95");
		Assert.True(Health1.stunned);
		Play.Do("run 10");
		Assert.False(Health1.stunned);
	}

	[Fact]
	public void BelowZeroACharacterDiesOnlyWhenAllowedElseItIsStunnedForTenSeconds()
	{
		Play.Start("Story", "run 2");
		// 200 damage takes health below zero. With canDie false the character lives and is stunned
		// until between 496 and 506 runs later; with canDie true the same damage kills it.
		Health1.TakeDamage(200, false);
		Play.Do("run 1");
		Assert.False(Health1.dead);
		Play.Do("run 495");
		Assert.True(Health1.stunned);
		Play.Do("run 10");
		Assert.False(Health1.stunned);
		Health1.canDie = true;
		Health1.TakeDamage(200, false);
		Play.Do("run 1");
		Assert.True(Health1.dead);
	}

	[Fact]
	public void RiggingMakesAPlainModelACharacter()
	{
		// After one run the rigged model must have health, physics and jointed parts and no
		// FemurCreateCharacter.
		Play.Start("Story", "run 1");
		GameObject model = Play.Find("Mob 1");
		CharacterIdentity identity = model.GetComponent<CharacterIdentity>();
		Assert.NotNull(identity.part["stomach"]);
		Assert.NotNull(model.GetComponent<CharacterHealth>());
		Assert.NotNull(model.GetComponent<CharacterPhysics>());
		Assert.Null(model.GetComponent<FemurCreateCharacter>());
		// Each listed part needs exactly one ConfigurableJoint, a rigidbody and a collider. Names
		// are looked up as spelled, including leftForarm.
		foreach (string name in new[] { "head", "chest", "stomach", "groin", "ball", "leftArm", "leftForarm", "leftHand", "rightHand", "leftThigh", "rightLeg" }) {
			Transform part = identity.part[name];
			Assert.Single(part.GetComponents<ConfigurableJoint>());
			Assert.NotNull(part.rigidbody);
			Assert.NotNull(part.collider);
		}
		// Joints chain along the limb, so the hand connects to the forearm.
		Assert.Equal(identity.part["leftForarm"].rigidbody, identity.part["leftHand"].GetComponent<ConfigurableJoint>().connectedBody);
		Assert.Equal("Body Part", identity.part["hips"].tag);
		Assert.Equal(6, identity.part["hips"].gameObject.layer);
		Assert.Equal("Body Part (Weak Point)", identity.part["stomach"].tag);
		Assert.Equal("Ignore", identity.part["ball"].tag);
		Assert.Equal(5, identity.part["ball"].gameObject.layer);
		Assert.True(identity.part["ball"].rigidbody.freezeRotation);
		// The ball sits 0.28 above the model's origin, within 0.001.
		Assert.True(Vector3.Distance(model.transform.position + new Vector3(0, 0.28f, 0), identity.part["ball"].position) < 0.001f);
	}

	[Fact]
	public void AScaledCharacterKeepsItsProportionsLoadsUnhurtAndJumps()
	{
		Play.Start("Story", "run 5");
		Transform thigh = Play.Find("Player 2/leftThigh").transform;
		// World size is lossyScale times the collider size. The thigh's height over width must
		// stay 0.35 / 0.15, about 2.333, whatever the scale.
		Vector3 size = Vector3.Scale(thigh.lossyScale, thigh.GetComponent<BoxCollider>().size);
		Assert.Equal(0.35f / 0.15f, size.y / size.x, 3);
		Assert.Equal(100f, Play.Get<CharacterHealth>("Player 2").health);
		Play.Do("move Player 2/ball 3 0.15 0", "button A_3 1", "run 2");
		Assert.True(Play.Get<CharacterPhysics>("Player 2").jumping);
	}

	[Fact]
	public void TheCameraFramesThePlayersChestsAndAZoneSetsOffsetAndZoom()
	{
		// After 300 runs the camera target is the midpoint of both chests, and the camera sits at
		// target plus offset times zoom 0.6, within 0.05.
		Play.Start("Story", "run 300");
		FemurCameraController camera = Play.Get<FemurCameraController>("Main Camera");
		Vector3 chests = (Play.Find("Player 1/chest").transform.position + Play.Find("Player 2/chest").transform.position) / 2;
		Assert.True(Vector3.Distance(chests, camera.targetPosition) < 0.001f);
		Assert.Equal(0.6f, camera.zoom, 3);
		Assert.True(Vector3.Distance(chests + camera.offset * 0.6f, camera.transform.position) < 0.05f);
		Play.Do("move Player 1 -1 0 -10", "move Player 2 1 0 -10");
		// Instead of a fixed count, this waits up to 250 single runs for the zone to set offset y
		// to 3.
		for (int i = 0; i < 250 && camera.offset.y != 3; i++) Play.Do("run 1");
		Assert.Equal(new Vector3(0, 3, -5), camera.offset);
		Assert.Equal(2f, camera.zoom);
		// Spreading the players 16 apart changes the zoom to 0.8 within one run.
		Play.Do("move Player 1 -8 0 -10", "move Player 2 8 0 -10", "run 1");
		Assert.Equal(0.8f, camera.zoom, 2);
	}

	[Fact]
	public void TheLevelManagerSortsTargetsAddsTheKeyboardAndStepsTime()
	{
		Play.Start("Story Sandbox", "run 1");
		// Tags expected after sorting: the head is a weak point, button and lever are prop kinds,
		// and the crate is a plain prop.
		Assert.Equal("Body Part (Weak Point)", Play.Find("Player 1/head").tag);
		Assert.Equal("Body Part", Play.Find("Player 1/chest").tag);
		Assert.Equal("Prop (Button)", Play.Find("button").tag);
		Assert.Equal("Prop (Lever)", Play.Find("lever").tag);
		Assert.Equal("Prop", Play.Find("Crate").tag);
		Assert.Contains("InControl Info: Attached device: Keyboard", Play.Output);
		// Holding [ for 10 runs lowers the time scale to 0.8, and pressing - takes it to 0.7. Four
		// presses of = then end at 1, not 1.1.
		Play.Do("hold [", "run 10");
		Assert.Equal(0.8f, Time.timeScale, 3);
		Play.Do("release [", "press -", "run 1");
		Assert.Equal(0.7f, Time.timeScale, 3);
		Play.Do("press =", "run 1", "press =", "run 1", "press =", "run 1", "press =", "run 1");
		Assert.Equal(1f, Time.timeScale, 3);
		// A second FemurSceneManager is destroyed within one run, and Instance stays the first.
		FemurSceneManager first = FemurSceneManager.Instance;
		GameObject second = new GameObject("Second Manager");
		second.AddComponent<FemurSceneManager>();
		Play.Do("run 1");
		Assert.Null(Play.Find("Second Manager"));
		Assert.Equal(first, FemurSceneManager.Instance);
	}
}
