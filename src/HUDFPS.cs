using UnityEngine;

public class HUDFPS : MonoBehaviour {

		public float updateInterval = 0.5F;
		public AudioClip beep;
	
		private float accum = 0; // FPS accumulated over the interval
	
		private int frames = 0; // Frames drawn over the interval
	
		private float timeleft; // Left time for current interval
	
		void Start()
		{
			transform.position = new Vector3( 1.0f, 1.0f, 0.0f );
			if(!guiText)
			{
				Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
				enabled = false;
				return;
			}
			guiText.enabled = false;
			
			timeleft = updateInterval;  
		}
	
		void Update()
		{
			if ( Input.GetKeyDown( KeyCode.F1 ))
				guiText.enabled = !guiText.enabled;
		
			// Frames are counted only while the readout is shown and time runs, so hiding it or
			// stopping time pauses the interval.
			if ( guiText.enabled == true && Time.deltaTime > 0 )
			{
				timeleft -= Time.deltaTime;
				// Sums per-frame rates scaled by timeScale. For example, 30 frames at 1/60 s with
				// timeScale 1 give 1800, which averages to 60.
				accum += Time.timeScale/Time.deltaTime;
				++frames;	
			
				// Interval ended - update GUI text and start new interval
				if( timeleft <= 0.0 )
				{
	         		float fps = Mathf.Round(accum/frames);
	         	
					guiText.text = "" + fps;
					
					if(fps >= 10 && fps < 30)
					{
						guiText.material.color = new Color(1, 1, 0, 0.25F);
						
						// Beeps only when no sound is already playing.
						if(!audio.isPlaying)
						{
							audio.volume = 0.2F;
							audio.PlayOneShot(beep);
						}
					}
					else if (fps < 10)
					{
						guiText.material.color = new Color(1, 0, 0, 0.25F);
						
						if(!audio.isPlaying)
						{
							audio.volume = 1.0F;
							audio.PlayOneShot(beep);
						}
					}
					else
						guiText.material.color = new Color(0, 1, 0, 0.25F);
					
					timeleft = updateInterval;
					accum = 0.0F;
					frames = 0;
				}
			}
		}
	}
