/*
 * Scrolls this material's main texture at a fixed speed on each axis; with random set, each speed
 * is first replaced by a value between its negative and itself.
 */
using UnityEngine;

public class ScrollUVs : MonoBehaviour {
	//speed of scrolling in X and Y dimensions
	public float scrollSpeedX;
	public float scrollSpeedY;
	public bool random;
 
	void Start ()
	{
		if (random) {
			scrollSpeedX = Random.Range(-scrollSpeedX, scrollSpeedX);
			scrollSpeedY = Random.Range(-scrollSpeedY, scrollSpeedY);
		}
	}
	
	void Update ()
	{
		// The offset comes from total elapsed time, not from summed frame steps.
		float offsetX = Time.time * scrollSpeedX;
		float offsetY = Time.time * scrollSpeedY;
		renderer.material.SetTextureOffset ("_MainTex", new Vector2(offsetX, offsetY));
	}
}
