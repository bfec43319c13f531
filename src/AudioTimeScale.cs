/*
 * Lets the player slow or speed up game time with the bracket keys, clamped between 0 and 1, and
 * sets every audio source's pitch to match whenever the scale changes.
 */
using UnityEngine;

public class AudioTimeScale : MonoBehaviour
{
	private float timeScale = 1.00f;
	public AudioSource[] audioSource;
	float lastTimeScale;
	
	void Update ()
	{
		
		if (Input.GetKey (KeyCode.LeftBracket)) {
			timeScale -= 0.02f;	
			if (timeScale < 0)
				timeScale = 0;
		}
		
		if (Input.GetKey (KeyCode.RightBracket)) {
			timeScale += 0.02f;	
			if (timeScale > 1)
				timeScale = 1;
		}
		
		
		Time.timeScale = timeScale;
		
		// lastTimeScale starts at 0, so the first frame always updates pitch.
		if(Time.timeScale != lastTimeScale){
			audioSource = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
			lastTimeScale = Time.timeScale;
			foreach (AudioSource _audio in audioSource) {
				// At zero the pitch is left alone, so sounds keep their last pitch while paused.
				if(Time.timeScale > 0)
				_audio.pitch = Time.timeScale;
			}
		}
		
		
	}
}
