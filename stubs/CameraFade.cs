// Stand-in for the CameraFade script: one full-screen fade at a time, run in scaled time; the
// host's screen dump reads its colour and alpha. The fade belongs to the level it runs in: a level
// load ends it and clears the screen.
using System;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
	public static Color colour = Color.black;
	public static float alpha { get { return instance ? instance.shown : 0; } }

	static CameraFade instance;
	bool running, fadeIn;
	float elapsed, duration, delay, shown;
	Action onComplete;

	// A new call replaces the running fade.
	public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay, Action OnFadeFinish = null)
	{
		if (!instance) {
			instance = new GameObject("CameraFade").AddComponent<CameraFade>();
		}
		colour = newScreenOverlayColor;
		instance.running = true;
		instance.fadeIn = isFadeIn;
		instance.elapsed = 0;
		instance.duration = fadeDuration;
		instance.delay = fadeDelay;
		instance.onComplete = OnFadeFinish;
		instance.shown = isFadeIn ? 1 : 0;
	}

	void Update()
	{
		if (!running) return;
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		float done = duration > 0 ? Math.Min(1, (elapsed - delay) / duration) : 1;
		shown = fadeIn ? 1 - done : done;
		if (done >= 1) {
			running = false;
			if (onComplete != null) onComplete();
		}
	}
}
