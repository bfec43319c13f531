using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void BracketKeysSlowTimeAndEverySoundFollows()
	{
		Play.Start("Menu", "hold [", "run 10");
		Assert.Equal(0.8f, Time.timeScale, 3);
		Assert.Equal(0.8f, Play.Get<AudioSource>("Scene Manager").pitch, 3);
		Play.Do("run 50");
		Assert.Equal(0f, Time.timeScale);
		Assert.InRange(Play.Get<AudioSource>("FPS").pitch, 1e-8f, 0.03f);
		Play.Do("release [", "hold ]", "run 100");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, Play.Get<AudioSource>("FPS").pitch, 3);
	}

	[Fact]
	public void LevelButtonCyclesTheListAndWraps()
	{
		Play.Start("Menu", "run 1", "mouse Level", "click", "run 1");
		Assert.Equal("Level: Brawl", Play.Get<TextMesh>("Level").text);
		Play.Do("click", "run 1", "click", "run 1");
		Assert.Equal("Level: Battle", Play.Get<TextMesh>("Level").text);
	}
}
