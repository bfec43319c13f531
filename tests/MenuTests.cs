using System.Collections.Generic;
using System.Reflection;
using InControl;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void BracketKeysSlowTimeAndEverySoundFollows()
	{
		// Ten frames of [ take the time scale and the pitch to 0.8; 50 more reach 0 and go no
		// lower.
		Play.Start("Menu", "hold [", "run 10");
		Assert.Equal(0.8f, Time.timeScale, 3);
		Assert.Equal(0.8f, Play.Get<AudioSource>("Scene Manager").pitch, 3);
		Play.Do("run 50");
		Assert.Equal(0f, Time.timeScale);
		// The pitch stays just above zero while time is stopped.
		Assert.InRange(Play.Get<AudioSource>("FPS").pitch, 1e-8f, 0.03f);
		// Releasing [ and holding ] for 100 frames brings both back to 1.
		Play.Do("release [", "hold ]", "run 100");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, Play.Get<AudioSource>("FPS").pitch, 3);
	}

	[Fact]
	public void LevelButtonCyclesTheListAndWraps()
	{
		Play.Start("Menu", "run 1", "mouse Level", "click", "run 1");
		Assert.Equal("Level: Brawl", Play.Get<TextMesh>("Level").text);
		// Two more clicks after Brawl end on Battle.
		Play.Do("click", "run 1", "click", "run 1");
		Assert.Equal("Level: Battle", Play.Get<TextMesh>("Level").text);
	}

	[Fact]
	public void TheIntroPlaysThenFadesOutAndLoadsTheMenuOnce()
	{
		// After 240 frames the Intro still plays; by 260 it has logged Done and the fade has
		// begun; by 305 the Menu is up.
		Play.Start("Intro", "run 240");
		Assert.Equal("Intro", Application.loadedLevelName);
		Play.Do("run 20");
		Assert.Contains("Done", Play.Output);
		Assert.True(CameraFade.alpha > 0);
		Play.Do("run 45");
		Assert.Equal("Menu", Application.loadedLevelName);
		Play.Start("Intro", "run 10", "press space", "run 1", "press return", "run 1");
		// Split gives two parts for exactly one Done, so skipping twice finishes only once.
		Assert.Equal(2, Play.Output.Split("Done").Length);
		Play.Do("run 55");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void ALoadClearsTheFadeAndOnlyAFadeStartedAfterItDarkensTheScreen()
	{
		Play.Start("Intro", "press space", "run 55");
		Assert.Equal("Menu", Application.loadedLevelName);
		// The load leaves no fade behind.
		Assert.Equal(0f, CameraFade.alpha);
		Play.Start("Story Sandbox", "run 2", "move Player 1 0 0 16", "run 60");
		// The warp reload has happened, yet the screen is clear.
		Assert.Equal(0f, Play.Find("Player 1").transform.position.z);
		Assert.Equal(0f, CameraFade.alpha);
		Play.Start("Menu", "run 1", "mouse Start", "click", "run 55", "press r", "run 60");
		// A fade started after Battle loaded darkens fully, then clears within 80 frames.
		Assert.Equal(1f, CameraFade.alpha);
		Play.Do("run 80");
		Assert.Equal(0f, CameraFade.alpha);
	}

	[Fact]
	public void AHoveredButtonGrowsAndPlayersCyclesOneToFour()
	{
		Play.Start("Menu", "run 1", "mouse Players", "run 1");
		Assert.Equal(1.2f, Play.Find("Players").transform.localScale.x);
		Play.Do("mouse Exit", "run 1");
		// With the hover moved to Exit, Players shrinks back and Exit grows to 1.2.
		Assert.Equal(1f, Play.Find("Players").transform.localScale.x);
		Assert.Equal(1.2f, Play.Find("Exit").transform.localScale.x);
		Play.Do("mouse Players");
		var labels = new List<string>();
		for (int i = 0; i < 4; i++) {
			Play.Do("click", "run 1");
			labels.Add(Play.Get<TextMesh>("Players").text);
		}
		// Four clicks starting from One come back round to One.
		Assert.Equal(new[] { "Players: Two", "Players: Three", "Players: Four", "Players: One" }, labels);
	}

	[Fact]
	public void WebsiteOpensItsUrlAndWithNoneBlanksItsLabelAndDoesNothing()
	{
		Play.Start("Menu", "run 1", "mouse Website", "click", "run 1");
		Assert.Contains("open https://example.com/", Play.Output);
		Play.Start("Menu");
		// An empty url blanks the label, and a click then opens nothing.
		Play.Get<Website>("Website").url = "";
		Play.Do("run 1", "mouse Website", "click", "run 1");
		Assert.Equal("", Play.Get<TextMesh>("Website").text);
		Assert.DoesNotContain("open", Play.Output);
	}

	[Fact]
	public void StartFadesOutAndLoadsTheSelectedLevelAndExitAndEscapeQuit()
	{
		Play.Start("Menu", "run 1", "mouse Level", "click", "run 1", "mouse Start", "click", "run 40");
		// Forty frames after Start the fade still runs; by 55 the level is loaded, Brawl after one
		// Level click.
		Assert.Equal("Menu", Application.loadedLevelName);
		Play.Do("run 15");
		Assert.Equal("Brawl", Application.loadedLevelName);
		Play.Start("Menu", "run 1", "mouse Exit", "click", "run 55");
		Assert.True(Engine.Quitting);
		Play.Start("Menu", "run 1", "press escape", "run 55");
		Assert.True(Engine.Quitting);
	}

	[Fact]
	public void TheMainMenuLoadsTheStoryAndBattleLevelsAndQuits()
	{
		Play.Start("Main Menu", "run 1", "press return", "run 60");
		// Return loads level 1 and the Battle button loads level 2.
		Assert.Equal(1, Application.loadedLevel);
		Play.Start("Main Menu", "run 1", "mouse Battle", "run 1", "click", "run 60");
		Assert.Equal(2, Application.loadedLevel);
		Play.Start("Main Menu", "run 1", "mouse Options", "run 1", "click", "run 2");
		Assert.False(Play.Find("Options").renderer.enabled);
		Play.Start("Main Menu", "run 1", "mouse Quit", "run 1", "click", "run 60");
		Assert.True(Engine.Quitting);
	}

	static string Readout(int fps)
	{
		// fps + 2 frames is one second plus two frames at that rate: 32 frames at 30.
		Play.Start("Menu", "fps " + fps, "press f1", "run " + (fps + 2));
		return Play.Get<GUIText>("FPS").text;
	}

	[Fact]
	public void F1ShowsTheFrameRateGreenFromThirtyYellowFromTenWithASoftBeepRedBelowWithALoudOne()
	{
		// Green at 30 with no beep, yellow at 10 with a beep at volume 0.2, red at 9 at volume 1.
		Assert.Equal("30", Readout(30));
		Assert.Equal(new Color(0, 1, 0, 0.25f), Play.Get<GUIText>("FPS").color);
		Assert.DoesNotContain("sound beep", Play.Output);
		Play.Do("press f1", "run 1");
		Assert.False(Play.Get<GUIText>("FPS").enabled);
		Assert.Equal("10", Readout(10));
		Assert.Equal(new Color(1, 1, 0, 0.25f), Play.Get<GUIText>("FPS").color);
		Assert.Contains("sound beep", Play.Output);
		Assert.Equal(0.2f, Play.Get<AudioSource>("FPS").volume);
		Assert.Equal("9", Readout(9));
		Assert.Equal(new Color(1, 0, 0, 0.25f), Play.Get<GUIText>("FPS").color);
		Assert.Equal(1f, Play.Get<AudioSource>("FPS").volume);
	}

	[Fact]
	public void TheLoggerHandsMessagesWithTheirTypeToASubscriberAndNothingHappensWithNone()
	{
		// Clears the event's static backing field so no handler from earlier tests remains; the
		// two calls after it must then do nothing.
		typeof(InControl.Logger).GetField("OnLogMessage", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		InControl.Logger.LogInfo("dropped");
		InControl.Logger.LogError("dropped");
		var got = new List<LogMessage>();
		InControl.Logger.OnLogMessage += message => got.Add(message);
		InControl.Logger.LogInfo("info");
		InControl.Logger.LogWarning("warning");
		InControl.Logger.LogError("error");
		Assert.Equal(new[] { "info", "warning", "error" }, got.ConvertAll(m => m.text));
		Assert.Equal(new[] { LogMessageType.Info, LogMessageType.Warning, LogMessageType.Error }, got.ConvertAll(m => m.type));
	}
}
