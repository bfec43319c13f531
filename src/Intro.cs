/*
 * Plays a movie texture on this object's renderer and, once the movie stops or any key is pressed,
 * loads the Menu scene from a CameraFade callback.
 */
using UnityEngine;

public class Intro : MonoBehaviour {
	
	public MovieTexture movTexture;
	/// <summary>
	/// Keeps the fade and the level load from being started again on later frames.
	/// </summary>
	bool done;
	
	void Start()
	{
		renderer.enabled = false;
		renderer.material.mainTexture = movTexture;
		movTexture.Play();
		renderer.enabled = true;
		
		CameraFade.StartAlphaFade(Color.black, true, 1, 0.0f);
	}
	
	void Update () {
		if (!done) {
			if (movTexture.isPlaying == false || Input.anyKey) {
				print ("Done");
				done = true;
				CameraFade.StartAlphaFade(Color.black, false, 1, 0, () => {
					Application.LoadLevel("Menu");
				});
			}
		}
	}
}
